/*
 * Holds the data for one dungeon room. SetStartPoint must run first: it registers the room and
 * creates the eight monster groups under the map. AddMonsPoint collects spawn points. SetMonster
 * then rolls one group size from the floor depth and fills group i for spawn point i.
 * StartChecking moves the camera and hero entry point to the room, then polls until every group is
 * empty and reports the room as finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum UDGRoomType
{
	Base = 0,
	Trap = 1,
	Boss = 2,
}

public struct UDG_Point
{
	public Vector2 CenterPos;
	public int xSize;
	public int ySize;
	/// <summary>
	/// Type chooses the monster pool in GetRandMonsIdx, and type 3 also gets a group size from the
	/// floor.
	/// </summary>
	public int Type; // 0은 일반, 1은 원거리, 2는 강, 3은 1강 몹

	public UDG_Point(Vector2 _cPos, int _xSize, int _ySize, int _type = 0)
	{
		CenterPos = _cPos;
		xSize = _xSize;
		ySize = _ySize;
		Type = _type;
	}
}

public class UDG_MapData : MonoBehaviour
{
	// 세팅값
	public Vector2 Pos;
	public UDG_Point StartPoint;
	public List<UDG_Point> MonsPoints = new List<UDG_Point>();
	public UDGRoomType RoomType;

	// 몹 데이터
	public MonsGroup[] monsGroup = new MonsGroup[maxGroup]; // 몬스터 위치 데이터
	/// <summary>
	/// All eight groups are scanned by AllDeadMonsChecking, whether filled or not.
	/// </summary>
	private const int maxGroup = 8;

	// 일반 몹
	int[] aMons = new int[] { 0, 1, 2, 3, 4, 5, 6, 15, 30 };
	// 강한 몹
	int[] bMons = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 11, 12, 13, 15, 16, 18, 20, 22, 23, 24, 26, 28, 30, 32, 37, 41, 46 };
	// 원거리 몹
	int[] cMons = new int[] { 8, 17, 25, 27, 29, 31, 34, 35, 39, 42 };
	// 독/이속/강
	int[] dMons = new int[] { 9, 10, 14, 19, 33, 36, 38, 40, 45 };

	// - - - 몹 위치 - - - (members의 center)
	/// 1마리
	Vector2[] Pos_1 = { new Vector2(0.0f, 0.0f) };
	/// 2마리
	Vector2[] Pos_2 = { new Vector2(.95f, 0.0f), new Vector2(-.95f, 0.0f) };
	/// 3마리
	Vector2[] Pos_3 = { new Vector2(.95f, 0.95f), new Vector2(-.95f, 0.95f), new Vector2(0.0f, -0.95f) };
	/// 4마리
	Vector2[] Pos_4 = { new Vector2(.85f, 0.85f), new Vector2(.85f, -.85f), new Vector2(-.85f, 0.85f), new Vector2(-.85f, -.85f) };
	/// 5마리
	Vector2[] Pos_5 = { new Vector2(.95f, 0.95f), new Vector2(.95f, -0.95f), new Vector2(-0.95f, 0.95f), new Vector2(-0.95f, -0.95f), Vector2.zero };

	#region 방 제작
	public void Init(Transform _parent)
    {
		transform.SetParent(_parent);
	}

	// 시작 방
	public void SetStartPoint(Map _map, Vector2 _pos, UDG_Point _val, int _mapIdx, int _roomType)
	{
		Pos = _pos;

		// 방 입장점 설정
		StartPoint = _val;
		RoomType = (UDGRoomType)_roomType;
		// Converts the int room type before registering the room index with UnlimitedData.
		MonoSingleton<UnlimitedData>.instance.AddMapIdx(_mapIdx, RoomType);

		// 몬스터 관련 포인트가 최초 한 번 세팅 될 때 그룹 설정
		for (int i = 0; i < maxGroup; i++)
		{
			// 몬스터 그룹 만들기
			_map.monsGroupItem.Add(i, Object.Instantiate(MonoSingleton<StageManager>.instance.monsGroupPrefab, _map.monsTrans).GetComponent<MonsGroup>());
			// The same group object is stored both in the map's monsGroupItem under key i and in
			// this room's array.
			monsGroup[i] = _map.monsGroupItem[i];
			monsGroup[i].Init(_map.Index, 0, Vector2.zero, 1, false, true, CharShowEffect.None, false, 10.0f, false, false, false, 0.0f, true, 1);
		}
	}

	// 몬스터 생성 지점 추가
	public void AddMonsPoint(UDG_Point _val)
	{
		if (MonsPoints == null) MonsPoints = new List<UDG_Point>();

		MonsPoints.Add(_val);
	}

	// 몬스터 생성
	public void SetMonster(int _mapIdx)
	{
		// 이펙트 타입 정하기
		CharShowEffect _effect = Random.Range(0, 1.0f) < 0.5f ? CharShowEffect.ChainLeft : CharShowEffect.ChainRight;
		
		// 몬스터 그룹 갯수, 몬스터 명 정하기
		int wantMonsCount = 4;
		// One roll decides the size for every normal group in the room. Below floor 10 it is 50% 2
		// or 3. Below 50 it is 10% 2, 40% 3 and 50% 4. From 50 up it is 20% 3, 25% 5 and 55% 4;
		// for example, floor 60 with a roll of 0.3 gives 5.
		float _rand = Random.Range(0, 1.0f);
		if(GameSetting.Now_UDG_Floor < 10)
        {
			if(_rand < 0.5f)
            {
				wantMonsCount = 2;
            }
            else
            {
				wantMonsCount = 3;
            }
        }
		else if (GameSetting.Now_UDG_Floor < 50)
		{
			if (_rand < 0.1f)
			{
				wantMonsCount = 2;
			}
			else if (_rand < 0.5f)
			{
				wantMonsCount = 3;
			}
			else
			{
				wantMonsCount = 4;
			}
		}
		else if (GameSetting.Now_UDG_Floor < 100)
		{
			if (_rand < 0.2f)
			{
				wantMonsCount = 3;
			}
			else if (_rand < 0.45f)
			{
				wantMonsCount = 5;
			}
			else
			{
				wantMonsCount = 4;
			}
		}
		else
		{
			if (_rand < 0.2f)
			{
				wantMonsCount = 3;
			}
			else if (_rand < 0.45f)
			{
				wantMonsCount = 5;
			}
			else
			{
				wantMonsCount = 4;
			}
		}

		// Every spawn point gets the same rolled size, except type-3 points, which pick their own.
		for (int i = 0; i < MonsPoints.Count; i++)
		{
			MakeGroup(i, wantMonsCount, _effect);
		}
	}

	// 그룹 만들기
	private void MakeGroup(int _idx, int _count, CharShowEffect _effect)
	{
		int _type = MonsPoints[_idx].Type;
		// One monster index is chosen per group, so every member of a group is the same kind.
		int _monsIdx = GetRandMonsIdx(_type); // 생성되는 몹 타입
		float _pow = 1f; // 뿌림의 크기
		// Pos_2 stays the layout if _count falls outside 1–5.
		Vector2[] _listPos = Pos_2; // 포지션
		// 1강 몹은 층에 따라 마릿수 조정
		if (_type == 3)
		{
			// Type-3 groups grow with depth: 1 up to floor 10 and 1–2 up to 30. Above that they
			// are mostly 2, then mostly 3, mostly 4 and finally mostly 5 above floor 200.
			if(GameSetting.Now_UDG_Floor <= 10)
            {
				_count = 1;
			}
            else if(GameSetting.Now_UDG_Floor <= 30)
            {
				// The integer Random.Range excludes its upper bound, so this gives 1 or 2.
				_count = Random.Range(1, 3);
			}
            else if (GameSetting.Now_UDG_Floor <= 50)
            {
                if (Random.Range(0f, 1f) < 0.7f)
                {
					_count = 2;
                }
                else
                {
					_count = 3;
				}
			}
            else if (GameSetting.Now_UDG_Floor <= 100)
            {
				if (Random.Range(0f, 1f) < 0.3f)
				{
					_count = 2;
				}
				else
				{
					_count = 3;
				}
			}
            else if (GameSetting.Now_UDG_Floor <= 200)
            {
				if (Random.Range(0f, 1f) < 0.7f)
				{
					_count = 4;
				}
				else
				{
					_count = 5;
				}
			}
            else
            {
				if (Random.Range(0f, 1f) < 0.3f)
				{
					_count = 4;
				}
				else
				{
					_count = 5;
				}
			}
        }

		// Larger groups get weaker members: five get 0.7 and a single one gets 1.15. The value is
		// passed to SetPower.
		switch (_count)
		{
			case 5:
				_pow = 0.7f;
				_listPos = Pos_5;
				break;
			case 4:
				_pow = 0.85f;
				_listPos = Pos_4;
				break;
			case 3:
				_pow = 1f;
				_listPos = Pos_3;
				break;
			case 2:
				_pow = 1.05f;
				_listPos = Pos_2;
				break;
			case 1:
				_pow = 1.15f;
				_listPos = Pos_1;
				break;
		}

		for (int i = 0; i < _listPos.Length; i++)
		{
			// A new instance is made per member and placed at the spawn centre plus its layout
			// offset.
			SetMember(_idx, Object.Instantiate(GetMonsData.instance.GetItem(_monsIdx).prefab).GetComponent<GO_Character>(), MonsPoints[_idx].CenterPos + _listPos[i], _pow, _effect);
		}
	}

	// 그룹 멤버 셋팅
	private void SetMember(int _groupIdx, GO_Character mem, Vector2 _pos, float _add, CharShowEffect _effect)
	{
		// 소환 몹 설정
		int nowMap = GameSetting.nowMap;
		// Members are parented to the map of GameSetting.nowMap, not to a map passed to this room.
		mem.Init(MonoSingleton<StageManager>.instance.map[nowMap].monsTrans, _pos, 1, GO_Discern.Enemy, GO_CharType.None);
		mem.SetDropGold(false); // 골드 드랍하지 않도록 설정
		mem.go_State.SetPower(_add);

		// 추가
		monsGroup[_groupIdx].AddTroopMem(mem);
		// Keeps UnlimitedData's live monster count in step with every member spawned.
		MonoSingleton<UnlimitedData>.instance.nowMonsCount++;
	}

	// 생성되는 몹종류 정하기
    private int GetRandMonsIdx(int _type)
    {
		switch(RoomType)
        {
			case UDGRoomType.Base:
				break;
			case UDGRoomType.Trap:
				break;
			case UDGRoomType.Boss:
				break;
        }

		// 원거리 몹
		if (_type == 1)
        {
			// The integer Random.Range excludes its upper bound, so every array entry can be
			// picked.
			return cMons[Random.Range(0, cMons.Length)];
        }

		// 강 몹
		if (_type == 2)
        {
			return bMons[Random.Range(0, bMons.Length)];
        }

		// 1강 몹
		if (_type == 3)
        {
			return dMons[Random.Range(0, dMons.Length)];
		}

		// 일반 몹
		if (Random.Range(0f, 1f) < 0.55f)
			return bMons[Random.Range(0, bMons.Length)];
		// Type 0 and any other value take the strong pool 55% of the time and the ranged pool
		// otherwise.
		return cMons[Random.Range(0, cMons.Length)];
	}

	/// <summary>
	/// - - - 방 체크 - - - - 
	/// </summary>

	// 방 체크 시작
	public void StartChecking()
	{
		// Sets the hero entry point and moves the camera to this room's entrance before polling
		// starts.
		MonoSingleton<HeroManager>.instance.comeOutCenter = StartPoint.CenterPos;
		MonoSingleton<CameraManager>.instance.Move(StartPoint.CenterPos, false);

		StartCoroutine(IEChecking());
	}

	// 방 체크
	IEnumerator IEChecking()
	{
		while (true)
		{
			// WaitForSeconds uses scaled time, so polling pauses while a tutorial holds timeScale
			// at 0.
			yield return new WaitForSeconds(0.25f);
			if (AllDeadMonsChecking())
			{
				// Reports the room once, then stops the coroutine.
				MonoSingleton<UnlimitedData>.instance.SetEndRoom();
				yield break;
			}
		}
	}

	// 몬스터가 다 죽는가?
	private bool AllDeadMonsChecking()
	{
		for (int i = 0; i < maxGroup; i++)
		{
			// Any group that still has members means the room is not cleared.
			if (monsGroup[i].MonsGroupMemCount > 0)
				return false;
		}

		return true;
	}
	#endregion
}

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
        MonoSingleton<UDG_UI>.instance.Change_Hero();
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
