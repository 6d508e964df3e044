/*
 * The lobby's stage panel and endless-dungeon panel, reached the way the game boots into NewLobby.
 */
using UnityEngine;
using Xunit;

public class LobbyTests : GameFixture
{
    static void Lobby()
    {
        Load("Intro");
        Program.Call("Intro", "Checking");
        Load("Resources", true);
        Load("NewLobby");
    }

    [Fact]
    public void StartingAStageSetsTheRun()
    {
        Lobby();
        Program.Call("StageDescription", "PanelOn", "0", "4");
        Program.Call("StageDescription", "Btn_Start");

        Assert.Equal(GameType.Base, GameSetting.gameType);
        Assert.Equal(4, GameSetting.Now_StageIdx);
        Assert.Equal(LoadSCData.GetItem(0, 4).missions[1].idx, GameSetting.Missions[1].idx);
        Wait(1f);
        Assert.Equal("Stage", Engine.ActiveScene);
    }

    [Fact]
    public void WithNoHeartTheStageDoesNotStart()
    {
        Lobby();
        UData_Info.main.Heart = 0;
        GameSetting.Now_StageIdx = -1;
        Program.Call("StageDescription", "PanelOn", "0", "4");
        Program.Call("StageDescription", "Btn_Start");

        Assert.Equal(-1, GameSetting.Now_StageIdx);
        Assert.False(UData_Info.main.IsHeartSpend);
        Wait(1f);
        Assert.Equal("NewLobby", Engine.ActiveScene);
    }

    [Fact]
    public void AFloorRewardIsPaidOnce()
    {
        Lobby();
        var reward = MonoSingleton<Unlimited_Reward>.instance.RewardFloor_Past[0];
        UData_Stage.main.UnDG.SetClear(100, reward.Floor);
        int gold = UData_Info.main.Gold, gem = UData_Info.main.Gem;

        Program.Call("Unlimited_Reward", "GetReward", "0");
        Program.Call("Unlimited_Reward", "GetReward", "0");

        Assert.Equal(reward.Value, UData_Info.main.Gold - gold + UData_Info.main.Gem - gem);
        Assert.Equal(1, UData_Stage.main.UnDG.RewardIdx);
    }
}
