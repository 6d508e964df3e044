/*
 * The endless dungeon as far as it runs without the Stage scene's prefabs: the first room filled
 * with counted monsters, the floor going up with a cleared room and a jump, the monster power and
 * soul prices that follow it, and souls buying upgrades at rising prices.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndlessTests : GameFixture
{
    [Fact]
    public void ClearsAndJumpsRaiseTheFloorItsPowerAndItsPrices()
    {
        PlayLogTests.StartRun(0, 0, GameType.Unlimited);
        Assert.Equal(0, GameSetting.Now_UDG_Floor);
        Assert.Equal(1f, GameSetting.StageCPR);
        Assert.Contains("Text_Dungeon: Floor 1", Program.Texts());
        Assert.Contains("Text_Hero: 1/1", Program.Texts());
        // The first room is shown with its monsters, each of them counted.
        Assert.True(UnlimitedData.instance.nowMonsCount > 0);
        Assert.Equal(StageManager.instance.NowMap().monsGroupItem.Values.Sum(g => g.MonsGroupMemCount), UnlimitedData.instance.nowMonsCount);

        Program.Call("UnlimitedData", "SetEndRoom");
        Assert.Equal(1, GameSetting.Now_UDG_Floor);
        Assert.Equal(1.05f, GameSetting.StageCPR, 4);
        Assert.Contains("Text_Dungeon: Floor 2", Program.Texts());

        // The jump pays what its popup shows on the floor it leaves.
        int point = UnlimitedData.instance.GetJumping_Point(), soul = UnlimitedData.instance.GetJumping_Soul();
        Assert.Equal(550, point);
        Assert.Equal(275, soul);
        Program.Call("UnlimitedData", "SetJumping");
        Assert.Equal(11, GameSetting.Now_UDG_Floor);
        Assert.Equal(1.55f, GameSetting.StageCPR, 4);
        Assert.Equal(1, UDG_UInfo.instance.JumpingCount);
        Assert.Equal(point, UDG_UInfo.instance.NowPoint);
        Assert.Equal(soul, UDG_UInfo.instance.NowSoul);
        Assert.Equal(210, UDG_UInfo.GetNeedSoul(0));
        Assert.Equal(315, UDG_UInfo.instance.GetItemPrice(UDG_SlotItemType.Item_Heart));
    }

    [Fact]
    public void SoulsBuyUpgradesAtRisingPricesAndKillsPayWithTheBonus()
    {
        PlayLogTests.StartRun(0, 0, GameType.Unlimited);
        UDG_UInfo info = UDG_UInfo.instance;
        Assert.Equal(5, UnlimitedData.instance.GetMonsSoul());

        info.GainSoul(1000);
        for (int i = 0; i < 5; i++)
            Assert.True(info.Upgrade(UDG_UpgradeType.Up_SoulBonus));
        // 60 + 120 + 180 + 240 + 300 souls.
        Assert.Equal(100, info.NowSoul);
        Assert.Equal(360, info.GetUpgradePrice(UDG_UpgradeType.Up_SoulBonus));
        Assert.False(info.Upgrade(UDG_UpgradeType.Up_SoulBonus));
        Assert.Equal(100, info.NowSoul);
        Assert.Contains("Text_soul: 100", Program.Texts());

        Assert.Equal(6, UnlimitedData.instance.GetMonsSoul());
        UnlimitedData.instance.GetMonsPoint();
        Assert.Equal(10, info.NowPoint);
        Assert.False(info.SpendSoul(101));
        Assert.True(info.SpendSoul(100));
        Assert.Equal(0, info.NowSoul);
    }
}
