/*
 * Field objects that the stages 0-5 to 1-3 rest on, worked by the squad as the player moves it
 * (the host's taps on the screen where an object is shown, or on a spot of the floor): a push
 * switch opening its gate, a floor trap hurting the heroes on it, a pipe carrying the squad into
 * the next room, a star switch opening a door for good, a rune that opens a door and breaks the
 * stone before it, and a stone blown onto a plate to hold its door open.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FieldObjectTests : GameFixture
{
    [Fact]
    public void PushSwitchUnderTheSquadOpensItsGateWhichStaysOpenWhenTheSquadStepsOff()
    {
        Play(0, 5);
        var plate = Obj<OBJ_Switch_Push>(0, 2);
        var door = Obj<OBJ_Door>(0, 1);
        var block = Obj<OBJ_ToggleBlock>(0, 3);
        Assert.Equal(EventObjState.Off, door.eState);
        Assert.True(block.GetComponent<BoxCollider2D>().enabled);

        Tap("OBJ_Switch_Push", 3f);
        Assert.Equal(EventObjState.On, plate.eState);
        Assert.Equal(EventObjState.On, door.eState);
        // The block's open clip ends by letting the way through.
        Assert.False(block.GetComponent<BoxCollider2D>().enabled);

        Tap(OnScreen(new Vector2(-2, 1)), 3f);
        Assert.Equal(EventObjState.Off, plate.eState);
        Assert.Equal(EventObjState.On, door.eState);

        Tap("OBJ_Door", 5f);
        Assert.Equal(1, GameSetting.nowMap);
    }

    [Fact]
    public void FloorTrapHurtsTheHeroesThatWalkOntoItAndNoneBeside()
    {
        Play(0, 5);
        var squad = Squad();
        var hp = squad.Select(h => h.go_State.Hp).ToArray();

        Tap("OBJ_Switch_Push", 3f);
        Assert.Equal(hp, squad.Select(h => h.go_State.Hp));

        Tap("OBJ_Trap_Floor", 3f);
        Assert.Contains(squad, h => h.go_State.Hp < hp[System.Array.IndexOf(squad, h)]);
    }

    [Fact]
    public void PipeCarriesTheSquadToTheStarSwitchRoomWhoseSwitchOpensTheDoorForGood()
    {
        Play(0, 6);
        int squad = HeroManager.instance.AllCount();
        Tap("OBJ_Pipe", 5f);
        Assert.Equal(1, GameSetting.nowMap);
        Assert.False(StageManager.instance.map[0].gameObject.activeSelf);
        Assert.Same(Obj<OBJ_Pipe>(1, 0), SavePoint.instance.OutPipe);
        Assert.Equal(squad, Squad().Count(h => h.isShow && Vector2.Distance(h.thisTrans.position, new Vector2(16.5f, -1.5f)) < 3f));

        var star = Obj<OBJ_StarSwitch>(1, 3);
        var door = Obj<OBJ_Door>(1, 4);
        Tap("OBJ_StarSwitch", 4f);
        Assert.Equal(EventObjState.On, star.eState);
        Assert.Equal(EventObjState.On, door.eState);

        // The star goes out after its time; the door it opened stays open.
        Wait(6f);
        Assert.Equal(EventObjState.Off, star.eState);
        Assert.Equal(EventObjState.On, door.eState);
    }

    [Fact]
    public void RuneStoodOnOpensItsDoorAndBreaksTheStoneBeforeIt()
    {
        Play(1, 2);
        var rune = Obj<OBJ_FloorRune>(0, 2);
        var door = Obj<OBJ_Door>(0, 1);
        Assert.Equal(EventObjState.Off, door.eState);
        Tap("OBJ_FloorRune", 3f);
        Assert.Equal(EventObjState.On, rune.eState);
        Assert.Equal(EventObjState.On, door.eState);
        Assert.Equal(EventObjState.Destroy, Obj<OBJ_Stone>(0, 3).eState);

        // Off the rune, it springs back, and the door it opened stays open.
        Tap(OnScreen(new Vector2(-2, 1)), 3f);
        Assert.Equal(EventObjState.Off, rune.eState);
        Assert.Equal(EventObjState.On, door.eState);
    }

    [Fact]
    public void PlateHoldsItsDoorOpenWhileWeighedDownSoTheWindBlowsTheStoneOntoIt()
    {
        Play(1, 3);
        var door = Obj<OBJ_Door>(0, 1);
        Tap("OBJ_Switch_Push", 3f);
        Assert.Equal(EventObjState.On, door.eState);
        Tap(OnScreen(new Vector2(2, 1)), 3f);
        Assert.Equal(EventObjState.Off, door.eState);

        // The rune starts the wind, which blows the stone along the floor onto the plate.
        Tap("OBJ_FloorRune", 3f);
        Tap(OnScreen(new Vector2(2, 1)), 3f);
        Assert.Equal(EventObjState.On, Obj<OBJ_Switch_Push>(0, 2).eState);
        Assert.Equal(EventObjState.On, door.eState);
    }
}
