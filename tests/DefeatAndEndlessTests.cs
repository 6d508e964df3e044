/*
 * A lost stage (continue into the bonus room, or give up), the pause menu, and the endless
 * dungeon from the lobby's button to its result and floor rewards; then the continue offers by
 * chapter, save and relay, and the endless shop's upgrades, souls, jumps and reward order.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DefeatAndEndlessTests : GameFixture
{
    /// <summary>Stage 0-4 with the squad walked through a door, so that the room it enters is saved.</summary>
    static void StageWithSave()
    {
        StartRun(0, 4, GameType.Base);
        Program.Call("OBJ_Door", "InDoorEnd");
        Wait(0.5f);
        Assert.True(SavePoint.instance.isSaved);
    }

    /// <summary>Stage 0-4 from the lobby's stage panel with this hero alone in the deck, as the hero list saves it once the others are dragged out.</summary>
    static void AloneInStage04(UData_Hero_Item hero)
    {
        foreach (var h in UData_Hero.main.Items) h.SetBattleDeck(h == hero);
        Program.Run("StageDescription.PanelOn 0 4");
        Program.Run("StageDescription.Btn_Start");
    }

    static void UnlimitedRun()
    {
        Lobby();
        Program.Call("Unlimited_Reward", "Btn_Start");
        Wait(2f);
    }

    static bool Shown(string field)
    {
        object o = typeof(GameOverManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameOverManager.instance);
        return (o as GameObject ?? ((Component)o).gameObject).activeSelf;
    }

    [Fact]
    public void ALostStageContinuedIntoTheBonusRoomWhoseBombFreesTheSavedSquad()
    {
        Lobby();
        AloneInStage04(UData_Hero.main.Items[0]);
        // The hero clears the first room by itself; the tap on its door leads on and saves there.
        Wait(30f);
        int savedHp = HeroManager.instance.GetHero(0).go_State.Hp;
        Program.Run("tap OBJ_Door");
        Wait(1f);
        Assert.True(SavePoint.instance.isSaved);

        // The lone hero falls in the second room.
        Wait(10f);
        Assert.Equal(GameResult.Defeated, GameSetting.result);
        Assert.True(Shown("ContinuBtns_Free"));
        Program.Run("GameOverManager.ContinuGame_Free");
        Assert.Equal(1, SavePoint.instance.RelayUse);
        Assert.False(SavePoint.instance.isSaved);
        Assert.False(GameManager.instance.isEndGame);
        Assert.Equal(SecretPlace.MapIdx, GameSetting.nowMap);
        Assert.Equal(0, HeroManager.instance.AllCount());

        // The bomb drops beside the relay cage and blows it open: the saved squad comes back as saved.
        Wait(5f);
        Assert.Equal(EventObjState.Destroy, SecretPlace.instance.map.objItem[0].GetComponent<OBJ_Prison>().eState);
        Assert.Equal(1, HeroManager.instance.AllCount());
        Assert.Equal(savedHp, HeroManager.instance.GetHero(0).go_State.Hp);
        // The room's one open exit leads back to the room of the save.
        Program.Run("tap OBJ_Door");
        Wait(5f);
        Assert.Equal(1, GameSetting.nowMap);

        // The hero falls again; a second continue (now by an ad) drops the bomb again and frees it.
        Wait(20f);
        Assert.Equal(0, HeroManager.instance.AllCount());
        Assert.True(Shown("ContinuBtns_Ad"));
        Program.Run("GameOverManager.ContinuGame_Ad");
        Wait(5f);
        Assert.Equal(2, SavePoint.instance.RelayUse);
        Assert.Equal(1, HeroManager.instance.AllCount());
    }

    [Fact]
    public void GivingUpLogsTheLossStakesTheHeartAndGoesToTheLobby()
    {
        // A hero far below the stage's power falls in the first room, before any save.
        Lobby();
        AloneInStage04(UData_Hero.main.AddHero(0, 3000, NewHeroGrade.Normal));
        Wait(40f);
        Assert.Equal(GameResult.Defeated, GameSetting.result);
        // Without a save only the home button is there, and a continue does nothing.
        Assert.False(Shown("ContinuGobj"));
        Assert.True(Shown("GOhome"));
        Program.Call("GameOverManager", "ContinuGame_Free");
        Assert.Equal(0, SavePoint.instance.RelayUse);

        Program.Call("GameOverManager", "Btn_GoHome");
        Wait(1f);
        Assert.Equal("NewLobby", Engine.ActiveScene);
        Assert.False(GameSetting.isGaming);
        Assert.Equal(1, Udata_Log.main.Data.Gameover);
        // The lost heart is taken once back in the lobby.
        Assert.False(UData_Info.main.IsHeartSpend);
        Assert.Equal(UData_Info.maxHeart - 1, UData_Info.main.Heart);
    }

    [Fact]
    public void PauseResumeRetryAndQuitToTheLobby()
    {
        StartRun(0, 4, GameType.Base);
        Engine.PressKey(KeyCode.Escape);
        Wait(0.1f);
        Assert.True(StopUI.instance.isShow);
        Assert.Equal(0f, Time.timeScale);
        Program.Call("StopUI", "Hide");
        Assert.Equal(1f, Time.timeScale);

        Program.Call("StopUI", "RetryGame");
        Assert.Contains("ContentText: Restart this stage?", Program.Texts());
        Program.Call("ConfirmPopup", "Btn_Ok");
        Wait(2f);
        Assert.Equal(2, UData_Stage.main.Items[0][4].TryCount);

        // A try that reached a second room stakes a heart, which its retry takes; with none left,
        // the next such retry opens the heart panel instead.
        UData_Info.main.Heart = 1;
        for (int left = 1; left >= 0; left--)
        {
            Program.Call("OBJ_Door", "InDoorEnd");
            Wait(0.5f);
            Engine.PressKey(KeyCode.Escape);
            Wait(0.1f);
            Program.Call("StopUI", "RetryGame");
            if (left == 0) break;
            Assert.Contains("ContentText: Restart this stage? It uses 1 heart.", Program.Texts());
            Program.Call("ConfirmPopup", "Btn_Ok");
            Wait(2f);
        }
        Assert.Equal(0, UData_Info.main.Heart);
        Assert.Equal(3, UData_Stage.main.Items[0][4].TryCount);
        Assert.Contains("Text_Gem: 25", Program.Texts());
        Program.Call("HeartConfirm", "Close");

        Engine.PressKey(KeyCode.Escape);
        Wait(0.1f);
        Program.Call("StopUI", "GoHome");
        Program.Call("ConfirmPopup", "Btn_Ok");
        Wait(1f);
        Assert.Equal("NewLobby", Engine.ActiveScene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheLobbyButtonStartsAnUnlimitedRun()
    {
        UnlimitedRun();
        Assert.Equal("Stage", Engine.ActiveScene);
        Assert.Equal(GameType.Unlimited, GameSetting.gameType);
        Assert.True(GameSetting.StartHeroCount > 0);
        Assert.Contains("Text_Dungeon: Floor 1", Program.Texts());
        Assert.Contains("Text_Hero: " + GameSetting.StartHeroCount + "/" + GameSetting.StartHeroCount, Program.Texts());
    }

    [Fact]
    public void SoulsBuyAnItemBetweenFloorsWhichTheRunThenUses()
    {
        UnlimitedRun();
        UDG_UInfo.instance.GainSoul(200);
        Program.Call("UnlimitedData", "SetEndRoom");
        int price = UDG_UInfo.instance.GetItemPrice(UDG_SlotItemType.Item_Heart);
        Program.Call("UDG_Levelup", "BuyItem_Heart");
        Assert.Equal(200 - price, UDG_UInfo.instance.NowSoul);
        Assert.Contains("Text_Heart: 1/5", Program.Texts());

        Program.Call("UDG_Levelup", "Close");
        Assert.False(ConfirmPopup.instance.isShow);
        Assert.Contains("Text_Dungeon: Floor 2", Program.Texts());
        Program.Call("UDG_UI", "Btn_Heart");
        Assert.Equal(0, UDG_UInfo.instance.Item_Heart);
        Assert.Contains("Text_Heart: 0/5", Program.Texts());
        Program.Call("UDG_Levelup", "BuyItem_Heart");
        Assert.Equal(0, UDG_UInfo.instance.Item_Heart);
    }

    [Fact]
    public void SoulsBuyUpgradesAtRisingPricesAndKillsPayWithTheBonus()
    {
        UnlimitedRun();
        Program.Call("UDG_Levelup", "Open");
        UDG_UInfo.instance.GainSoul(1000);
        // The soul bonus row: 60 + 120 + 180 + 240 + 300 souls; the sixth level, at 360, is refused.
        for (int i = 0; i < 6; i++) Program.Call("UDG_LeveupItem[4]", "Btn_Upgrade");
        Assert.Equal(100, UDG_UInfo.instance.NowSoul);
        Assert.Contains("Text_soul: 100", Program.Texts());
        Assert.Contains("Text_Number: 5/25", Program.Texts());
        Assert.Contains("Text_Price: 360", Program.Texts());

        // The squad's kills on the first floor drop their souls, 6 a monster with the bonus (5
        // without), which the top bar counts once they are picked up.
        Wait(10f);
        Assert.True(GamePlayLog.KillMonster > 0);
        Assert.Contains("Text_soul: " + (100 + 6 * GamePlayLog.KillMonster), Program.Texts());
    }

    [Fact]
    public void FinishingARunKeepsTheBestRecordAndGoesHome()
    {
        UnlimitedRun();
        UData_Stage.main.UnDG.SetClear(5, 7);
        for (int i = 0; i < 3; i++) UnlimitedData.instance.GetMonsPoint();
        Program.Call("UnlimitedData", "SetEndRoom");
        Program.Call("GameManager", "Defeated");
        Wait(4f);
        Assert.Contains("Text_Score: 30", Program.Texts());
        Assert.Contains("Text_BestScore: 30", Program.Texts());
        Assert.Equal(30, UData_Stage.main.UnDG.BestScore);
        Assert.Equal(7, UData_Stage.main.UnDG.BestFloor);
        Assert.Equal(1, UData_Stage.main.UnDG.LastFloor);

        Program.Call("UDG_Result", "Btn_GoHome");
        Wait(1f);
        Assert.Equal("NewLobby", Engine.ActiveScene);
        // Saved: a new start reads the same record.
        UData_Stage.main.Load();
        Assert.Equal(30, UData_Stage.main.UnDG.BestScore);
    }

    [Fact]
    public void FloorRewardsArePaidInOrderOnceEachAndOnlyOnceTheFloorIsReached()
    {
        Lobby();
        UData_Stage.main.UnDG.SetClear(0, 25);
        Program.Call("Unlimited_Reward", "Open");
        int gold = UData_Info.main.Gold, gem = UData_Info.main.Gem;
        Assert.Contains("Text_Left: Floor 20", Program.Texts());

        // Taps on the rows: the second before the first pays nothing, the first pays once for two
        // taps, then the second; the third's floor 30 is not reached.
        Program.Call("UDG_RewardItem[1]", "GetReward");
        Assert.Equal(gem, UData_Info.main.Gem);
        Program.Call("UDG_RewardItem[0]", "GetReward");
        Program.Call("UDG_RewardItem[0]", "GetReward");
        Assert.Equal(gold + 500, UData_Info.main.Gold);
        Program.Call("UDG_RewardItem[1]", "GetReward");
        Program.Call("UDG_RewardItem[2]", "GetReward");
        Assert.Equal(gold + 500, UData_Info.main.Gold);
        Assert.Equal(gem + 10, UData_Info.main.Gem);
        Assert.Equal(2, UData_Stage.main.UnDG.RewardIdx);
    }

    [Fact]
    public void ChapterZeroGivesOneFreeContinueThenOnlyAnAd()
    {
        StageWithSave();
        SavePoint.instance.RelayUse = 1;
        Program.Call("GameManager", "Defeated");
        Assert.False(Shown("ContinuBtns_Free"));
        Assert.True(Shown("ContinuBtns_Ad"));
        Assert.False(Shown("ContinuBtns_Gem"));

        Program.Call("GameOverManager", "ContinuGame_Ad");
        Wait(1f);
        Assert.Equal(2, SavePoint.instance.RelayUse);
        // After two continues the game saves no more.
        SavePoint.instance.Save(StageManager.instance.NowMap(), null, null);
        Assert.False(SavePoint.instance.isSaved);
    }

    [Fact]
    public void LaterChaptersGiveAFreeContinueEveryTwelveHoursThenAskForGems()
    {
        StageWithSave();
        GameSetting.Now_ChapterIdx = 1;
        Program.Call("GameManager", "Defeated");
        Assert.True(Shown("ContinuBtns_Free"));
        Assert.False(Shown("ContinuBtns_Gem"));
        Program.Call("GameOverManager", "ContinuGame_Free");
        Assert.Equal(1, SavePoint.instance.RelayUse);
        Assert.InRange((UData_Info.main.FreeContiueTime - DateTime.Now).TotalHours, 11.9, 12);

        // The next loss, with the free continue spent, asks 30 gems; short of them, the shop opens.
        SavePoint.instance.isSaved = true;
        GameManager.instance.isEndGame = false;
        Program.Call("GameManager", "Defeated");
        Assert.False(Shown("ContinuBtns_Free"));
        Assert.True(Shown("ContinuBtns_Gem"));
        UData_Info.main.Gem = 29;
        Program.Call("GameOverManager", "ContinuGame_Gem");
        Assert.True(ShopManager.instance.isShow());
        Assert.Equal(1, SavePoint.instance.RelayUse);
        UData_Info.main.Gem = 30;
        Program.Call("GameOverManager", "ContinuGame_Gem");
        Assert.Equal(0, UData_Info.main.Gem);
        Assert.Equal(2, SavePoint.instance.RelayUse);
    }

    [Fact]
    public void TheShopOffersAdSoulsOnlyPastFloorFiveAndOnce()
    {
        UnlimitedRun();
        var ads = (UDG_LeveupItem)typeof(UDG_Levelup).GetField("AdsItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(UDG_Levelup.instance);
        Program.Call("UDG_Levelup", "Open");
        Assert.False(ads.gameObject.activeSelf);

        // Deeper floors let more souls be held: 650 hides the offer at floor 6, not at floor 60.
        int souls = UDG_UInfo.instance.NowSoul;
        UDG_UInfo.instance.NowSoul = 650;
        GameSetting.Now_UDG_Floor = 60;
        Program.Call("UDG_Levelup", "Open");
        Assert.True(ads.gameObject.activeSelf);
        GameSetting.Now_UDG_Floor = 6;
        Program.Call("UDG_Levelup", "Open");
        Assert.False(ads.gameObject.activeSelf);

        UDG_UInfo.instance.NowSoul = souls;
        Program.Call("UDG_Levelup", "Open");
        Assert.True(ads.gameObject.activeSelf);
        ads.Btn_Ads();
        Wait(1f);
        Assert.Equal(360, UDG_UInfo.instance.NowSoul);
        Program.Call("UDG_Levelup", "Open");
        Assert.False(ads.gameObject.activeSelf);
    }

    [Fact]
    public void ClosingTheShopOffersAJumpFarBelowTheLastRunsFloor()
    {
        UnlimitedRun();
        UData_Stage.main.UnDG.LastFloor = 100;
        Program.Call("UnlimitedData", "SetEndRoom");
        Program.Call("UDG_Levelup", "Close");
        Assert.True(ConfirmPopup.instance.isShow);
        Program.Call("ConfirmPopup", "Btn_Ok");
        Assert.Equal(31, GameSetting.Now_UDG_Floor);
        Assert.Equal(3, UDG_UInfo.instance.JumpingCount);
        Assert.Equal(2.55f, GameSetting.StageCPR, 4);

        // Within 30 floors of the last run only the ten-floor jump is offered; declining plays on.
        UData_Stage.main.UnDG.LastFloor = 50;
        Program.Call("UDG_Levelup", "Close");
        Program.Call("ConfirmPopup", "Btn_Ok");
        Assert.Equal(41, GameSetting.Now_UDG_Floor);
        UData_Stage.main.UnDG.LastFloor = 100;
        Program.Call("UDG_Levelup", "Close");
        Assert.True(ConfirmPopup.instance.isShow);
        Program.Call("ConfirmPopup", "Btn_Cancel");
        Assert.Equal(41, GameSetting.Now_UDG_Floor);
    }
}
