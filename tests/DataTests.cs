/*
 * The shipped data through the game's own loaders: the stage table and a stage's map, and the rooms
 * StageManager builds from Map_0_1.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests : GameFixture
{
    [Fact]
    public void StageTableLoadsWithItsMissionsAndMap()
    {
        // The tables must be loaded before LoadSCData is read.
        LoadManager.Init();
        var stage = LoadSCData.GetItem(0, 1);
        // Stage 0-1's missions are checked in order, and the second one has value 1.
        Assert.Equal(new[] { MissionType.M0_EscapeDungeon, MissionType.M1_PrisonBreak, MissionType.M10_NoDeath },
            stage.missions.Select(m => (MissionType)m.idx));
        Assert.Equal(1, stage.missions[1].value);
        Assert.Contains("<Room idx=\"1\"", stage.GetMapData());
    }

    [Fact]
    public void StageManagerBuildsTheRoomsOfTheFirstMap()
    {
        StartRun(0, 1, GameType.Base);
        Wait(1f);

        var rooms = StageManager.instance.map;
        Assert.Equal(new[] { 0, 1 }, rooms.Keys.OrderBy(k => k));
        Assert.Equal(42, rooms[0].tileTrans.childCount);
        // The true argument also counts inactive characters across room 0's monster groups.
        Assert.Equal(2, rooms[0].monsGroupItem.Values.Sum(g => g.GetComponentsInChildren<GO_Character>(true).Length));
        // (0, 0) lies inside room 0's walkable area and (0, 4) does not.
        Assert.True(rooms[0].polyNav.PointIsValid(new Vector2(0, 0)));
        Assert.False(rooms[0].polyNav.PointIsValid(new Vector2(0, 4)));
        // The room NowMap returns after the start is room 0, the same object as in the map.
        Assert.Same(rooms[0], StageManager.instance.NowMap());
    }
}
