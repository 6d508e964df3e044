/*
 * Runs the endless dungeon's rooms. While StageManager reads the map, each room's UDG_MapData is
 * made on first ask and registers itself by room type. StartRandomRoom hides the last room, shows
 * a random one (a boss room every tenth floor, sometimes a trap room, else a plain one), fills it
 * with monsters and brings the squad in at its start point. When the room is empty it reports
 * SetEndRoom: the floor goes up, the monsters grow stronger, and the level-up shop or now and
 * then the slot machine opens; closing either calls SetNextRoom. A jump skips ten or thirty floors
 * for the score and souls they would have given. Each kill gives souls and score that grow with
 * the floor and the run's bonuses.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnlimitedData : MonoSingleton<UnlimitedData>
{
    /// <summary>
    /// Every tenth floor is played in a boss room.
    /// </summary>
    public const int BossFloorTerm = 10;
    /// <summary>
    /// Chance that another floor takes a trap room, and that a cleared floor opens the slot
    /// machine instead of the shop.
    /// </summary>
    public const float TrapRoomRate = 0.3f;
    public const float SlotRate = 0.2f;

    /// <summary>
    /// Souls and score of one kill on the first floor.
    /// </summary>
    public const int MonsSoul = 5;
    public const int MonsPoint = 10;
    /// <summary>
    /// A jump of ten floors gives what this many kills would.
    /// </summary>
    public const int JumpingKills = 50;

    /// <summary>
    /// Monsters of the room still alive: UDG_MapData counts each one it makes, and a kill takes
    /// one off.
    /// </summary>
    public int nowMonsCount;

    private Dictionary<int, UDG_MapData> maps = new Dictionary<int, UDG_MapData>();
    private Dictionary<UDGRoomType, List<int>> rooms = new Dictionary<UDGRoomType, List<int>>();
    private int nowRoom = -1;

    public void AddMapIdx(int _mapIdx, UDGRoomType _type)
    {
        if (!rooms.ContainsKey(_type))
            rooms.Add(_type, new List<int>());

        rooms[_type].Add(_mapIdx);
    }

    public UDG_MapData GetMap(int _mapIdx)
    {
        if (!maps.ContainsKey(_mapIdx))
        {
            maps.Add(_mapIdx, new GameObject(StringMaker.Append("UDG_MapData ", _mapIdx.ToString())).AddComponent<UDG_MapData>());
            maps[_mapIdx].Init(transform);
        }
        return maps[_mapIdx];
    }

    public void StartRandomRoom()
    {
        int idx = GetRandomRoom();

        if (nowRoom >= 0)
            MonoSingleton<StageManager>.instance.map[nowRoom].Hide();
        nowRoom = idx;
        nowMonsCount = 0;

        // Shown first, since the monsters are put in the room of GameSetting.nowMap.
        MonoSingleton<HeroManager>.instance.HideAllHero();
        MonoSingleton<StageManager>.instance.map[idx].Show();
        GetMap(idx).SetMonster(idx);
        GetMap(idx).StartChecking();
        MonoSingleton<HeroManager>.instance.ComeOutPipeHeros(GetMap(idx).StartPoint.CenterPos);
    }

    /// <summary>
    /// A room of the floor's type, or a plain one when the map has none of that type.
    /// </summary>
    private int GetRandomRoom()
    {
        UDGRoomType type = UDGRoomType.Base;
        if ((GameSetting.Now_UDG_Floor + 1) % BossFloorTerm == 0)
            type = UDGRoomType.Boss;
        else if (Random.Range(0f, 1f) < TrapRoomRate)
            type = UDGRoomType.Trap;

        List<int> list;
        if (!rooms.TryGetValue(type, out list) || list.Count == 0)
            list = rooms[UDGRoomType.Base];

        return list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// The room is cleared: one floor more, and the shop or the slot machine before the next room.
    /// </summary>
    public void SetEndRoom()
    {
        SetFloor(GameSetting.Now_UDG_Floor + 1);

        if (Random.Range(0f, 1f) < SlotRate)
            MonoSingleton<UDG_Slots>.instance.Open();
        else
            MonoSingleton<UDG_Levelup>.instance.Open();
    }

    public void SetNextRoom()
    {
        StartRandomRoom();
    }

    public void SetJumping()
    {
        Jump(UData_UnlimitedDG.Jumping, 1);
    }

    public void SetJumping2()
    {
        Jump(UData_UnlimitedDG.Jumping2, 2);
    }

    /// <summary>
    /// Pays what the popup showed, counted on the floor left, then moves on and starts a room.
    /// </summary>
    private void Jump(int _floors, int _mult)
    {
        UDG_UInfo info = MonoSingleton<UDG_UInfo>.instance;
        info.NowPoint += GetJumping_Point(_mult);
        info.GainSoul(GetJumping_Soul(_mult));
        info.JumpingCount += _floors / UData_UnlimitedDG.Jumping;

        SetFloor(GameSetting.Now_UDG_Floor + _floors);
        MonoSingleton<UDG_UI>.instance.Reset();
        SetNextRoom();
    }

    private void SetFloor(int _floor)
    {
        GameSetting.Now_UDG_Floor = _floor;
        GameSetting.StageCPR = UDG_UInfo.GetFloorToCTR(_floor);
        MonoSingleton<UDG_UI>.instance.Change_Dungeon();
    }

    /// <summary>
    /// Score of a jump: JumpingKills kills on this floor for ten floors, twice that for thirty.
    /// </summary>
    public int GetJumping_Point(int _mult = 1)
    {
        return UDG_UInfo.GetFloorValue(JumpingKills * MonsPoint * _mult);
    }

    public int GetJumping_Soul(int _mult = 1)
    {
        return UDG_UInfo.GetFloorValue(JumpingKills * MonsSoul * _mult);
    }

    /// <summary>
    /// Souls of a kill, with the soul bonus of 7% a level.
    /// </summary>
    public int GetMonsSoul()
    {
        return UDG_UInfo.GetFloorValue(MonsSoul * (100 + 7 * MonoSingleton<UDG_UInfo>.instance.SoulBonus)) / 100;
    }

    /// <summary>
    /// Adds a kill's score, with the score bonus of 1% a level.
    /// </summary>
    public void GetMonsPoint()
    {
        nowMonsCount--;
        MonoSingleton<UDG_UInfo>.instance.NowPoint += UDG_UInfo.GetFloorValue(MonsPoint * (100 + MonoSingleton<UDG_UInfo>.instance.ScoreBonus)) / 100;
        MonoSingleton<UDG_UI>.instance.Change_Point();
    }
}
