/*
 * The lobby's stage panel, reached the way the game boots into NewLobby.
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
    public void StartingAStagePutsAHeartAtStakeAndSetsTheRun()
    {
        Lobby();
        Program.Call("StageDescription", "PanelOn", "0", "4");
        Program.Call("StageDescription", "Btn_Start");

        Assert.Equal(GameType.Base, GameSetting.gameType);
        Assert.Equal(4, GameSetting.Now_StageIdx);
        Assert.Equal(LoadSCData.GetItem(0, 4).missions[1].idx, GameSetting.Missions[1].idx);
        Assert.True(UData_Info.main.IsHeartSpend);
        // A run not won costs the heart once back in the lobby.
        UData_Info.main.CheckingHeartSpend();
        Assert.Equal(UData_Info.maxHeart - 1, UData_Info.main.Heart);
        Wait(1f);
        Assert.Equal("Stage", Engine.ActiveScene);
    }
}
