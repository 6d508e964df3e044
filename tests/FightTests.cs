/*
 * A fight lost by the units themselves, through frames only: a squad far below the stage's power,
 * struck by the monsters' own attacks and clips' hit events, falls in the first room. The fights a
 * squad wins are played in StagePlayTests, on the way through stage 0-1.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests : GameFixture
{
    static bool LiveMonsters(int map)
    {
        return StageManager.instance.map[map].monsGroupItem.Values.Any(g => g.GetComponentsInChildren<GO_Character>().Any(m => m.isActive));
    }

    [Fact]
    public void ASquadFarBelowTheStagesPowerLoses()
    {
        PlayerPrefs.SetInt("First", 1);
        Load("Intro");
        Program.Call("Intro", "AnimTitle");
        Program.Call("Intro", "Checking");
        Program.Call("Intro", "GoLobby");
        Wait(2f);
        foreach (var h in UData_Hero.main.Items) h.SetBattleDeck(false);
        UData_Hero.main.AddHero(0, 3000, NewHeroGrade.Normal).SetBattleDeck(true);
        LB_GameManager.instance.StartGame(0, 4, GameType.Base);

        Wait(40f);
        Assert.Equal(GameResult.Defeated, GameSetting.result);
        Assert.True(LiveMonsters(0));
    }
}
