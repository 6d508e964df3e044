/*
 * The lobby's stage panel, reached the way the game boots into NewLobby.
 */
using UnityEngine;
using Xunit;

public class LobbyTests : GameFixture
{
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
}
