/*
 * Spawns a monster group from XML child nodes, keeps each member's offset from the group's base
 * point, and runs one coroutine at a time: AlertCheck keeps members inside their boundary and
 * pulls idle members into a fight, while DestinationCheck walks the troop through waypoint nodes.
 * Init must run before SetMoveNode, which reads isCirculation and doOnce, and SetCharXml must run
 * before SetMembers or ResetMembers. On may first play a drop or smoke entrance and then calls
 * itself again to start the chosen coroutine. MemCheckDeleting prunes dead members on every tick
 * and, when none remain, drops the reward once and moves the group to Destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Globalization;

public class MonsGroup : GO_EventObj
{
    /// <summary>
    /// Seconds between AlertCheck passes, and the pause between choosing a node and ordering the
    /// move in DestinationCheck.
    /// </summary>
    private const float checkInterval = 0.5f;

    /// <summary>
    /// Offset of each member from basePos, kept at the same index as MemGOC; every removal takes
    /// the same index from both lists so the pair stays aligned.
    /// </summary>
    private List<Vector2> Mem_localPos = new List<Vector2>();
    private List<GO_Character> MemGOC = new List<GO_Character>();

    private Vector2 basePos;
    private int mapIdx;
    private int monsLv;
    public int monsPower;
    public bool isGoldDrop;
    private bool hasCooperation;
    public CharShowEffect showeffectType;
    private bool isBoundary;
    private float Boundary;
    private bool isTroopMove;
    private bool doOnce;
    private bool isCirculation;
    private float moveIntervalTime;
    private bool isAutoStart;
    private int rewardItem;
    /// <summary>
    /// Cached member count used as the loop bound everywhere. MemCheckDeleting, SetMember and
    /// AddTroopMem refresh it, so it lags MemGOC until one of them runs.
    /// </summary>
    public int MonsGroupMemCount;

    /// <summary>
    /// False while a member fight has paused the patrol; TroopReturn sets it back once every member
    /// is idle.
    /// </summary>
    private bool isOnTroopMove = true;
    /// <summary>
    /// Set when a one-way route reaches its end, after which DestinationCheck hands over to
    /// AlertCheck.
    /// </summary>
    private bool isOnceEnd = false;
    /// <summary>
    /// A positive value replaces moveIntervalTime for a single DestinationCheck wait and is then
    /// cleared.
    /// </summary>
    private float temporaryInterval = 0f;
    private Vector2[] NodePos;
    private int NodeCount;
    private int _NowNode;
    private bool isDropItem = false;
    /// <summary>
    /// The running AlertCheck or DestinationCheck. Every state change stops it before starting
    /// another, so two never run together.
    /// </summary>
    private Coroutine _coroutine;
    private XmlNode CharXmlNode;
    private bool isShowAnim = false;
    private Vector2 lastPos = Vector2.zero;

    /// <summary>
    /// Current waypoint index, wrapped into 0..NodeCount-1 on set: with NodeCount 4, setting 4
    /// gives 0 and setting -1 gives 3. DestinationCheck relies on the wrap to 0 to detect the end
    /// of a one-way route.
    /// </summary>
    private int NowNode
    {
        get
        {
            return _NowNode;
        }
        set
        {
            _NowNode = value;
            if (_NowNode >= NodeCount) _NowNode = 0;
            if (_NowNode < 0) _NowNode = NodeCount - 1;
        }
    }

    /// <summary>
    /// Starts the group in On if isAutoStart is already set when the object wakes.
    /// </summary>
    private void Awake()
    {
        if (isAutoStart) eState = EventObjState.On;
    }
    /// <summary>
    /// Reapplies the stored state on every enable unless the group is destroyed, and resets each
    /// member's data.
    /// </summary>
    private void OnEnable()
    {
        if (eState != EventObjState.Destroy)
        {
            SetState(eState);
        }

        for (int a = MemGOC.Count, i = 0; i < a; i++)
        {
            MemGOC[i].ResetData();
        }
    }
    public override void SetLook(EventObjState _e)
    {
    }
    /// <summary>
    /// Drop and smoke entrances run once per spawn, guarded by isShowAnim. Their delayed callbacks
    /// clear showeffectType and call On again, which then reaches the coroutine branches: a troop
    /// with an unfinished route patrols, otherwise the group guards its area.
    /// </summary>
    public override void On()
    {
        if (showeffectType == CharShowEffect.Drop && !isShowAnim)
        {
            isShowAnim = true;

            for (int a = 0; a < MonsGroupMemCount; a++)
            {
                // Each member starts falling after its own random delay of up to 0.8 s; DropShow
                // fires 1.15 s after this call.
                MemGOC[a].GetComponent<SkyDropChar>().Play(Random.Range(0f, 0.8f));
            }
            Invoke("DropShow", 1.15f);
        }
        else if (showeffectType == CharShowEffect.Somke && !isShowAnim)
        {
            isShowAnim = true;

            for (int a = 0; a < MonsGroupMemCount; a++)
            {
                // One smoke effect per member, scaled to 2.5 times its size. Members stay hidden
                // from SetSmokeShow until SmokeShow runs 0.36 s later.
                MonoSingleton<EffectManager>.instance.Play(MemGOC[a].thisTrans.position, 2, MemGOC[a].go_State.Size * 2.5f);
            }
            SoundManager.instance.PlayOneShot(Sound_Rule.Act_Summ);
            Invoke("SmokeShow", 0.36f);
        }
        else if (isTroopMove && !isOnceEnd)
        {
            if (_coroutine != null) StopCoroutine(_coroutine);
            _coroutine = StartCoroutine(DestinationCheck());
        }
        else
        {
            if (_coroutine != null) StopCoroutine(_coroutine);
            _coroutine = StartCoroutine(AlertCheck());
        }
    }
    /// <summary>
    /// Off stops patrolling but keeps AlertCheck running, so boundary return and cooperation still
    /// apply.
    /// </summary>
    public override void Off()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        _coroutine = StartCoroutine(AlertCheck());
    }
    /// <summary>
    /// Stops the coroutine without restarting it; OnEnable reapplies the state once the object is
    /// active again.
    /// </summary>
    public override void Active()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        thisGobj.SetActive(true);
    }
    public override void Inactive()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        thisGobj.SetActive(false);
    }
    public override void eDestroy()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        // Walks back to front so RemoveAt does not shift entries not yet visited; null entries are
        // left in place.
        for (int a = (MonsGroupMemCount - 1); a >= 0; a--)
        {
            if (MemGOC[a] != null)
            {
                MemGOC[a].Dead();
                MemGOC.RemoveAt(a);
                Mem_localPos.RemoveAt(a);
            }
        }
    }
    /// <summary>
    /// Stores the group's spawn settings and places it at _basePos. Members are created later by
    /// SetMembers.
    /// </summary>
    public void Init(int _mapIdx, int _idx, Vector2 _basePos, int _power, bool _isGoldDrop, bool _hasCooperation, CharShowEffect _showeffectType, bool _isBoundary, float _Boundary, bool _isTroopMove,
        bool _doOnce, bool _isCirculation, float _moveIntervalTime, bool _isAutoStart, int _reward)
    {
        base.Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);
        thisGobj.SetActive(true);

        mapIdx = _mapIdx;
        monsLv = 1;
        monsPower = _power;
        // A negative power falls back to 3.
        if (monsPower < 0) monsPower = 3;

        showeffectType = _showeffectType;
        thisTrans.position = _basePos;
        idx = _idx;
        basePos = _basePos;
        isGoldDrop = _isGoldDrop;
        hasCooperation = _hasCooperation;
        isBoundary = _isBoundary;
        Boundary = _Boundary;
        isTroopMove = _isTroopMove;
        doOnce = _doOnce;
        isCirculation = _isCirculation;
        moveIntervalTime = _moveIntervalTime;
        isAutoStart = _isAutoStart;
        rewardItem = _reward;

        // Adds to the stage gold total by reward id: 0 adds 0.68, 2 adds 1, 8 adds 5, 9 adds 10,
        // and any other id adds nothing.
        if (rewardItem == 0) GameSetting.SumGold += 0.68f;
        else if (rewardItem == 2) GameSetting.SumGold += 1f;
        else if (rewardItem == 8) GameSetting.SumGold += 5f;
        else if (rewardItem == 9) GameSetting.SumGold += 10f;
    }
    /// <summary>
    /// Builds the waypoint path from the two flags. A circular one-way route gets its first node
    /// appended so it ends where it began: 3 nodes give 0,1,2,0. A circular repeating route and a
    /// non-circular one-way route use the nodes as given.
    /// </summary>
    public void SetMoveNode(Vector2[] _NodePos)
    {
        NodeCount = _NodePos.Length;
        NowNode = 0;

        if (isCirculation)
        {
            if (doOnce)
            {
                NodePos = new Vector2[NodeCount + 1];
                for (int a = 0; a < NodeCount; a++)
                {
                    NodePos[a] = _NodePos[a];
                }
                NodePos[NodeCount] = _NodePos[0];

                NodeCount++;
            }
            else
            {
                NodePos = _NodePos;
            }
        }
        else if (doOnce)
        {// 패트롤 X 순환 X
            NodePos = _NodePos;
        }
        else
        {// 패트롤 O 순환 X
            // Ping-pong patrol that goes out and back without repeating the end nodes. With 4
            // nodes doubleCount is 6; the second loop writes index 4 from node 2 and index 5 from
            // node 1, giving 0,1,2,3,2,1 before NowNode wraps to 0.
            int doubleCount = (NodeCount - 1) * 2;
            NodePos = new Vector2[doubleCount];
            for (int a = 0; a < NodeCount; a++)
            {
                NodePos[a] = _NodePos[a];
            }
            for (int a = NodeCount; a < doubleCount; a++)
            {
                NodePos[a] = _NodePos[(doubleCount - a)];
            }

            NodeCount = doubleCount;
        }
    }
    public void SetCharXml(XmlNode _xmlChar)
    {
        CharXmlNode = _xmlChar;
    }
    /// <summary>
    /// Rebuilds the members: old member objects are destroyed, both lists cleared, and members
    /// spawned again from the stored XML with _isContinue true so monsAllCount is not counted
    /// twice. SetCharXml must have run first.
    /// </summary>
    public void ResetMembers(CharShowEffect _showEffect, EventObjState _eState)
    { // 부활
        isShowAnim = false;
        NowNode = 0;

        showeffectType = _showEffect;
        eState = _eState;

        isOnTroopMove = true;
        isOnceEnd = false;

        for (int a = 0; a < MemGOC.Count; a++)
        {
            if (MemGOC[a] != null) Destroy(MemGOC[a].thisGobj);
        }
        MemGOC.Clear();
        Mem_localPos.Clear();

        SetMembers(true);

        if (isAutoStart) eState = EventObjState.On;

        // Re-arms the one-time reward drop for the new set of members.
        isDropItem = false;
        thisGobj.SetActive(true);
    }
    public void SetMembers(bool _isContinue = false)
    {
        // XML 몬스터 데이터를 토대로 소환
        int Count = CharXmlNode.ChildNodes.Count;
        // Each child node supplies idx, which selects the prefab from the monster data, and x, y
        // as the spawn position. A missing attribute or an unparseable number throws and stops the
        // loop.
        for (int a = 0; a < Count; a++)
        {
            SetMember((Instantiate(GetMonsData.instance.GetItem(int.Parse(CharXmlNode.ChildNodes[a].Attributes["idx"].Value)).prefab)).
                GetComponent<GO_Character>(), new Vector2(float.Parse(CharXmlNode.ChildNodes[a].Attributes["x"].Value, CultureInfo.InvariantCulture), float.Parse(CharXmlNode.ChildNodes[a].Attributes["y"].Value, CultureInfo.InvariantCulture)), _isContinue);
        }
    }
    /// <summary>
    /// Registers one spawned member: it is initialised with this group's level, power, gold-drop
    /// flag and group index, its offset from basePos is recorded, and its entrance effect is
    /// prepared.
    /// </summary>
    public void SetMember(GO_Character mem, Vector2 pos, bool _isContinue = false)
    {
        mem.Init(transform, pos, monsLv, GO_Discern.Enemy, GO_CharType.None, 0, HeroGrade.Normal);

        mem.SetDropGold(isGoldDrop);

        mem.SetPower(monsPower);

        mem.GroupIdx = idx;

        // Offset is the member position minus basePos, so basePos plus the offset gives back the
        // member's spawn point.
        Vector2 dis = mem.thisTrans.position - new Vector3(basePos.x, basePos.y);
        MemGOC.Add(mem);
        MonsGroupMemCount = MemGOC.Count;
        Mem_localPos.Add(dis);

        switch (showeffectType)
        {
            case CharShowEffect.Drop:
                SetDropShow(mem);
                break;
            case CharShowEffect.Somke:
                SetSmokeShow(mem);
                break;
        }

        // A boss member records its spawn position on its map and marks the map as having a boss.
        if (mem.CharType == GO_CharType.MonBoss)
        {
            MonoSingleton<StageManager>.instance.map[mapIdx].BossPos = pos;
            MonoSingleton<StageManager>.instance.map[mapIdx].isBoss = true;
        }

        mem.go_State.ApplyFigureToState();

        // 첫 소환이면 몬스터 카운팅
        if (!_isContinue) { MonoSingleton<StageManager>.instance.monsAllCount += 1; }
    }
    /// <summary>
    /// Adopts an existing character into the group: it is reparented under this transform and
    /// always counted into monsAllCount.
    /// </summary>
    public void AddTroopMem(GO_Character mem)
    {
        Vector2 dis = mem.thisTrans.position - new Vector3(basePos.x, basePos.y);
        mem.thisTrans.SetParent(thisTrans);

        MemGOC.Add(mem);
        mem.GroupIdx = idx;
        MonsGroupMemCount = MemGOC.Count;
        Mem_localPos.Add(dis);

        mem.go_State.ApplyFigureToState();
        MonoSingleton<StageManager>.instance.monsAllCount += 1;
    }


    /// <summary>
    /// Each 0.5 s pass measures every member's distance from its home slot, basePos plus its
    /// offset. With cooperation, a fighting member inside the boundary, or any fighting member when
    /// there is no boundary, hands its target to every non-fighting member and skips its own return
    /// check. Any other member farther than Boundary is ordered back in a hurry.
    /// </summary>
    private IEnumerator AlertCheck()
    {
        while (true)
        {
            // Prunes first so the loop indexes only live members.
            MemCheckDeleting();

            for (int a = 0; a < MonsGroupMemCount; a++)
            {
                float distance = Vector2.Distance(MemGOC[a].thisTrans.position, basePos + Mem_localPos[a]);

                // 전투무리 (1/5)
                if (hasCooperation)
                {
                    if (MemGOC[a].condition == GO_Condition.Battle || MemGOC[a].condition == GO_Condition.BattleMove)
                    {
                        if (!isBoundary || (isBoundary && distance < Boundary))
                        {
                            for (int b = 0; b < MonsGroupMemCount; b++)
                            {
                                if (a != b)
                                { // 전투 상태가 아닌 애들만 타겟 출력
                                    if (MemGOC[b].condition != GO_Condition.Battle && MemGOC[b].condition != GO_Condition.BattleMove)
                                    {
                                        MemGOC[b].OrderTarget(MemGOC[a].targetGO);
                                    }
                                }
                            }

                            continue;
                        }
                    }
                }

                if (isBoundary)
                {
                    if (distance > Boundary)
                    { // 영역 밖으로 이탈했다면 돌아가기 (0/5)
                        MemGOC[a].Move(basePos + Mem_localPos[a], GO_MoveType.Hurry);
                    }
                }
            }

            yield return new WaitForSeconds(checkInterval);
        }
    }
    /// <summary>
    /// Patrol loop; each pass ends by waiting moveIntervalTime or a one-off temporaryInterval.
    /// While on route, TroopMoveOrder must report at least one idle member before NowNode advances.
    /// After a 0.5 s pause each member is sent to the node plus its own offset, in a hurry if it
    /// has strayed farther than Boundary from basePos. A fight clears isOnTroopMove, and
    /// TroopReturn runs instead until everyone is idle.
    /// </summary>
    private IEnumerator DestinationCheck()
    {
        while (true)
        {
            if (isOnTroopMove)
            {
                MemCheckDeleting();

                if (!doOnce)
                { // 패트롤 OK 순환 OK
                    int checkCount = TroopMoveOrder();

                    if (checkCount > 0)
                    {
                        // A repeating route wraps from the last node to 0 and keeps going.
                        NowNode++;
                        yield return new WaitForSeconds(checkInterval);
                        // Prunes again because members can die during the pause.
                        MemCheckDeleting();

                        for (int m = 0; m < MonsGroupMemCount; m++)
                        {
                            if (isBoundary && Vector2.Distance(MemGOC[m].thisTrans.position, basePos) > Boundary)
                            {
                                MemGOC[m].Move(NodePos[NowNode] + Mem_localPos[m], GO_MoveType.Hurry);
                            }
                            else
                            {
                                MemGOC[m].Move(NodePos[NowNode] + Mem_localPos[m]);
                            }
                        }
                    }
                }
                else if (!isOnceEnd)
                { // 순환 X
                    int checkCount = TroopMoveOrder();

                    if (checkCount > 0)
                    {
                        NowNode++;

                        // The wrap to 0 means the last node was reached. continue skips the wait,
                        // so the next pass goes straight to the else branch and hands over to
                        // AlertCheck.
                        if (NowNode == 0)
                        {
                            isOnceEnd = true;
                            continue;
                        }

                        yield return new WaitForSeconds(checkInterval);

                        for (int m = 0; m < MonsGroupMemCount; m++)
                        {
                            if (isBoundary && Vector2.Distance(MemGOC[m].thisTrans.position, basePos) > Boundary)
                            {
                                MemGOC[m].Move(NodePos[NowNode] + Mem_localPos[m], GO_MoveType.Hurry);
                            }
                            else
                            {
                                MemGOC[m].Move(NodePos[NowNode] + Mem_localPos[m]);
                            }
                        }
                    }
                }
                else
                {
                    // Replaces itself with AlertCheck; _coroutine now refers to the new routine,
                    // so later stops reach it.
                    _coroutine = StartCoroutine(AlertCheck());
                    yield break;
                }
            }
            else
            {
                TroopReturn();
            }

            if (temporaryInterval > 0)
            {
                yield return new WaitForSeconds(temporaryInterval);
                temporaryInterval = 0;
            }
            else
            {
                yield return new WaitForSeconds(moveIntervalTime);
            }
        }
    }

    private void SetDropShow(GO_Character _goChar)
    {
        _goChar.thisGobj.AddComponent<SkyDropChar>().Init(_goChar);
    }
    private void SetSmokeShow(GO_Character _goChar)
    {
        // Hidden until SmokeShow reveals it with the spring animation.
        _goChar.thisGobj.SetActive(false);
    }
    private void SmokeShow()
    {
        showeffectType = CharShowEffect.None;

        for (int a = 0; a < MonsGroupMemCount; a++)
        {
            MemGOC[a].thisGobj.SetActive(true);
            MemGOC[a].CommonAnimPlay(AnimHash.Spring);
        }
        On();
    }
    private void DropShow()
    {
        // Clearing showeffectType makes the nested On start the patrol or the alert loop.
        isShowAnim = true;
        showeffectType = CharShowEffect.None;
        On();
    }
    /// <summary>
    /// Removes null or inactive members back to front, keeping both lists aligned, and stores a
    /// surviving member's position in lastPos so the reward spawns where the group was last seen.
    /// When none remain, outside the Unlimited game type, the reward is dropped once, guarded by
    /// isDropItem, and the group is set to Destroy.
    /// </summary>
    private void MemCheckDeleting()
    {
        bool isDel = false; // 몬스터 부활을 할 경우 누락된 몬스터가 있을 경우 체크하는 변수
        for (int a = (MonsGroupMemCount - 1); a >= 0; a--)
        {
            if (MemGOC[a] == null || !MemGOC[a].isActive)
            {
                MemGOC.RemoveAt(a);
                Mem_localPos.RemoveAt(a);
                isDel = true;
            }
            else
            {
                lastPos = MemGOC[a].thisTrans.position;
            }
        }

        MonsGroupMemCount = MemGOC.Count;

        if (MonsGroupMemCount == 0)
        {
            if (GameSetting.gameType != GameType.Unlimited)
            {
                if (!isDropItem)
                {
                    isDropItem = true;

                    OBJ_ItemBox.GetGameItem(rewardItem, lastPos);

                    SetState(EventObjState.Destroy);
                }
            }
        }
    }
    /// <summary>
    /// Returns the number of idle members (condition None); the caller advances NowNode only when
    /// this is positive, so one idle member is enough. A cooperative fight returns -1 instead, and
    /// stepping NowNode back means the later advance targets the same node again: heading to node
    /// 2, it drops to 1 and returns to 2 once the troop resumes.
    /// </summary>
    private int TroopMoveOrder()
    {
        int checkCount = 0;

        for (int c = 0; c < MonsGroupMemCount; c++)
        {
            if (MemGOC[c].condition == GO_Condition.None)
            {
                checkCount++;
            }
            else if (hasCooperation)
            {
                if (MemGOC[c].condition == GO_Condition.Battle || MemGOC[c].condition == GO_Condition.BattleMove)
                {    /// 갑자기 무리중 전투상태인 몹이 있다면...
                    checkCount = -1;                    //   1. 다음 몬스터와 다른 행동을 할 수 있게 연산을 중지시킨다.
                    isOnTroopMove = false;              //   2. 무리 몬스터 모두 현재 전투중인 몹을 타겟으로 상정시킨다.

                    for (int a = 0; a < MonsGroupMemCount; a++)
                    {
                        if (c != a)
                        {
                            if (MemGOC[a].condition != GO_Condition.Battle && MemGOC[a].condition != GO_Condition.BattleMove)
                            {
                                MemGOC[a].OrderTarget(MemGOC[c].targetGO);
                            }
                        }
                    }

                    //  3. 전투가 중지된(잠시)후 다시 정상 루틴으로 돌아가할 수 있도록 현재 노드는 이전 노드로 되돌린다.
                    if (!doOnce || NowNode > 0) NowNode--;
                    break;
                }
            }
        }

        return checkCount;
    }
    /// <summary>
    /// Runs while the patrol is paused by a fight. Scanning back to front, the first fighter found
    /// passes its target to idle members and ends the scan. Strayed members hurry toward the
    /// current node plus their offset.
    /// </summary>
    private void TroopReturn()
    {
        int Count = 0;
        MemCheckDeleting();

        for (int m = (MonsGroupMemCount - 1); m >= 0; m--)
        {
            bool break_switch = false;

            if (MemGOC[m].condition == GO_Condition.None)
            {
                Count++;
            }
            else
            {
                if (hasCooperation)
                {
                    if (MemGOC[m].condition == GO_Condition.Battle || MemGOC[m].condition == GO_Condition.BattleMove)
                    {
                        for (int a = 0; a < MonsGroupMemCount; a++)
                        {
                            if (m != a)
                            { // 전투 상태가 아닌 애들만 타겟 출력
                                if (MemGOC[a].condition == GO_Condition.None)
                                {
                                    MemGOC[a].OrderTarget(MemGOC[m].targetGO);
                                }
                            }
                        }

                        break_switch = true;
                        break;
                    }
                }

                if (isBoundary)
                {
                    if (Vector2.Distance(MemGOC[m].thisTrans.position, basePos + Mem_localPos[m]) > Boundary)
                    { // 영역 밖으로 이탈했다면 돌아가기
                        MemGOC[m].Move(NodePos[NowNode] + Mem_localPos[m], GO_MoveType.Hurry);
                    }
                }
            }

            if (break_switch) break;
        }

        // Resumes the patrol only when every surviving member was idle in this pass; with no
        // members left, both counts are 0 and the flag is also set.
        if (Count == MemGOC.Count)
        {
            isOnTroopMove = true;
        }
    }
}
