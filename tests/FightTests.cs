/*
 * Fights played by the units themselves, through frames only: the unit prefabs' attack actions and
 * the hit events of their clips. The squad of stage 0-1, as the first launch brings it, clears the
 * first room and is hurt doing so; a squad far below the stage's power loses.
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
    public void TheFirstLaunchSquadWinsTheFirstRoomByItsOwnBlowsAndIsHurt()
    {
        Load("Intro");
        Program.Call("Intro", "AnimTitle");
        Program.Call("Intro", "Checking");
        Wait(1f);
        Program.Call("Intro", "GoLobby");
        Wait(9f);
        Assert.Equal("Stage", Engine.ActiveScene);
        Assert.True(LiveMonsters(0));
        // The tap on the tutorial hand's spot (the monsters), which lets play go on where the map holds that step.
        Program.Call("TutorialActionArea", "OnPointerUp", "742,241");

        Wait(20f);
        Assert.False(LiveMonsters(0));
        Assert.Equal(2, GamePlayLog.KillMonster);
        var hero = HeroManager.instance.GetHero(0);
        Assert.True(hero.isActive);
        Assert.InRange(hero.go_State.Hp, 1, hero.go_State.MaxHp - 1);
        Assert.Equal(GameResult.None, GameSetting.result);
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
