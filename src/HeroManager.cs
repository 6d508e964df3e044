/*
 * Runs the player's squad: every helper lives in one list whose position is the index used by
 * selection, orders and display. Awake spawns the deck on a spiral grid, applies buffs, stats and
 * motions in that order, selects everyone, hides the squad and starts a 0.4-second loop. That loop
 * keeps heroes walking to a pending touch object and moves the camera to their mean position. Door
 * and pipe coroutines reveal hidden heroes one at a time, healthiest first. Removal of inactive
 * heroes queues deck slots for revival, refreshes the selection and reports defeat once the list
 * is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class HeroManager : MonoSingleton<HeroManager>
{
	/// <summary>
	/// 조력자의 활성영역 = GoCome(OutDoor, Pipe)
	/// </summary>
	private const float _touchObjArea = 0.3f;

	/// <summary>
	/// 조력자의 인식영역
	/// </summary>
	private const float _touchAttArea = 0.8f;

	/// <summary>
	/// 참조용 체크 Max값
	/// </summary>
	private const int maxWatch = 10;

	/// <summary>
	/// 조력자의 관심 유닛 받을 캐싱 변수
	/// </summary>
	private Collider2D[] watchCols = new Collider2D[maxWatch];

	/// <summary>
	/// 조력자의 관심 위치 계산용 캐싱 변수
	/// </summary>
	private Vector2[] watchPosition = new Vector2[maxWatch];

	/// <summary>
	/// 조력자의 위치 보정값 변수
	/// </summary>
	private Vector2[] snailPlusPos = new Vector2[30];

	/// <summary>
	/// Tracks whether view ranges are currently set for battle, so the switch in ChangeBattleMode
	/// runs once per transition.
	/// </summary>
	private bool isBattleMode;

	/// <summary>
	/// -1 means all heroes are selected and 0 or more means one group; the starting -2 matches
	/// neither until SeletctAll runs in Awake.
	/// </summary>
	private int seleteGroup = -2;

	/// <summary>
	/// Three exit spots beside the current door, filled by SetDoorAngleToPos and handed out in turn
	/// by nowPosIdx.
	/// </summary>
	private Vector2[] comeOutAddPos = new Vector2[3];

	private int _nowPosIdx = 2;
	/// <summary>
	/// Every read advances and wraps the index through 0, 1, 2, so reading it has a side effect;
	/// starting at 2 makes the first read return 0.
	/// </summary>
	private int nowPosIdx
	{
		get
		{
			_nowPosIdx++;
			if(_nowPosIdx > 2)
			{
				_nowPosIdx = 0;
			}
			return _nowPosIdx;
		}
	}

	#region ========== [Debug] ==========
	/// <summary>
	/// List order is the hero index shared with GestureManager, so removing an entry shifts every
	/// later index.
	/// </summary>
	public List<HeroBundle> heroBundles = new List<HeroBundle>();
	/// <summary>
	/// Stores deck indexes, not list indexes, in order of death; RisenHero always takes the first.
	/// </summary>
	public List<int> deadHeroBundles = new List<int>();
	[SerializeField]
	private int[] debugChars;
	#endregion

	#region ========== [Tools] ==========
	public GO_User userGO;

	/// <summary>
	/// Entering Battle or BattleMove widens every hero's view range once; any other condition
	/// restores the general range only after no hero is left in a battle condition.
	/// </summary>
	public void ChangeBattleMode(GO_Condition _condition)
	{
		switch(_condition)
		{
		case GO_Condition.Battle:
		case GO_Condition.BattleMove:
			if(isBattleMode == false)
			{
				isBattleMode = true;
				for(int i=0, cachedI=AllCount(); i<cachedI; ++i)
				{
					var cachedB = heroBundles[i];
					cachedB.hero.go_State.SetViewRange_Battle();
				}
			}
			break;
		default:
			if(isBattleMode == true)
			{
				if(CheckAll_NotBattleMode() == true)
				{
					isBattleMode = false;
					for(int i=0, cachedI=AllCount(); i<cachedI; ++i)
					{
						var cachedB = heroBundles[i];
						cachedB.hero.go_State.SetViewRange_General();
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Returns false as soon as one hero is still in Battle or BattleMove while battle mode is on;
	/// an empty squad gives true.
	/// </summary>
	private bool CheckAll_NotBattleMode()
	{
		for(int i=0, cachedI=AllCount(); i<cachedI; ++i)
		{
			var cachedB = heroBundles[i];
			switch(cachedB.hero.condition)
			{
			case GO_Condition.Battle:
			case GO_Condition.BattleMove:
				if(isBattleMode == true)
				{
					return false;
				}
				break;
			}
		}
		return true;
	}
	#endregion

	void Awake()
	{
		// Must run before the spawn loop, because deck slot i reads its start position from
		// snailPlusPos[i].
		Spiral();

		for(int i=0, cachedI = Delivery.heroDeliverys.Count; i<cachedI; ++i)
		{
			// Deck heroes start in group 0 with their deck index, and _isStart true skips the
			// appear effect because the squad is hidden right after.
			AddHero(Delivery.heroDeliverys[i].Item.GetHeroIdx(), snailPlusPos[i], true,
					Delivery.heroDeliverys[i].Item.GetLevel(), 0, i, Delivery.heroDeliverys[i].Item);
		}
		// Buff options are pushed to all heroes, so every deck hero must exist before this call
		// and before stats are applied.
		SetOptionBuff();
		AllHeroOptionApply();
		AllHeroMotionApply();
		SeletctAll();
		_checkingCoroutine = StartCoroutine(CheckingUpdate());
		// Heroes stay hidden until a door or pipe sequence shows them.
		HideAllHero();

		if(GameSetting.gameType == GameType.Unlimited)
		{
			MonoSingleton<UnlimitedData>.instance.StartRandomRoom();
		}
	}

	private Coroutine _checkingCoroutine;
	/// <summary>
	/// Stops any running check loop before starting a new one, so two loops never re-issue orders
	/// at the same time.
	/// </summary>
	public void StartChecking()
	{
		if(_checkingCoroutine != null)
		{
			StopCoroutine(_checkingCoroutine);
			_checkingCoroutine = null;
		}
		SeletctAll();
		_checkingCoroutine = StartCoroutine(CheckingUpdate());
	}

	private void SetOptionBuff()
	{
		for(int i=0, cachedI=heroBundles.Count; i<cachedI; ++i)
		{
			HeroBundle cachedB = heroBundles[i];
			cachedB.hero.go_State.HeroOnly_SetBuffOptionToAllHero();
		}
	}

	private void AllHeroOptionApply()
	{
		for(int i=0, cachedI=heroBundles.Count; i<cachedI; ++i)
		{
			HeroBundle cachedB = heroBundles[i];
			cachedB.hero.go_State.ApplyFigureToState();
		}
	}

	private void AllHeroMotionApply()
	{
		for(int i=0, cachedI=heroBundles.Count; i<cachedI; ++i)
		{
			HeroBundle cachedB = heroBundles[i];
			cachedB.hero.go_State.HeroOnly_ApplyMotion(cachedB.HeroIdx);
		}
	}

	public void DeilveryBuff(SpecialOption _option)
	{
		for(int i=0, cachedI=heroBundles.Count; i<cachedI; ++i)
		{
			HeroBundle cachedB = heroBundles[i];
			// Passes the hero's current list position, which changes whenever earlier heroes are
			// removed.
			cachedB.hero.go_State.HeroOnly_TakeBuffOption(i, _option);
		}
	}
	
	
	/// <summary>
	/// 조력자를 부활 시킨다.
	/// </summary>
	/// <returns><c>true</c> if this instance rised hero; otherwise, <c>false</c>.</returns>
	public bool RisenHero(Vector2 _pos)
	{
		// Revives the oldest dead deck hero at _pos in group 0, reading its hero index, level and
		// item from the delivery list; returns false when none are queued.
		if(deadHeroBundles.Count <= 0)
		{
			return false;
		}
		AddHero(Delivery.heroDeliverys[deadHeroBundles[0]].Item.GetHeroIdx(), _pos, false,
			Delivery.heroDeliverys[deadHeroBundles[0]].Item.GetLevel(), 0, deadHeroBundles[0], Delivery.heroDeliverys[deadHeroBundles[0]].Item);
		deadHeroBundles.RemoveAt(0);
		return true;
	}

	/// <summary>
	/// 임의의 조력자를 전달한다.
	/// </summary>
	public GO_Character GetRandomHero()
	{
		int cachedI = AllCount();
		// With an empty squad the range is 0 to 0, the index 0 read throws, and the catch turns
		// that into null.
		int randomIdx = Random.Range(0, cachedI);
		try
		{
			HeroBundle cachedB = heroBundles[randomIdx];
			return cachedB.hero;
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// 죽은 조력자들을 확인후 제거함.
	/// </summary>
	public void CheckingRemoveHero()
	{
		int cachedI = AllCount();
		bool isRemoved = false;
		// Walks backwards so RemoveAt does not shift entries not yet visited; a null or inactive
		// hero is removed.
		for(int i=cachedI-1; i>=0; --i)
		{
			if(heroBundles[i].hero != null)
			{
				if(heroBundles[i].hero.isActive == true)
				{
					continue;
				}
			}
			// Only deck heroes become revivable; prisoners and prisoner heroes leave no entry.
			if(heroBundles[i].Types == HeroType.Hero)
			{
				deadHeroBundles.Add(heroBundles[i].DeckIdx);
			}
			heroBundles.RemoveAt(i);
			isRemoved = true;
		}

		if(isRemoved == true)
		{
			if(GameSetting.gameType == GameType.Unlimited)
			{
				MonoSingleton<UDG_UI>.instance.Change_Hero();
			}
			// Selection holds list indexes, so it is rebuilt after removal; SeletctAll sets the
			// group back to -1.
			if(seleteGroup == -1)
			{
				seleteGroup = -10;
				SeletctAll();
			}
			else
			{
				SeletctGroup(seleteGroup);
			}

			// An empty squad stops the check loop and ends the game as a defeat.
			if(AllCount() <= 0)
			{
				StopCoroutine(_checkingCoroutine);
				_checkingCoroutine = null;
				MonoSingleton<GameManager>.instance.Defeated();
			}
		}
	}


	/// <summary>
	/// 람댜의 행동 체크
	/// </summary>
	private IEnumerator CheckingUpdate()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.4f);
			
			// Re-issues the move every tick while a touch object is pending, so heroes keep
			// following its go position.
			if(nowTouchObj != null)
			{
				MoveAllHero((Vector2)nowTouchObj.GetTouchGoPos(), 2);
			}
			if(MonoSingleton<GameManager>.instance.isEndGame == true)
			{
				yield break;
			}
			// Camera follows the mean of the shown, selected heroes, or the last exit center when
			// none are shown.
			Vector2 MeanVec2 = GetMeanHeroPosition();
			MonoSingleton<CameraManager>.instance.actionMove(MeanVec2);
		}
	}

	/// <summary>
	/// 프리즈너를 등록한다.
	/// </summary>
	/// <param name="_prefab">Prefab.</param>
	/// <param name="_pos">position.</param>
	/// <param name="_heroLevel">Hero level.</param>
	/// <param name="_group">Group.</param>
	/// <param name="_pIdx">P index.</param>
	public GO_Character AddPrisoner(GameObject _prefab, Vector2 _pos, int _heroLevel = 1,
		int _group = 0, int _pIdx = 0)
	{
		// The count before Add is the index the new entry gets, so heroBundles[idx] below is the
		// new hero; at 30 heroes nothing is spawned.
		int idx = AllCount();
		if(idx >= 30)
		{
			Debug.Log("Max Hero");
			return null;
		}
		GameObject tempObj = (GameObject)Instantiate(_prefab);
		GO_Character hero = tempObj.GetComponent<GO_Character>();
		
		// Prisoners always get grade Normal and deck index 0; _pIdx is stored in the hero index
		// slot.
		heroBundles.Add(new HeroBundle(hero, _group, HeroType.Prisoner, _pIdx, 0, HeroGrade.Normal));
		heroBundles[idx].hero.Init(transform, _pos, _heroLevel, GO_Discern.Me, GO_CharType.Prisoner, 0, HeroGrade.Normal, null);
		
		if(seleteGroup == -1)
		{
			SeletctAll();
		}
		else
		{
			SeletctGroup(seleteGroup);
		}
		heroBundles[idx].hero.thisGobj.AddComponent<GO_TingShow>().Show();
		return hero;
	}

	/// <summary>
	/// 조력자를 프리즈너에서 등록한다.
	/// </summary>
	/// <param name="_schar">Schar.</param>
	/// <param name="_pos">position.</param>
	/// <param name="_group">Group.</param>
	public GO_Character AddPrisonerHero(SaveChar _schar, Vector2 _pos, int _group = 0)
	{
		int idx = AllCount();
		if(idx >= 30)
		{
			Debug.LogError("Max Hero");
			return null;
		}
		// A catalogue entry with a negative idx means the saved index is not a hero, so nothing is
		// spawned.
		if(GetCharData.instance.GetItem(_schar.Idx).idx < 0)
		{
			Debug.LogError("Prison Saved : Not Hero Idx = " + _schar.Idx);
			return null;
		}
		GameObject tempObj = (GameObject)Instantiate(GetCharData.instance.GetItem(_schar.Idx).prefab);
		GO_Character hero = tempObj.GetComponent<GO_Character>();
		
		heroBundles.Add(new HeroBundle(hero, _group, HeroType.HeroPrisoner, _schar.Idx, 0, _schar.Grade));
		// Prisoner heroes use the team level, not a per-hero level.
		heroBundles[idx].hero.Init(transform, _pos, GameSetting.HeroTeamLevel, GO_Discern.Me, GO_CharType.PrisonerHero, _schar.Idx, _schar.Grade, null);
		
		// Only graded prisoner heroes get an aura, sized by the hero's scale.
		if(_schar.Grade != HeroGrade.Normal)
		{
			MonoSingleton<AuraManager>.instance.GetItem().Show(heroBundles[idx].hero.thisTrans, _schar.Grade, heroBundles[idx].hero.go_State.Scale);
		}

		if(seleteGroup == -1)
		{
			SeletctAll();
		}
		else
		{
			SeletctGroup(seleteGroup);
		}
		heroBundles[idx].hero.thisGobj.AddComponent<GO_TingShow>().Show();
		return hero;
	}

	/// <summary>
	/// 조력자 등록
	/// </summary>
	/// <param name="heroIdx">Hero index.</param>
	/// <param name="_pos">position.</param>
	/// <param name="_isStart">스타트 DOTween 사용</param>
	/// <param name="_heroLevel">Hero level.</param>
	/// <param name="_group">Group.</param>
	/// <param name="_deckIdx">Deck index.</param>
	/// <param name="_uhItem">Hero item.</param>
	public GO_Character AddHero(int heroIdx, Vector2 _pos,
		bool _isStart = false, int _heroLevel = 1, int _group = 0, int _deckIdx = 0, UData_Hero_Item _uhItem = null)
	{
		int idx = AllCount();
		if(idx >= 30)
		{
			Debug.LogError("Max Hero");
			return null;
		}
		GameObject tempObj = (GameObject)Instantiate(GetCharData.instance.GetItem(heroIdx).prefab);
		GO_Character hero = tempObj.GetComponent<GO_Character>();

		heroBundles.Add(new HeroBundle(hero, _group, HeroType.Hero, heroIdx, _deckIdx, HeroGrade.Normal));
		heroBundles[idx].hero.Init(transform, _pos, _heroLevel, GO_Discern.Me, GO_CharType.Hero, _deckIdx, HeroGrade.Normal, _uhItem);

		if(seleteGroup == -1)
		{
			SeletctAll();
		}
		else
		{
			SeletctGroup(seleteGroup);
		}

		// Heroes added during play get the appear effect; the start spawn skips it.
		if(_isStart == false)
		{
			heroBundles[idx].hero.thisGobj.AddComponent<GO_TingShow>().Show();
		}

		// In Unlimited mode each new hero receives the attack and health upgrades right after
		// Init.
		if(GameSetting.gameType == GameType.Unlimited)
		{
			heroBundles[idx].hero.go_State.SetUpGrade_Att();
			heroBundles[idx].hero.go_State.SetUpGrade_Hp();
		}
		return hero;
	}
	
	/// <summary>
	/// 등록 카운드
	/// </summary>
	public int AllCount()
	{
		return heroBundles.Count;
	}

	/// <summary>
	/// 선택 카운트
	/// </summary>
	public int SelectedCount()
	{
		// -1 counts everyone; any other value counts that group, so the initial -2 counts 0
		// heroes.
		if(seleteGroup == -1)
		{
			return AllCount();
		}
		else
		{
			return GroupHeroCount(seleteGroup);
		}
	}

	/// <summary>
	/// 그룹 카운트
	/// </summary>
	public int GroupHeroCount(int _gIdx)
	{
		if(_gIdx == -1)
		{
			return AllCount();
		}
		int cId = 0;
		for(int i=0; i<heroBundles.Count; ++i)
		{
			if(heroBundles[i].group == _gIdx)
			{
				++cId;
			}
		}
		return cId;
	}

	public GO_Character GetHero(int _idx)
	{
		return heroBundles[_idx].hero;
	}

	/// <summary>
	/// 조력자의 위치를 전달한다
	/// </summary>
	/// <param name="_idx">_idx.</param>
	public Vector2 GetHeroPosition(int _idx)
	{
		return (Vector2)GetHero(_idx).thisTrans.position;
	}

	/// <summary>
	/// [선택 초기화] 전체 조력자 선택 상태
	/// </summary>
	public void SeletctAll()
	{
		seleteGroup = -1;
		MonoSingleton<GestureManager>.instance.SelectAll(AllCount());
	}

	/// <summary>
	/// [선택 초기화] 그룹 유닛 선택 상태
	/// </summary>
	/// <param name="_groupIdx">_group idx.</param>
	public void SeletctGroup(int _groupIdx)
	{
		// An empty group leaves the current selection as it was.
		int maxCount = GroupHeroCount(_groupIdx);
		if(maxCount <= 0)
		{
			return;
		}
		
		seleteGroup = _groupIdx;
		// Collects the list indexes of the group's members in list order for GestureManager.
		int[] newSelectIdxArray = new int[maxCount];
		int tempCount = 0;
		for(int i=0; i<heroBundles.Count; ++i)
		{
			if(heroBundles[i].group == seleteGroup)
			{
				newSelectIdxArray[tempCount] = i;
				++tempCount;
			}
		}
		MonoSingleton<GestureManager>.instance.SelectGroup(newSelectIdxArray);
	}

	/// <summary>
	/// 선택 되어있는 조력자[전체 OR 특정 그룹]들 지정 된 장소로 이동
	/// </summary>
	public void ActionSelectedHero(Vector2 _pos, int _compel = 1)
	{
		// A touch on an interactable within 0.3 units triggers that object only, and no hero gets
		// an order.
		Collider2D touchObj = Physics2D.OverlapCircle(_pos, _touchObjArea, LayerMasks.OnlyTouch_All);
		if(touchObj != null)
		{
			MonoSingleton<ActionTouch>.instance.Show(touchObj.transform.position, TouchType.Use);
			touchObj.GetComponent<GO>().Interaction(GO_InteractionType.TouchUse);
			return;
		}
		// A walkable point drops the pending touch object; an unwalkable point while an object is
		// pending only shows a move marker, so heroes keep heading to the object.
		if(PolyNav2D.current.PointIsValid(_pos) == true)
		{
			CancelTouchObj();
		}
		else if(nowTouchObj != null)
		{
			MonoSingleton<ActionTouch>.instance.Show(_pos, TouchType.Move);
			return;
		}

		// Enemies within 0.8 units decide the order: none means move there, one means attack it,
		// several means each hero attacks the one nearest to itself.
		int watchCount = Physics2D.OverlapCircleNonAlloc(_pos, _touchAttArea, watchCols, LayerMasks.Watch_AllyToEnemy);
		for(int i=0; i<watchCount; ++i)
		{
			watchPosition[i] = (Vector2)watchCols[i].transform.position;
		}
		TouchType touchType = TouchType.Move;
		for(int i=0, cachedI=AllCount(); i<cachedI; ++i)
		{
			// [그룹] 출력중이라면 해당 그룹정보와 다르면 명령 안함
			if(seleteGroup >= 0)
			{
				if(seleteGroup != heroBundles[i].group)
				{
					continue;
				}
			}
			// [개체] 출력중이고, 관심 유닛이 없을 때
			if(watchCount == 0)
			{
				touchType = TouchType.Move;
				heroBundles[i].hero.Move(_pos, _compel);
			}
			// [개체] 출력중이고, 딱 하나 있을 때
			else if(watchCount == 1)
			{
				touchType = TouchType.Attack;
				heroBundles[i].hero.OrderTarget(watchCols[0].GetComponent<GO>(), _compel);
			}
			// [개체] 출력중이고, 여러개 있을 때
			else
			{
				touchType = TouchType.Attack;
				int newOrderIdx = FindDistanceToSqr((Vector2)heroBundles[i].hero.thisTrans.position, watchCount);
				heroBundles[i].hero.OrderTarget(watchCols[newOrderIdx].GetComponent<GO>(), _compel);
			}
		}

		// The marker type comes from the last hero that got an order and stays Move when no hero
		// is in the selected group.
		MonoSingleton<ActionTouch>.instance.Show(_pos, touchType);
	}

	/// <summary>
	/// 하나의 조력자에게 명령을 내린다.
	/// </summary>
	/// <param name="_heroIdx">_hero idx.</param>
	/// <param name="_pos">position.</param>
	/// <param name="_isTouch">If set to <c>true</c> is touch.</param>
	/// <param name="_compel">Compel.</param>
	public void ActionOneHero(int _heroIdx, Vector2 _pos, bool _isTouch = true, int _compel = 1)
	{
		// _isTouch false skips the object check and the marker, so only the move or attack order
		// is given.
		if(_isTouch == true)
		{
			Collider2D touchObj = Physics2D.OverlapCircle(_pos, _touchObjArea, LayerMasks.OnlyTouch_All);
			if(touchObj != null)
			{
				touchObj.GetComponent<GO>().Interaction(GO_InteractionType.TouchRightUseCheck);
				return;
			}
		}
		// Unlike the group order, this always drops the pending touch object.
		CancelTouchObj();

		int watchCount = Physics2D.OverlapCircleNonAlloc(_pos, _touchAttArea, watchCols, LayerMasks.Watch_AllyToEnemy);
		for(int i=0; i<watchCount; ++i)
		{
			watchPosition[i] = (Vector2)watchCols[i].transform.position;
		}
		TouchType touchType = TouchType.Move;
		// [개체] 출력중이고, 관심 유닛이 없을 때
		if(watchCount == 0)
		{
			touchType = TouchType.Move;
			heroBundles[_heroIdx].hero.Move(_pos, _compel);
		}
		// [개체] 출력중이고, 딱 하나 있을 때
		else if(watchCount == 1)
		{
			touchType = TouchType.Attack;
			heroBundles[_heroIdx].hero.OrderTarget(watchCols[0].GetComponent<GO>(), _compel);
		}
		// [개체] 출력중이고, 여러개 있을 때
		else
		{
			touchType = TouchType.Attack;
			int newOrderIdx = FindDistanceToSqr((Vector2)heroBundles[_heroIdx].hero.thisTrans.position, watchCount);
			heroBundles[_heroIdx].hero.OrderTarget(watchCols[newOrderIdx].GetComponent<GO>(), _compel);
		}

		if(_isTouch == true)
		{
			MonoSingleton<ActionTouch>.instance.Show(_pos, touchType);
		}
	}
	
	/// <summary>
	/// 하나의 조력자를 출력한다
	/// </summary>
	/// <param name="_heroIdx">_hero idx.</param>
	/// <param name="_pos">position.</param>
	public void ShowOneHero(int _heroIdx, Vector2 _pos)
	{
		heroBundles[_heroIdx].hero.Show(_pos);
	}
	
	/// <summary>
	/// 하나의 조력자를 숨긴다.
	/// </summary>
	/// <param name="_heroIdx">_hero idx.</param>
	public void HideOneHero(int _heroIdx)
	{
		heroBundles[_heroIdx].hero.Hide();
	}

	/// <summary>
	/// 전 조력자를 숨긴다.
	/// </summary>
	public void HideAllHero()
	{
		for(int i=0, cachedI=AllCount(); i<cachedI; ++i)
		{
			HideOneHero(i);
		}
	}

	/// <summary>
	/// 조력자 위치 비교 체크
	/// </summary>
	private int FindDistanceToSqr(Vector2 _nowPos, int _maxCount)
	{
		// Returns -1 only when _maxCount is 0; callers use it with 2 or more enemies. Squared
		// distances keep the same order as real distances without a square root.
		int saveIdx = -1;
		float saveDSqr = float.MaxValue;
		float tempDSqr;

		for(int i=0; i<_maxCount; ++i)
		{
			tempDSqr = (watchPosition[i] - _nowPos).sqrMagnitude;
			if(saveDSqr > tempDSqr)
			{
				saveDSqr = tempDSqr;
				saveIdx = i;
			}
		}
		return saveIdx;
	}

	#region ========== [서로 교차됨] :: 비행시 많은 인원의 출력을 따닥따닥 말고 조금 유격 주기 ==========
	private void Spiral()
	{
		// object_MaxCount 30 gives s = 6, so w = h = 6, half-size 3 and 36 spiral steps, more than
		// enough to collect 30 points.
		int s = Mathf.CeilToInt(Mathf.Sqrt((float)object_MaxCount));
		int w = s, h = s;

		int k = 0, c, x, y, dx = 0, dy = -1;
		x = y = 0;
		k = s;

		int totalNum = k * k;
		int iCount = 0;
		for(int i = 0; i < totalNum; i++)
		{
			int hw = w / 2;
			int hh = h / 2;
			
			// The walk runs in a square spiral from (0,0); with the offset, the first points are
			// (20,-25), (21,-25), (21,-24), (20,-24), (19,-24), (19,-25).
			if( (-hw <= x && x <= hw) && (-hh <= y && y <= hh) )
			{
				snailPlusPos[iCount] = new Vector2(x + plusX, y + plusY);
				iCount++;
				if(iCount >= object_MaxCount)
				{
					break;
				}
			}

			// Turns 90 degrees at the spiral's corners: on the diagonal x == y, on x == -y for
			// negative x, and at x == 1 - y for positive x.
			if( x == y || (x < 0 && x == -y) || (x > 0 && x == 1 - y) )
			{
				c = dx; dx = -dy; dy = c;
			}
			x += dx;
			y += dy;
		}
	}
	private const int object_MaxCount = 30;
	private const float plusX = 20f;
	private const float plusY = -25f;
	#endregion

	#region ========== [출구에서 출력] ==========
	public float LastOutDoor;

	public Vector2 	comeOutCenter;
	public bool		isComeOutDoor;
	private Coroutine outHeroCoroutine;

	private float deley = 0.3f;
	private const float howAdd = 1.8f;
	private const float howAdd2 = 0.7f;
	/// <summary>
	/// 출구에서 조력자를 출력한다. 출력 이펙트는 없음.
	/// </summary>
	/// <param name="_angle">문 방향</param>
	/// <param name="_center">출구 센터</param>
	private EndDoorOut endDoorOut;
	public void SetComeOutDoor(int _angle, Vector2 _center, EndDoorOut _delegate = null)
	{
		isComeOutDoor = true;
		_nowPosIdx = 2;
		comeOutCenter = _center;
		// Set to the current time plus 0.8 seconds.
		LastOutDoor = Time.time + _touchAttArea;
		MonoSingleton<CameraManager>.instance.Move(_center, false);
		// Fills the three exit spots for this door and resets the spot cycle to 0, so the first
		// hero goes to comeOutAddPos[0].
		SetDoorAngleToPos(_angle, _center);
		endDoorOut = _delegate;

		if(outHeroCoroutine != null)
		{
			StopCoroutine(outHeroCoroutine);
		}
		// Replaces any running exit sequence, so a new door cancels the previous one.
		outHeroCoroutine = StartCoroutine(ComeOutDoorHeros());
	}

	private void SetDoorAngleToPos(int _angle, Vector2 _center)
	{
		// Each case places three spots 1.8 units from the center in the exit direction, spread 0.7
		// to each side; for angle 0 and center (5,5) they are (5,3.2), (5.7,3.2), (4.3,3.2). Other
		// angles leave the previous spots.
		switch(_angle)
		{
		case 0: 	// 우리위
			comeOutAddPos[0] = new Vector2(_center.x, _center.y - howAdd);
			comeOutAddPos[1] = new Vector2(_center.x + howAdd2, _center.y - howAdd);
			comeOutAddPos[2] = new Vector2(_center.x - howAdd2, _center.y - howAdd);
			break;
		case 1:		// 우우밖
			comeOutAddPos[0] = new Vector2(_center.x + howAdd, _center.y);
			comeOutAddPos[1] = new Vector2(_center.x + howAdd, _center.y + howAdd2);
			comeOutAddPos[2] = new Vector2(_center.x + howAdd, _center.y - howAdd2);
			break;
		case 2:		// 우리밑
			comeOutAddPos[0] = new Vector2(_center.x, _center.y + howAdd);
			comeOutAddPos[1] = new Vector2(_center.x - howAdd2, _center.y + howAdd);
			comeOutAddPos[2] = new Vector2(_center.x + howAdd2, _center.y + howAdd);
			break;
		case 3:		// 우우왼
			comeOutAddPos[0] = new Vector2(_center.x - howAdd, _center.y);
			comeOutAddPos[1] = new Vector2(_center.x - howAdd, _center.y - howAdd2);
			comeOutAddPos[2] = new Vector2(_center.x - howAdd, _center.y + howAdd2);
			break;
		}
	}
	
	/// <summary>
	/// 조력자의 HP 확인용 : 낮은 순서 = Idx가 높음.
	/// </summary>
	/// <returns>The hero hp ;).</returns>
	public int[] GetHeroHpAsc()
	{
		// 갯수 알기
		int cachedSize = AllCount();

		int[] oder = new int[cachedSize];
		float[] calcHp = new float[cachedSize];
		
		// ++ 계산 하기
		for(int i=0; i<cachedSize; ++i)
		{
			// Adding 0.1 times the index separates equal health values, so ranks come out
			// distinct; Hp [50,80,50] becomes [50, 80.1, 50.2].
			calcHp[i] = GetHero(i).go_State.Hp + (0.1f * i);
		}
		
		// ++ 순서 가르기
		for(int hold=0; hold<cachedSize; ++hold)
		{
			// Each hero's rank counts how many others have more health, so 0 is the healthiest;
			// the example gives ranks [2, 0, 1].
			for(int normal=0; normal<cachedSize; ++normal)
			{
				if((hold != normal) && (calcHp[hold] > calcHp[normal]) )
				{
					++oder[normal];
				}
			}
		}
		
		return oder;
	}

	

	private IEnumerator ComeOutDoorHeros()
	{
		int[] heroRankIdx = GetHeroHpAsc();
		int heroCount = heroRankIdx.Length;
		bool isBreakCache = false;
		// Larger squads come out faster: 0.2 seconds between heroes above 15, 0.25 above 7,
		// otherwise 0.3.
		if(heroCount > 15)
		{
			deley = 0.2f;
		}
		else if(heroCount > 7)
		{
			deley = 0.25f;
		}
		else
		{
			deley = 0.3f;
		}
		
		// Goes through ranks 0 upward and finds the hero holding each rank, so with ranks [2,0,1]
		// heroes 1, 2 and 0 come out in that order.
		for(int i=0; i<heroCount; ++i)
		{
			for(int j=0; j<heroCount; ++j)
			{
				if(heroRankIdx[j] == i)
				{
					yield return new WaitForSeconds(deley);
					// The squad can shrink during the waits; then the pass stops and a new one
					// starts with fresh ranks.
					if(heroBundles.Count <= j)
					{
						isBreakCache = true;
						break;
					}
					if(heroBundles[j].hero == null)
					{
						isBreakCache = true;
						break;
					}
					if(heroBundles[j].hero.isShow == true)
					{
						// 이미 등장해 있는 케릭터는 위치를 잡지 않는다.
					}
					else
					{
						// Each hidden hero appears at the door center and walks to the next of the
						// three exit spots in turn.
						ShowOneHero(j, comeOutCenter);
						GetHero(j).Move(comeOutAddPos[nowPosIdx]);
					}
					break;
				}
			}
			if(isBreakCache == true)
			{
				break;
			}
		}

		if(isBreakCache == true)
		{
			if(outHeroCoroutine != null)
			{
				StopCoroutine(outHeroCoroutine);
			}
			// Heroes already shown are skipped by the isShow check, so the new pass only reveals
			// those still hidden.
			outHeroCoroutine = StartCoroutine(ComeOutDoorHeros());
			yield break;
		}
		// The callback runs only when every hero has been handled without a restart.
		isComeOutDoor = false;
		if(endDoorOut != null)
		{
			endDoorOut();
		}
	}
	public delegate void EndDoorOut();

	public void ComeOutPipeHeros(Vector3 _prevPos)
	{
		if(outHeroCoroutine != null)
		{
			StopCoroutine(outHeroCoroutine);
		}
		outHeroCoroutine = StartCoroutine(IEComeOutPipeHeros(_prevPos));
	}

	private IEnumerator IEComeOutPipeHeros(Vector3 _prevPos)
	{
		comeOutCenter = _prevPos;
		isComeOutDoor = true;

		int[] heroRankIdx = GetHeroHpAsc();
		int heroCount = heroRankIdx.Length;
		bool isBreakCache = false;
		// Pipe exits use shorter gaps than doors: 0.1, 0.15 or 0.2 seconds.
		if(heroCount > 15)
		{
			deley = 0.1f;
		}
		else if(heroCount > 7)
		{
			deley = 0.15f;
		}
		else
		{
			deley = 0.2f;
		}
		
		for(int i=0; i<heroCount; ++i)
		{
			for(int j=0; j<heroCount; ++j)
			{
				if(heroRankIdx[j] == i)
				{
					yield return new WaitForSeconds(deley);
					if(heroBundles.Count <= j)
					{
						isBreakCache = true;
						break;
					}
					if(heroBundles[j].hero == null)
					{
						isBreakCache = true;
						break;
					}
					if(heroBundles[j].hero.isShow == true)
					{
						// 이미 등장해 있는 케릭터는 위치를 잡지 않는다.
					}
					else
					{
						// Each hidden hero jumps from the pipe to a random point one unit away.
						Vector3 newVec3 = Random.insideUnitCircle.normalized * 1f;
						MonoSingleton<JumpManager>.instance.Jumping_Show(_prevPos, _prevPos + newVec3, _touchObjArea, heroBundles[j].hero);
					}
					break;
				}
			}
			if(isBreakCache == true)
			{
				break;
			}
		}
		
		if(isBreakCache == true)
		{
			if(outHeroCoroutine != null)
			{
				StopCoroutine(outHeroCoroutine);
			}
			outHeroCoroutine = StartCoroutine(IEComeOutPipeHeros(_prevPos));
			yield break;
		}
		// Unlike the door sequence, no callback is called here.
		isComeOutDoor = false;
	}
		#endregion

	/// <summary>
	/// 조력자에게 개별적인 종합 명령을 내립니다.
	/// </summary>
	/// <param name="_objEvent">_target pos.</param>
	public void TouchFunc_AttackTarget(GO_EventObj _objEvent)
	{
		for(int i=0, cachedI=AllCount(); i<cachedI; ++i)
		{
			heroBundles[i].hero.OrderTarget(_objEvent, 2);
		}
	}

	public GO_EventObj nowTouchObj;

	public bool TouchFunc(GO_EventObj _objEvent)
	{
		// Touching the same object again changes nothing and returns false; touching a different
		// one first sends the old one TouchCancel.
		if(nowTouchObj != null)
		{
			if(nowTouchObj.idx == _objEvent.idx)
			{
				return false;
			}
			else
			{
				CancelTouchObj();
			}
		}

		nowTouchObj = _objEvent;
		// Compel 2 is the same value the check loop uses when it re-issues this move.
		MoveAllHero((Vector2)nowTouchObj.GetTouchGoPos(), 2);
		return true;
	}

	public void CancelTouchObj()
	{
		if(nowTouchObj == null)
		{
			return;
		}
		// Sends TouchCancel before clearing, unlike ResetTouch, which clears without telling the
		// object.
		nowTouchObj.Interaction(GO_InteractionType.TouchCancel);
		nowTouchObj = null;
	}

	public void ResetTouch()
	{
		nowTouchObj = null;
	}

	public void ResetInDoor(OBJ_Door _door)
	{
		isComeOutDoor = true;
		// Uses the door's angle and go position for the exit spots, without stopping any running
		// exit coroutine.
		SetDoorAngleToPos(_door.GetAngle(), (Vector2)_door.GetTouchGoPos());
		StartCoroutine(InDoorReset_ComeOutDoorHeros((Vector2)_door.GetTouchGoPos()));
	}


	public void AllOutDoor()
	{
		// Needs a pending touch object, whose angle and position give the exit spots.
		SetDoorAngleToPos(nowTouchObj.GetAngle(), (Vector2)nowTouchObj.GetTouchGoPos());
		for(int i=0; i<AllCount(); ++i)
		{
			if(heroBundles[i].hero.isShow == false)
			{
				// Hidden heroes appear directly at the cycling exit spots, and then every active
				// hero moves to the first spot.
				ShowOneHero(i, comeOutAddPos[nowPosIdx]);
			}
		}
		nowTouchObj = null;
		MoveAllHero(comeOutAddPos[0], 2);
	}

	private IEnumerator InDoorReset_ComeOutDoorHeros(Vector2 _comeOutCenter)
	{
		// Reads the count on each pass and waits only after revealing a hidden hero, using the gap
		// last set by a door or pipe sequence.
		for(int i=0; i<AllCount(); ++i)
		{
			if(heroBundles[i].hero.isShow == false)
			{
				ShowOneHero(i, _comeOutCenter);
				GetHero(i).Move(comeOutAddPos[nowPosIdx]);
				yield return new WaitForSeconds(deley);
			}
		}
		isComeOutDoor = false;
	}

	/// <summary>
	/// 조력자 모두에게 공동 명령
	/// </summary>
	/// <param name="_pos">position.</param>
	public void MoveAllHero(Vector2 _pos, int _compel = 2)
	{
		for(int i=0, cachedI=AllCount(); i<cachedI; ++i)
		{
			if(GetHero(i).isActive == true)
			{
				GetHero(i).Move(_pos, _compel);
			}
		}
	}

	/// <summary>
	/// 후퇴 한다.
	/// </summary>
	/// <param name="_pos">position.</param>
	public void RetreatMove(Vector2 _pos)
	{
		for(int i=0, cachedI=AllCount(); i<cachedI; ++i)
		{
			// Only heroes that pass their own retreat check get the forced move; the marker is
			// shown either way.
			if(GetHero(i).Checking_RetreatMove() == true)
			{
				GetHero(i).Move(_pos, (int)GO_TouchOrder.Force);
			}
		}
		MonoSingleton<ActionTouch>.instance.Show(_pos, TouchType.Move);
	}

	#region ========== Hard Skill ==========
	public void Use_Heart()
	{
		StartCoroutine(Corutine_AllHero_HeartHeal());
	}

	private IEnumerator Corutine_AllHero_HeartHeal()
	{
		// Heals the whole squad three times, 0.5 seconds apart, for 1.5 seconds in total.
		for(int i=0; i<3; ++i)
		{
			yield return new WaitForSeconds(0.5f);
			AllHero_HeartHeal();
		}
	}

	private void AllHero_HeartHeal()
	{
		for(int i=0, cachedI=AllCount(); i<cachedI; ++i)
		{
			GetHero(i).go_State.RecoverHp(Setting.Item_HeartHeal);
		}
	}

	public void Use_ForceBuff()
	{
		for(int i=0, cachedI=AllCount(); i<cachedI; ++i)
		{
			StartCoroutine(Corutine_HeroForceBuff(i));
		}
	}
	
	private IEnumerator Corutine_HeroForceBuff(int _heroIdx)
	{
		// Random.Range with ints excludes 5, so each hero waits 0, 0.1, 0.2, 0.3 or 0.4 seconds
		// and the buffs land staggered.
		yield return new WaitForSeconds(0.1f * Random.Range(0, 5));
		GetHero(_heroIdx).SetEffect_ForceBuff(20f);
	}
	
	public void Use_MoveSpeedBuff()
	{
		for(int i=0, cachedI=AllCount(); i<cachedI; ++i)
		{
			GetHero(i).SetEffect_MoveSpeedBuff(15f);
		}
	}
	
	public void Use_ShieldBuff()
	{
		for(int i=0, cachedI=AllCount(); i<cachedI; ++i)
		{
			GetHero(i).SetEffect_ShieldBuff(40f);
		}
	}
	#endregion

	/// <summary>
	/// 조력자 평균 위치...
	/// </summary>
	public Vector2 GetMeanHeroPosition()
	{
		Vector2 newHeroPosition;
		Vector2 sumHeroPosition = Vector2.zero;
		int aliveCount = AllCount();
		int sumCount = 0;
		for(int i=0; i<aliveCount; ++i)
		{
			// [그룹] 출력중이라면 해당 그룹정보와 다르면 명령 안함
			if(seleteGroup >= 0)
			{
				if(seleteGroup != heroBundles[i].group)
				{
					continue;
				}
			}
			// Hidden heroes are left out, so heroes still waiting at a door do not pull the
			// camera.
			if(heroBundles[i].hero.isShow == false)
			{
				continue;
			}
			newHeroPosition = heroBundles[i].hero.thisTrans.position;
			sumHeroPosition += newHeroPosition;
			++sumCount;
		}
		// With no shown hero in the selection, or a sum of exactly zero, the last exit center is
		// returned so the camera stays put.
		if((sumCount == 0) || (sumHeroPosition == Vector2.zero))
		{
			return comeOutCenter;
		}
		return sumHeroPosition / sumCount;
	}
}

/// <summary>
/// Pairs a hero index with an integer health value.
/// </summary>
public struct HeroOrderHp
{
	public int idx;
	public int hp;

	public HeroOrderHp(int _idx, int _hp)
	{
		idx = _idx;
		hp = _hp;
	}
}
