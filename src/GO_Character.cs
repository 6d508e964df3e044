/*
 * Drives one battle unit through an Idle, Move, Battle and BattleMove state machine each frame. It
 * uses PolyNavAgent for pathing and Physics2D overlap queries against the enemy and ally layers to
 * pick targets. Init wires the Animator, state component, nav agent and the unit's action and
 * effect lists, and must run before Update can do useful work. Update first ticks the ten-slot
 * StatusChanges array; then, unless the unit is stunned or held by an attack animation, it
 * advances attack timing and runs the check for the current condition. Buff, slow, stun and shield
 * setters share that slot array, and Dead branches on side to drop rewards, run death skills and
 * destroy the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(GO_State))]
[RequireComponent(typeof(PolyNavAgent))]
[RequireComponent(typeof(CircleCollider2D))]
public class GO_Character : GO
{
    public bool                 isShow = true;
    public bool                 isRight = true;
    public GO_Condition         condition;

    /// <summary>
    /// Distance to the destination below which Checking_Move probes ahead for an ally blocking the
    /// final step.
    /// </summary>
    const  float                StopCheckingDistance = 1f;
    /// <summary>
    /// Used twice: as the minimum movement between two move checks that still counts as progress,
    /// and in Update as the minimum seconds between condition checks.
    /// </summary>
    const  float                minPrevDistance = 0.2f;//경로상에서 시작지점과 종료지점의 거리짧은 경로
    /// <summary>
    /// Number of consecutive move checks without progress after which the unit gives up and stops.
    /// With checks about every 0.2 s, that is roughly 0.6 s stuck.
    /// </summary>
    const  int                  stopCountMax = 3;//경로확인회수 
    /// <summary>
    /// Seconds of chasing in BattleMove before Update forces a fresh enemy search.
    /// </summary>
    const  float                battleMoveMaxTime = 2.5f;
    /// <summary>
    /// Position recorded at the previous move check; Checking_Move compares against it to detect
    /// being stuck.
    /// </summary>
    private Vector2             prevFramePosition = Vector2.zero;
    public GO targetGO;
    public PolyNavAgent polyNavAgent;
    public Animator             innerAnim;
    private Transform              thisBody;
    public Animator             commonAnim;
    public GO_CharEffect        go_CharEffect;
    public CircleCollider2D     thisCol;
    public Rigidbody2D          thisRigi;

    //about condition
    float       updateTime;// 갱신체크가 너무 잦아 주기부여
    /// <summary>
    /// Reset to 0 when a chase starts from Battle and set to 1 after a failed re-search.
    /// Interaction also reads it to decide whether a chasing unit may switch to its attacker.
    /// </summary>
    float       battleMoveTime;//전투 중 다음 전투체크 까지의 시간


    [SerializeField]
    public List<GO_CharacterAction> Actions = new List<GO_CharacterAction>();
    [SerializeField]
    public List<GO_CharacterEffect> Effects = new List<GO_CharacterEffect>();
    public Sprite               smudgeImage;           //남는 그림(옅은 빛)

    Vector2 LastPos;
    /// <summary>
    /// While true, Update skips all AI. Attack or skill animations set it, and LastHit, EndSkill,
    /// LastSkill, WatchEnemy, OrderTarget and the movement methods clear it.
    /// </summary>
    bool isAnimAction;

    //a action values
    bool    isDropGold;
    /// <summary>
    /// Seconds since the last attack or skill began. An attack is allowed once it reaches
    /// go_State.AttSpeed.
    /// </summary>
    float   nowAttTime;

    //b caculation value
    public  Vector2 LocalPos;

    //d skill
    Vector2 targetPosition;
    /// <summary>
    /// Unit direction from the start of the current move toward its goal, used to probe just ahead
    /// of the body near the destination.
    /// </summary>
    Vector2 targetNomalized;
    /// <summary>
    /// Counts Idle retries toward targetPosition: 0 and 1 allow a retry, 2 or more stop retrying.
    /// Checking_Move sets it to 5 when stuck so Idle does not push again.
    /// </summary>
    int     targetInertiaCount;
    float   prevPosX;
    int     stopCount;
    #region skill
    //일부 몬스터만 고유 스킬
    public bool Skill_Assassin;//사냥꾼
    public GO_Skill Skill_Blocking = GO_Skill.None;//방어구
    public GO_Skill Skill_Aggro = GO_Skill.None;//공격력
    public GO_Skill Skill_Flee = GO_Skill.None;//모든 능력

    public GO_Skill Skill_CadaverSummon = GO_Skill.None;//처형인 사체소환
    public GO_Skill Skill_DeadSnowExplosion = GO_Skill.None;//눈폭발
    public GO_Skill Skill_DeadSummon = GO_Skill.None;//부하소환
    #endregion
    /// <summary>
    /// Shared result buffer for the non-allocating overlap queries. At most 10 colliders are
    /// returned, and WatchEnemy, CheckingAggro and HealNearHero all overwrite it.
    /// </summary>
    Collider2D[] EnemyCol = new Collider2D[10];
    /// <summary>
    /// Fixed ten slots for timed status effects. A slot is free when isUse is false, and a new
    /// effect of a type already present only refreshes that slot's duration.
    /// </summary>
    public StatusChange[] StatusChanges = new StatusChange[10];
    public void ApplyAnimatorAttSpeed()
    {
        // Copies the state's animation attack-speed multiplier into the inner Animator; Show calls
        // it after reactivating the object.
        innerAnim.SetFloat(AnimHash.AttSpeed, this.go_State.AttSpeed_Anim);
    }



    public float GetMoveSpeed() { return polyNavAgent.maxSpeed; }
    /// <summary>
    /// Clamps only the upper bound: 7.5 becomes 6, while smaller values pass through unchanged.
    /// Returns the speed actually applied to the nav agent.
    /// </summary>
    public float MoveSpeedModify(float _speed)
    {
        if (_speed > 6f) _speed = 6f;//최대 스피드
        polyNavAgent.maxSpeed = _speed;
        return _speed;
    }

    #region Init
    public bool isAggro = false;
    public int[] Patterns;
    private int patternCount;
    private int _nowPatternCount;
    /// <summary>
    /// Index into Patterns. Any value reaching patternCount wraps to 0: with three patterns,
    /// LastHit steps it 0, 1, 2, then back to 0.
    /// </summary>
    private int nowPatternCount
    {
        get { return _nowPatternCount; }
        set
        {
            _nowPatternCount = value;
            if (_nowPatternCount >= patternCount)
                _nowPatternCount = 0;
        }
    }

    void OnEnable()
    {
        // Only user summons react to re-enabling. ResetData is skipped while innerAnim is still
        // unassigned, because it plays an animation on it.
        if (CharType == GO_CharType.UserSummon)
        {
            if (innerAnim != null)
                ResetData();

            CheckingUserSummonDead();
        }
    }

    void CheckingUserSummonDead()
    {
        // Expiry time is spawn time plus the summon skill's duration. Spawned at 10 s with a 20 s
        // duration and enabled at 25 s, the unit waits 5 s; if enabled after 30 s, it dies at
        // once.
        float _tmp = SkillData.instance.GetSkillInfo(SkillName.Summon).Time + summonTime;
        if (_tmp <= Time.time)
            StartCoroutine(DeadSummon(0f));
        else
            StartCoroutine(DeadSummon(_tmp - Time.time));
    }

    IEnumerator DeadSummon(float _time)
    {
        yield return new WaitForSeconds(_time);
        // Plays a death effect sized from the unit's Size before running the normal Dead path.
        MonoSingleton<EffectManager>.instance.Play((Vector2)thisTrans.position, 2, go_State.Size * 2.5f, true, 0f);
        Dead();
    }
    float summonTime;

    public void SetDropGold(bool _isDropGold) { isDropGold = _isDropGold; }
    /// <summary>
    /// Maps a difficulty level 0 to 11 onto a stat multiplier from 0.25 to 5; any other value falls
    /// back to 1. For example, level 6 gives 2.
    /// </summary>
    public void SetPower(int _power) //난이도에 따른 레벨조정
    {
        float powerRate = 1f;

        switch (_power)
        {
            case 0:
                powerRate = 0.25f;
                break;
            case 1:
                powerRate = 0.5f;
                break;
            case 2:
                powerRate = 0.75f;
                break;
            case 3:
                powerRate = 1f;
                break;
            case 4:
                powerRate = 1.25f;
                break;
            case 5:
                powerRate = 1.5f;
                break;
            case 6:
                powerRate = 2f;
                break;
            case 7:
                powerRate = 2.5f;
                break;
            case 8:
                powerRate = 3f;
                break;
            case 9:
                powerRate = 3.5f;
                break;
            case 10:
                powerRate = 4f;
                break;
            case 11:
                powerRate = 5f;
                break;
            default:
                powerRate = 1f;
                break;
        }

        go_State.SetPower(powerRate);
    }

    public void Init(Transform _parent, Vector2 _createPos, int _level, GO_Discern _discern, GO_CharType _charType = GO_CharType.None, int _DeckIdx = 0, HeroGrade _grade = HeroGrade.Normal, UData_Hero_Item _uhItem = null)
    {
        // The order matters: Init_GO runs before the nav agent, actions and effects are
        // initialised, since those receive this unit and its state.
        _GoChar = this;
        this.go_State.thisChar = this;

        condition = GO_Condition.Idle;
        thisGobj = this.gameObject;
        thisTrans = transform;
        // Expects a child named Inner carrying the Animator. Its Transform is also kept as
        // thisBody, which is scaled to flip facing.
        innerAnim = thisTrans.Find("Inner").GetComponent<Animator>();
        thisBody = thisTrans.Find("Inner").GetComponent<Transform>();
        thisRigi = GetComponent<Rigidbody2D>();

        // The shared common animator starts disabled; CommonAnimPlay switches to it temporarily.
        if (commonAnim != null)
            commonAnim.enabled = false;
        go_State = GetComponent<GO_State>();
        polyNavAgent = GetComponent<PolyNavAgent>();

        Init_GO(_level, _discern, _charType, _DeckIdx, _grade);

        polyNavAgent.Init(thisTrans, this, go_State);

        for (int i = 0; i < Actions.Count; i++)
            Actions[i].Init(this);
        for (int i = 0; i < Effects.Count; i++)
            Effects[i].Init(this);

        thisTrans.parent = _parent;
        thisTrans.position = _createPos;
        // Setting the destination to the spawn point keeps Checking_Idle from walking anywhere
        // until a real move is ordered.
        targetPosition = thisTrans.position;

        SetPattern();

        //이전 상태값을 설정해준다.
        for (int i = 1; i < 10; i++)
            StatusChanges[i] = new StatusChange(true);
        switch (_charType)
        {
            case GO_CharType.UserSummon:
                // Spawn time kept for CheckingUserSummonDead's expiry calculation.
                summonTime = Time.time;
                break;
            case GO_CharType.Hero:
                GO_Custom _Cumtom = innerAnim.GetComponent<GO_Custom>();
                if (_uhItem != null)
                    _Cumtom.SetAllImage(_uhItem, 0);
                break;
        }

        if (go_CharEffect == null)
        {
            // The effect object is instantiated only once per unit and then reused across re-Init,
            // then sized to the unit.
            go_CharEffect = Instantiate(MonoSingleton<TempResManager>.instance.GO_CharEffect).GetComponent<GO_CharEffect>();
            go_CharEffect.transform.SetParent(thisTrans);
        }
        go_CharEffect.Init(this.go_State.Size);
    }

    public void SetPattern()
    {
        // Must be called whenever Patterns changes, since the nowPatternCount wraparound reads
        // this cached length.
        patternCount = Patterns.Length;
    }
    #endregion

    #region Inter
    // Update is called once per frame
    void Update()
    {
        if (isActive == false)
            return;

        // Runs before the inactive-units-only logic below and even while stunned, since the stun
        // return comes later.
        CalculatorAddForce();
      
        //이상 상태
        #region outStatus
        for (int i = 0; i < 10; i++)
        {
            if (StatusChanges[i].isUse == false)
                continue;
            switch (StatusChanges[i].Type)
            {
                case StatusChangeType.Poison:// 독
                    // Poison damage accrues by time: with 0.3 s frames, the fourth frame reaches
                    // 1.2, deals one tick and keeps 0.2 toward the next.
                    StatusChanges[i].TmpFloat += Time.deltaTime;
                    if (StatusChanges[i].TmpFloat > 1f)//1초에 1번 고통
                    {
                        StatusChanges[i].TmpFloat -= 1f;
                        this.go_State.PoisonDamage((int)StatusChanges[i].Value);
                    }
                    break;
            }

            // A slot is dispelled on the frame after its duration has reached zero, because the
            // check runs before this frame's decrement.
            if (StatusChanges[i].Duration <= 0f)
                StatusChanges[i].Dispel(go_State);
            StatusChanges[i].Duration -= Time.deltaTime;
        }
        #endregion

        // Stunned units still tick their status effects above but do no AI.
        if (isStun > 0)
            return;

        if (isAnimAction == false)
        {
            // The attack timer advances only while no animation holds the unit, so cooldowns are
            // counted from when the animation is released.
            nowAttTime += Time.deltaTime;
            //1.공격중
            if (condition == GO_Condition.Battle)
            {
                CheckingFlee();

                // Once the attack timer is ready, a full battle check runs now instead of waiting
                // for the throttled check below.
                if (Checking_Attack())//공격을 했으면 이번 업데이트는 종료한다
                {
                    updateTime = 0f;
                    return;
                }
                    
            }
            else if (condition == GO_Condition.BattleMove)
            {
                CheckingFlee();

                battleMoveTime += Time.deltaTime;
                //공격사거리 안으로 들어오기 전 까지는 계속움직인다.
                if (battleMoveTime >= battleMoveMaxTime)
                {
                    //검색시도 후 검색 실패해도 못 찾았으니 돌인다.
                    if (WatchEnemy() == true)
                        return;
                    // Setting 1 rather than 0 makes the next forced re-search come after 1.5 s
                    // instead of 2.5 s.
                    battleMoveTime = 1f;
                }
                    

                //적이 사거리에 들어오면 추적을 멈춘다.
                if (targetGO != null && GO_Calculator.CheckInRange(this, targetGO, condition))
                {
                    Stop();
                    return;
                }
            }

            updateTime += Time.deltaTime;
            // Throttles the state checks to one per 0.2 s of accumulated time.
            if (updateTime < minPrevDistance)
                return;
            updateTime = 0f;

            //상태 체크
            switch (condition)
            {
                case GO_Condition.Idle:
                    Checking_Idle();
                    break;
                case GO_Condition.Move:
                case GO_Condition.CompelMove:
                    Checking_Move();
                    break;
                case GO_Condition.Battle:
                    Checking_Battle();
                    break;
                case GO_Condition.BattleMove:
                    Checking_Battle();
                    break;
            }
        }
    }

    void CheckingFlee()
    {
        // Skill_Flee.valueFloat holds the next time a flee may be tried, and probability is used
        // as the cooldown in seconds after a successful flee.
        if (Skill_Flee.isUse == true && Skill_Flee.valueFloat <= Time.time)
        {
            Vector2 _vec2 = GO_Calculator.CheckFleePos(this);

            // A zero vector from CheckFleePos means no flee position was found, so the unit
            // retries after 0.5 s.
            if (_vec2.x != 0 || _vec2.y != 0)
            {
                Skill_Flee.valueFloat = Time.time + Skill_Flee.probability;
                GoToPosition(_vec2, GO_Condition.Move);
            }
            else
            {
                Skill_Flee.valueFloat = Time.time + 0.5f;
            }
        }
    }

    public int isStun = 0;
    public int isImmovable;
    public int isPoisoned;
    public int isShield;
    public bool isAttackCancelMotion = true;
    public void SetStun(float _Time)
    {
        // Stops path movement before the stun is applied.
        Stop();
        //같은 상황이 존재한다면 현재 지속시간 만큼 속도를 적용시켜준다.
        int isUse = IsExistStatus(StatusChangeType.Stun);
        // An existing stun is refreshed to the new duration, not extended; if no slot is free, the
        // stun is dropped.
        if (isUse >= 0)
        {
            StatusChanges[isUse].Duration = _Time;
            return;
        }
        //현재 효과가 없을시 슬롯이 있다면 일단 효과를 부여한다.
        int whatSlot = Get_StatusChange();
        if (whatSlot < 0)
            return;
        StatusChanges[whatSlot].Init(go_State, _Time, StatusChangeType.Stun, 0f, true);
    }

    //특정 상태변화 상태 인덱스를 반환한다.
    public int Get_StatusChange()
    {
        // Returns the first free slot, or -1 when all ten are in use.
        for (int i = 0; i < 10; i++)
        {
            if (StatusChanges[i].isUse == false)
                return i;
        }
        return -1;
    }

    //특정 상태가 있는지 반환함
    public int IsExistStatus(StatusChangeType _type)
    {
        // Returns the first slot whose Type matches, or -1 if none does. Callers use this to
        // refresh instead of stacking.
        for (int i = 0; i < 10; i++)
            if (StatusChanges[i].Type == _type)
                return i;
        return -1;
    }

    void Checking_Idle()
    {
        // Spotting an enemy takes priority over resuming movement.
        if (WatchEnemy() == true)
            return;

        //기본적이로 계속 목적지까지 이동한다.(예외상황 주변에 자신이 있는 경우)
        if (targetInertiaCount < 2)
        {
            float distance = Vector2.Distance(thisTrans.position, targetPosition);
            // First retry only if more than 1 unit away, second only if more than 0.35. reGo true
            // keeps the counter from being reset by Move.
            if (targetInertiaCount == 0 && distance > 1f)
                Move(targetPosition, 0, true);
            else if (targetInertiaCount == 1 && distance > 0.35f)
                Move(targetPosition, 0, true);

            targetInertiaCount++;
        }
    }

    void Checking_Move()
    {
        // The ally probe is skipped while chasing, since Checking_Battle also calls this method
        // during BattleMove.
        if (condition != GO_Condition.BattleMove && Vector2.Distance(thisTrans.position, targetPosition) < StopCheckingDistance)
        {
            // Probes one point just beyond the body edge along the travel direction. If an ally
            // occupies it near the goal, the unit stops instead of pushing into it.
            Vector2 castPos = new Vector2(thisTrans.position.x + targetNomalized.x * (go_State.Size + 0.1f), thisTrans.position.y + targetNomalized.y * (go_State.Size + 0.1f));
            Collider2D hitCol = Physics2D.OverlapPoint(castPos, LayerMasks.Watch_AllyToAlly);
            if (hitCol != null)
            {
                Stop();
                return;
            }
        }

        // Less than 0.2 moved since the last check counts as no progress; any real movement resets
        // the count.
        if (Vector2.Distance(thisTrans.position, prevFramePosition) < minPrevDistance)
            stopCount++;
        else
            stopCount = 0;
        prevFramePosition = thisTrans.position;
        
        if (stopCount >= stopCountMax)
        {
            targetInertiaCount = 5;
            stopCount = 0;
            Stop();
        }
    }

    bool Checking_Attack()
    {
        //시야에 들어오는 적을 감시한다.
        if (nowAttTime >= go_State.AttSpeed)
        {
            Checking_Battle();
            return true;
        }
        return false;
    }

    void Checking_Battle()
    {
        // A lost or inactive target triggers a new search, and the unit returns to Idle only if
        // nothing is found.
        if (targetGO == null || targetGO.isActive == false)
        {
            if (WatchEnemy() == false)
                ResetBattle();
            return;
        }

        //타겟이 공격 범위 안에 있는지 확인한다.
        if (GO_Calculator.CheckInRange(this, targetGO, condition))
        {
            // In range but still on cooldown, the unit waits in place.
            if (nowAttTime >= go_State.AttSpeed)
            {
                AttackTarget();
            }
        }
        else
        {
            //타겟이 공격범위 밖에 있다
            //타켓이 움직이므로 재계산한다
            switch (condition)
            {
                // Starting a chase from Battle resets battleMoveTime; during an ongoing chase the
                // destination is only recalculated, since the target may have moved.
                case GO_Condition.Battle://처음 추격할때
                    battleMoveTime = 0;
                    GoToPosition(GO_Calculator.GetAttackPosition(this, targetGO), GO_Condition.BattleMove);
                    break;
                case GO_Condition.BattleMove:
                    GoToPosition(GO_Calculator.GetAttackPosition(this, targetGO), GO_Condition.BattleMove);
                    break;
            }
            //이동
        }
        // During a chase, the stuck detection from Checking_Move also applies.
        if (condition == GO_Condition.BattleMove)
            Checking_Move();
    }


    void AttackTarget()
    {
        //처형인 선조조건이 차있으면 기초 스킬 하나 발동시킨다.
        if (CheckingAggro() == true)
            return;

        //타겟을 지정시킨다.
        polyNavAgent.AttackStop();

        // The cadaver summon's cooldown time is stored in Skill_Aggro.valueFloat, the same field
        // CheckingAggro reads. Its success pushes the next attempt back by probability seconds,
        // and its failure by 1 s.
        if (Skill_CadaverSummon.isUse == true && Skill_Aggro.valueFloat <= Time.time)
        {
            //사체가 몇개 이상 남아있는지 확인한다.(현재 나에게 남아있는 상태가 아니다)
            bool CadaversOver = MonoSingleton<PassvieSkillManager>.instance.CadaverSummon(this, Skill_CadaverSummon.valueInt);
            if (CadaversOver == true)
            {//몇개 사체를 남겼으면 한산 쉬어준다.
                StartSkill(Skill_CadaverSummon);
                Skill_Aggro.valueFloat = Time.time + Skill_CadaverSummon.probability;
                return;
            }
            else//실패시 1초가 있는지 확인해준다.
            {
                Skill_Aggro.valueFloat = Time.time + 1f;
            }
        }

        // Faces the target, restarts the attack timer and locks the AI until the action's
        // animation releases it through LastHit or a related call.
        SetTowardTarget(targetGO.thisTrans.position);
        nowAttTime = 0f;
        isAnimAction = true;
        Actions[Patterns[nowPatternCount]].StartAnimation();
    }

   
    /// <summary>
    /// 어그로를 끌수있으면 true
    /// </summary>
    /// <returns></returns>
    bool CheckingAggro()
    {
        //어그로 몬스터가 아니라면 패스
        if (Skill_Aggro.isUse == false || Skill_Aggro.valueFloat > Time.time)
            return false;

        // Succeeds with chance equal to probability: with 0.3, a random draw above 0.3 aborts, so
        // about 30 percent of attempts continue.
        if (Skill_Aggro.probability < Random.Range(0f, 1f))
            return false;
        
        //레이어는 적이다.
        int enemyOverLen = Physics2D.OverlapCircleNonAlloc(thisTrans.position, 3f, EnemyCol, WatchLayer_Enemy);

        bool isSkillOk = false;     //적을 감지하고 어택을 버프해줬으면 성공
        if (enemyOverLen > 0)
        {
            // Makes valueInt random picks among the enemies found, so the same enemy can be picked
            // twice. Aggro then refuses one that is already aggroed.
            for (int i = 0; i < Skill_Aggro.valueInt; i++)
            {
                //랜덤으로 찾아둔 적을 리턴
                int rndIdx = Random.Range(0, enemyOverLen);
                GO_Character _gochar = EnemyCol[rndIdx].GetComponent<GO_Character>();
                if (_gochar != null)
                    if (_gochar.Aggro(this) == true)
                        isSkillOk = true;
            }
        }
        // The 15 s cooldown applies only on success; a failed attempt can be retried at the next
        // attack.
        if (isSkillOk == true)
        {
            Skill_Aggro.valueFloat = Time.time + 15f;
            SoundManager.instance.PlayOneShot(38);
        }


        return isSkillOk;
    }

    public bool Aggro(GO _aggroTarget)
    {
        // A unit can be pulled only once until its aggro flag is cleared by OrderTarget,
        // ResetBattle or ResetData.
        if (isAggro == true)
            return false;
        MonoSingleton<EffectManager>.instance.Play(new Vector2(thisTrans.position.x, thisTrans.position.y + go_State.HpBarPos + 0.3f), 15, 3.5f * go_State.Size, true, Random.Range(-5f, 5f));

        // isAggro is set after OrderTarget because OrderTarget clears it.
        OrderTarget(_aggroTarget);
        isAggro = true;
        return true;
    }


    public void Hit()
    {
        // Applies the current pattern's strike. On failure, and if cancelling is allowed, the unit
        // re-searches, which also releases the animation lock.
        bool isAttacKSuccess = Actions[Patterns[nowPatternCount]].HighImpact();        //강공격
        if (isAttacKSuccess == false && isAttackCancelMotion == true)
        {
            WatchEnemy();
        }
    }

    public void Hit(int _pIdx)
    {
        //강공격
        bool isAttacKSuccess = Actions[_pIdx].HighImpact();
        // This overload always re-searches on failure, regardless of isAttackCancelMotion.
        if (isAttacKSuccess == false)
        {
            WatchEnemy();
        }
    }
    public void LastHit()
    {
        isAnimAction = false;
        // Advancing here means the next AttackTarget plays the following pattern.
        nowPatternCount++;
    }

    public void StartSkill(GO_Skill _Skill)
    {
        nowAttTime = 0f;
        // Like an attack, a skill restarts the cooldown and locks the AI. Animation types not
        // listed lock without playing anything.
        isAnimAction = true;

        switch (_Skill.animType)
        {
            case GO_AnimationType.Hit0:
                innerAnim.Play(AnimHash.Hit0, 0, 0f);
                break;
            case GO_AnimationType.Hit1:
                innerAnim.Play(AnimHash.Hit1, 0, 0f);
                break;
            case GO_AnimationType.Hit2:
                innerAnim.Play(AnimHash.Hit2, 0, 0f);
                break;

            case GO_AnimationType.Skill0:
                innerAnim.Play(AnimHash.Skill0, 0, 0f);
                break;
            case GO_AnimationType.Skill1:
                innerAnim.Play(AnimHash.Skill1, 0, 0f);
                break;
            case GO_AnimationType.Skill2:
                innerAnim.Play(AnimHash.Skill2, 0, 0f);
                break;
        }

    }
    public void EndSkill()
    {
        isAnimAction = false;
    }
    public void LastSkill()
    {
        isAnimAction = false;
    }

    public bool WatchEnemy(float _fSize = 0f)
    {
        // Always releases the animation lock, even when no enemy is found.
        isAnimAction = false;
        Collider2D hitCol;
        Vector2 _posvec2 = thisTrans.position;

        //지정된 사이즈 값이 없다면
        if (_fSize == 0f)
            _fSize = go_State.RealAttRange - 0.2f;

        //사정거리 판단
        hitCol = Physics2D.OverlapCircle(_posvec2, _fSize, WatchLayer_Enemy);
        // Within attack reach, the first collider returned is taken, not the nearest.
        if (hitCol != null)
        {
            OrderTarget(hitCol.GetComponent<GO>());
            return true;
        }
        //시야 판단
        int overlapLeng = Physics2D.OverlapCircleNonAlloc(_posvec2, go_State.RealViewRange, EnemyCol, WatchLayer_Enemy);
        if (overlapLeng > 0)
        {
            int tmpIdx = 0;
            // Outside reach, picks the nearest of up to 10 enemies in view by squared distance. At
            // 4 and 9, the enemy at 4 wins.
            float tmpDis = GO_Calculator.DistanceSqr(_posvec2, EnemyCol[0].transform.position);
            for (int i = 1; i < overlapLeng; i++)
            {
                float _dis = GO_Calculator.DistanceSqr(_posvec2, EnemyCol[i].transform.position);
                if (_dis < tmpDis)
                {
                    tmpIdx = i;
                    tmpDis = _dis;
                }
            }
            OrderTarget(EnemyCol[tmpIdx].GetComponent<GO>());
            return true;
        }
        return false;
    }
    /// <summary>
    /// _compel below 2 marks a weak order: while fighting, it is refused unless the new target's
    /// Type is Life. The default value 2 always replaces the target.
    /// </summary>
    public void OrderTarget(GO _target, int _compel = 2)
    {
        //강제 
        if (isStun > 0)
            return;

        if (_target == null)
        {
            return;
        }
        //명령거부
        if (_compel < 2)
        {
            if (condition == GO_Condition.Battle || condition == GO_Condition.BattleMove)
            {
                if (_target.Type != GO_Type.Life)
                    return;
            }
        }
        //어그로를 해제시킨다.
        isAggro = false;
        //공격을 멈춘다.
        isAnimAction = false;
       
        // Switches to Battle before assigning the target and checks immediately, so an in-range
        // target can be attacked within this same call.
        ChangeCondition(GO_Condition.Battle);
        targetGO = _target;
        Checking_Battle();
    }

    public void ResetBattle()
    {
        // Clears the target and returns to Idle. While stunned, ChangeCondition ignores the Idle
        // switch, but the target is still cleared.
        isAggro = false;
        isAnimAction = false;
        targetGO = null;
        ChangeCondition(GO_Condition.Idle);
    }

    void ChangeCondition(GO_Condition _cod)
    {
        // Condition changes are ignored during stun, so callers like Move or OrderTarget have no
        // state effect then.
        if (isStun > 0)
            return;

        condition = _cod;

        switch (CharType)
        {
            case GO_CharType.Hero:
            case GO_CharType.Prisoner:
            case GO_CharType.PrisonerHero:
                // Hero-side units report every condition change to HeroManager.
                MonoSingleton<HeroManager>.instance.ChangeBattleMode(condition);
                break;
            default:
                break;
        }

        switch (_cod)
        {
            case GO_Condition.Move:
            case GO_Condition.CompelMove:
            case GO_Condition.BattleMove:
                // Run is played only if the nav agent may move; Battle plays nothing here, leaving
                // attack animations to the actions.
                if (polyNavAgent.doNotMove == false)
                    innerAnim.Play(AnimHash.Run, 0, 0f);
                break;
            case GO_Condition.Idle:
                innerAnim.Play(AnimHash.Idle, 0, 0f);
                break;
        }


        // Heavier mass while fighting makes the unit harder to shove through Rigidbody2D contact.
        if (_cod == GO_Condition.Battle)
            thisRigi.mass = 3f;
        else
            thisRigi.mass = 1f;
    }

    public void ResetData()
    {
        isAggro = false;
        targetGO = null;
        isAnimAction = false;
        ResetBattle();
        // Re-enables the AI after the reset; Dead is what sets isActive false.
        isActive = true;
        innerAnim.Play(AnimHash.Idle, 0, 0f);
    }

    public void Show()
    {
        isShow = true;
        isAnimAction = false;
        thisGobj.SetActive(true);
        // The object is activated before the battle reset and before reapplying attack speed to
        // the Animator.
        ResetBattle();

        ApplyAnimatorAttSpeed();
    }
    public void Show(Vector2 _pos)
    {
        isShow = true;
        isAnimAction = false;
        thisTrans.position = _pos;
        thisGobj.SetActive(true);
        ResetBattle();

        ApplyAnimatorAttSpeed();
    }
    public void Hide()
    {
        isShow = false;
        thisGobj.SetActive(false);
    }

    public void CommonAnimPlay(int _hash)
    {
        // Switches which Animator drives the unit; CommonAnimStop restores the inner one.
        commonAnim.enabled = true;
        innerAnim.enabled = false;
        commonAnim.Play(_hash, 0, 0f);
    }
    public void CommonAnimStop()
    {
        innerAnim.enabled = true;
        commonAnim.enabled = false;
    }

    /// <summary>
    /// 이건 AI자체가 다르므룔 체크할수있는 함수를 만들어야할듯
    /// </summary>
    /// <returns></returns>
    public bool Checking_RetreatMove()
    {
        //원거리
        if (go_State.AttRange >= 2f)
            return true;
        //HP가 20% 아래이면
        if ((float)go_State.Hp / go_State.MaxHp < 0.2f)
            return true;
        return false;
    }

    #endregion
    public void Move(Vector2 _targetPos, int _compel = 0, bool reGo = false)
    {
        if (isActive == false)
            return;

        // Immovable units only record the requested goal in LastPos and do not move.
        if (isImmovable > 0)
        {
            LastPos = _targetPos;
            return;
        }
        
        // Weak orders (_compel below 2) are ignored while the unit is fighting or chasing.
        if (_compel < 2)
        {
            switch (condition)
            {
                case GO_Condition.Battle:
                case GO_Condition.BattleMove:
                    return;
            }
        }

        //같은자리에서 움직이지 않았는지 체크하기위함
        if(reGo == false)
            targetInertiaCount = 0;

        if (_compel > 0)
            GoToPosition(_targetPos, GO_Condition.CompelMove);
        else
            GoToPosition(_targetPos, GO_Condition.Move);
    }


    public void Stop()
    {
        // Resetting the destination to the current spot makes Idle's distance checks see zero, so
        // it will not resume the old path.
        targetPosition = thisTrans.position;
        polyNavAgent.Stop();
    }

    public void StopMoveToAction()
    {
        isAnimAction = false;
        // Ends a move-driven action: a chase returns to Battle, anything else to Idle.
        if (condition == GO_Condition.BattleMove)
            ChangeCondition(GO_Condition.Battle);
        else
            ChangeCondition(GO_Condition.Idle);
    }
    private void GoToPosition(Vector2 _targetPos, GO_Condition _condition)
    {
        // Also resets the stuck counter and the start position used by Checking_Move, and stores
        // the direction for the ally probe, before the nav agent is given the new goal.
        isAnimAction = false;

        SetTowardTarget(_targetPos);
        targetPosition = _targetPos;
        prevFramePosition = thisTrans.position;
        stopCount = 0;

        targetNomalized = GO_Calculator.GetDifferenceNormalized(thisTrans.position, _targetPos);
        polyNavAgent.SetDestination(_targetPos);

        ChangeCondition(_condition);
    }

    public void SetTowardTarget(Vector2 _targetPos)
    {
        // Facing is frozen during stun. A target directly above or below counts as right, and the
        // body is rescaled only when the side changes.
        if (isStun > 0)
            return;
        bool _isRight = true;
        if (_targetPos.x < thisTrans.position.x)
            _isRight = false;

        if (isRight != _isRight)
        {
            isRight = _isRight;
            if (_isRight)
                thisBody.localScale = new Vector3(go_State.Scale, go_State.Scale, 1);
            else
                thisBody.localScale = new Vector3( -go_State.Scale, go_State.Scale, 1);
        }
    }


    /// <summary>
    /// 스피드업
    /// </summary>
    /// <param name="_Time"></param>
    public void SetEffect_MoveSpeedBuff(float _Time)
    {
        //같은 상황이 존재한다면 현재 지속시간 만큼 속도를 적용시켜준다.
        int isUse = IsExistStatus(StatusChangeType.MoveSpeed);
        // Refreshing only updates the duration; the shrink and the effects are applied only when a
        // new slot is taken.
        if (isUse >= 0)
        {
            StatusChanges[isUse].Duration = _Time;
            return;
        }
        //현재 효과가 없을시 슬롯이 있다면 일단 효과를 부여한다.
        int whatSlot = Get_StatusChange();
        if (whatSlot < 0)
            return;
        // Shrinks the visual by 30 percent (orgScale 1 becomes 0.7), keeping the current facing
        // sign, and the collider to 0.9 times Size.
        StatusChanges[whatSlot].Init(go_State, _Time, StatusChangeType.MoveSpeed, 1.5f, true);

        //effect
        go_CharEffect.Play(ParticleType.MoveSpeedBuff);
        CommonAnimPlay(AnimHash.Spring);

        go_State.Scale = go_State.orgScale - go_State.orgScale * 0.3f;
        if (isRight)
            thisBody.localScale = new Vector3(go_State.Scale, go_State.Scale, 1);
        else
            thisBody.localScale = new Vector3(-go_State.Scale, go_State.Scale, 1);

        thisCol.radius = go_State.Size * 0.9f;
        go_CharEffect.SetScale(thisCol.radius);
    }

    /// <summary>
    /// Restores original scale, facing and collider radius, then plays the same common animation as
    /// when the buff started.
    /// </summary>
    public void SetBackEffect_MoveSpeed()
    {
        go_CharEffect.Stop(ParticleType.MoveSpeedBuff);
        go_State.Scale = go_State.orgScale;
        if (isRight)
            thisBody.localScale = new Vector3(go_State.Scale, go_State.Scale, 1);
        else
            thisBody.localScale = new Vector3(-go_State.Scale, go_State.Scale, 1);

        thisCol.radius = go_State.Size;
        go_CharEffect.SetScale(go_State.Size);

        CommonAnimPlay(AnimHash.Spring);
    }

    public void SetEffect_ShieldBuff(float _Time)
    {
       
        //같은 상황이 존재한다면 현재 지속시간 만큼 속도를 적용시켜준다.
        int isUse = IsExistStatus(StatusChangeType.Shield);
        // Refreshing also restores the charge count to Setting.Item_Shield.
        if (isUse >= 0)
        {
            StatusChanges[isUse].Duration = _Time;
            isShield = Setting.Item_Shield;
            return;
        }

        //현재 효과가 없을시 슬롯이 있다면 일단 효과를 부여한다.
        int whatSlot = Get_StatusChange();
        if (whatSlot < 0)
            return;
        StatusChanges[whatSlot].Init(go_State, _Time, StatusChangeType.Shield, Setting.Item_Shield, true);
        go_CharEffect.Play(ParticleType.Shield);
    }

    public void SetBackEffect_Shield()
    {
        isShield = 0;
        go_CharEffect.Stop(ParticleType.Shield);
    }
    
    public bool CheckingShield()
    {
        // Each call uses up one charge and reports the hit as absorbed. With 3 charges, three
        // calls return true, the third also dispels the status, and the fourth returns false.
        if (isShield > 0)
        {
            isShield--;
            if (isShield <= 0)
            {
                int isUse = IsExistStatus(StatusChangeType.Shield);
                if (isUse >= 0)
                {
                    StatusChanges[isUse].Dispel(go_State);
                }
            }
            go_CharEffect.HitShield();
            SoundManager.instance.PlayOneShot(66);
            return true;
        }
        return false;
    }

    public void SetEffect_ForceBuff(float _Time)
    {
        // Unlike the other buffs, this animation plays even when only the duration is refreshed.
        CommonAnimPlay(AnimHash.Spring);
        //같은 상황이 존재한다면 현재 지속시간 만큼 속도를 적용시켜준다.
        int isUse = IsExistStatus(StatusChangeType.ForceBuff);
        if (isUse >= 0)
        {
            StatusChanges[isUse].Duration = _Time;
            return;
        }

        //현재 효과가 없을시 슬롯이 있다면 일단 효과를 부여한다.
        int whatSlot = Get_StatusChange();
        if (whatSlot < 0)
            return;
        StatusChanges[whatSlot].Init(go_State, _Time, StatusChangeType.ForceBuff, Setting.Item_Force_Value, true);

        // Enlarges the visual by 30 percent (orgScale 1 becomes 1.3) and the collider to 1.1 times
        // Size.
        go_State.Scale = go_State.orgScale * 0.3f + go_State.orgScale;
        if (isRight)
            thisBody.localScale = new Vector3(go_State.Scale, go_State.Scale, 1);
        else
            thisBody.localScale = new Vector3(-go_State.Scale, go_State.Scale, 1);

        thisCol.radius = go_State.Size * 1.1f;
        //effect
        go_CharEffect.SetScale(thisCol.radius);
        go_CharEffect.Play(ParticleType.ForceBuff);
    }
    public void SetBackEffect_ForceBuff()
    {
        go_State.Scale = go_State.orgScale;
        if (isRight)
            thisBody.localScale = new Vector3(go_State.Scale, go_State.Scale, 1);
        else
            thisBody.localScale = new Vector3(-go_State.Scale, go_State.Scale, 1);
        thisCol.radius = go_State.Size;

        go_CharEffect.SetScale(go_State.Size);
        go_CharEffect.Stop(ParticleType.ForceBuff);

        CommonAnimPlay(AnimHash.Spring);
    }

    public void SetSlow(float _value, float _Time)
    {
        int isUse = IsExistStatus(StatusChangeType.Slow);
        // An existing slow keeps its original strength; only its duration is replaced by the new
        // one.
        if (isUse >= 0)
        {
            StatusChanges[isUse].Duration = _Time;
            return;
        }
        int whatSlot = Get_StatusChange();
        if (whatSlot < 0)
            return;
        // The unit stops its current path after the slow is applied.
        StatusChanges[whatSlot].Init(go_State, _Time, StatusChangeType.Slow, _value, true);
        //이동시킨다.
        Stop();
    }

    public void SetMoveSlow(float _value, float _Time)
    {
        int isUse = IsExistStatus(StatusChangeType.MoveSlow);
        // Same refresh rule as SetSlow: the new _value is ignored if a move slow already exists.
        if (isUse >= 0)
        {
            StatusChanges[isUse].Duration = _Time;
            return;
        }
        int whatSlot = Get_StatusChange();
        if (whatSlot < 0)
            return;
        StatusChanges[whatSlot].Init(go_State, _Time, StatusChangeType.MoveSlow, _value, true);
        //이동시킨다.
        Stop();
    }


   

    public void SetBody(bool _isbool)
    {
        thisCol.enabled = _isbool;
        polyNavAgent.enabled = _isbool;
        innerAnim.enabled = _isbool;
        this.go_State.Shadow.gameObject.SetActive(_isbool);

        // Disabling this component also stops Update, so the unit does nothing until it is turned
        // back on.
        this.enabled = _isbool;
    }

    public void SetNonDmg(bool _isNon)
    {
        //무적 체크
        if(_isNon == true )
            this.gameObject.layer = Layers.Garbage;
        else
            this.gameObject.layer = Layers.Discern_Me;
    }
    

    public override void Dead()
    {
        // Set first, so Update, Move and summon expiry checks no longer act on this unit.
        isActive = false;

        //Dead사운드 pitch 적용하여 재생
        SoundManager.instance.PlayWithPitch(Sound_Destory);

        //폴리내비 종료
        polyNavAgent.enabled = false;

        //죽을때 일어나느 스킬 발동 - 눈폭발
        if (Skill_DeadSnowExplosion.isUse == true)    
            MonoSingleton<PassvieSkillManager>.instance.SnowExplosion(this, Skill_DeadSnowExplosion.probability, Skill_DeadSnowExplosion.valueFloat);
        //죽을때 일어나느 스킬 발동 - 부하소환
        if (Skill_DeadSummon.isUse == true)
            MonoSingleton<PassvieSkillManager>.instance.DeadSummon(this, Skill_DeadSummon.valueInt, Skill_DeadSummon.valueInt2);


        switch (Discern)
        {
            case GO_Discern.Me:
                thisGobj.layer = Layers.Garbage;
                // The collider is disabled so overlap queries stop finding the body while it
                // fades.
                thisCol.enabled = false;//죽음의 상태는 끝났음을 알려준다.


        //when monster or hero dead question exit
        MonoSingleton<HeroManager>.instance.CheckingRemoveHero();
                
                switch (CharType)
                {
                    case GO_CharType.Hero:
                        GamePlayLog.AddDeadHero();
                        break;
                    case GO_CharType.PrisonerHero:
                    case GO_CharType.Prisoner:
                        GamePlayLog.AddDeadPrisoner();
                        break;
                }

                // Heroes with the Dead_Heal option fade to green and heal allies for 2.5 s before
                // removal; others fade for 0.5 s and are removed by name through Invoke.
                if (go_State.FindOption(SpecialOption.Dead_Heal)) {
                    go_Sprites.ChangeColor(new Color(0, 1, 0, 0), 1.8f, true);
                    StartCoroutine(DestoryHero_Heal());
                }
                else {
                    go_Sprites.ChangeColor(new Color(1, 1, 1, 0), 0.5f, true);
                    Invoke("HeroDestory", 0.5f);
                }
                break;
            case GO_Discern.Enemy:
                if (GameSetting.gameType == GameType.Unlimited)
                {
                    // In Unlimited mode, souls and points are awarded for every enemy except
                    // monster summons. Otherwise gold and a possible gift drop only when
                    // SetDropGold enabled it.
                    if (CharType != GO_CharType.MonsSummon)
                    {
                        MonoSingleton<GameItemManager>.instance.DropSoul(MonoSingleton<UnlimitedData>.instance.GetMonsSoul(), thisTrans.position);
                        MonoSingleton<UnlimitedData>.instance.GetMonsPoint();
                    }
                }
                else if (isDropGold == true)
                {
                    MonoSingleton<GameItemManager>.instance.DropCoin(GameSetting.GetDropGold(CharType), thisTrans.position);

                    //선물 드롭조건
                    if (GamePlayLog.IsDropGift())
                    {
                        MonoSingleton<GameItemManager>.instance.GetGift().Show(thisTrans.position);
                    }
                }
                // Every enemy death counts as a kill, whatever the game mode or drop setting.
                GamePlayLog.AddKillMonser();

                if (smudgeImage != null)
                    MonoSingleton<SmudgeManager>.instance.GetItem().Show(thisTrans.position, smudgeImage, isRight, go_State.Scale);

                //음 사망 이펙트
                MonoSingleton<EffectManager>.instance.Play(thisTrans.position, 0, go_State.Size * 2.5f, isRight, 0f);

                // Enemies are destroyed at once, unlike heroes, whose removal is delayed.
                Destroy(thisGobj);

                break;
            default:
                if(smudgeImage != null)
                    MonoSingleton<SmudgeManager>.instance.GetItem().Show(thisTrans.position, smudgeImage, isRight, go_State.Scale);
                Destroy(thisGobj);
                break;
        }
    }

    void HeroDestory() {
        // Shows a hero death marker at the final position and scale, then destroys the object.
        MonoSingleton<HeroDieManager>.instance.GetItem().Show(thisTrans.position, go_State.Scale);
        Destroy(thisGobj);
    }

    IEnumerator DestoryHero_Heal() {
        // The heal area shown uses the same 2.2 radius as the heal ticks below.
        MonoSingleton<SkillArea>.instance.Show(SkillType.Heal, 2.2f, thisTrans.position, true);
        MonoSingleton<SkillArea>.instance.Use2(1.8f);

        // Five heals spaced 0.5 s apart, so the removal follows 2.5 s after death.
        float _heal = 0.08f;
        yield return new WaitForSeconds(0.5f);
        HealNearHero(_heal, 2.2f);
        yield return new WaitForSeconds(0.5f);
        HealNearHero(_heal, 2.2f);
        yield return new WaitForSeconds(0.5f);
        HealNearHero(_heal, 2.2f);
        yield return new WaitForSeconds(0.5f);
        HealNearHero(_heal, 2.2f);
        yield return new WaitForSeconds(0.5f);
        HealNearHero(_heal, 2.2f);

        HeroDestory();
    }

    void HealNearHero(float _heal, float _size) {
        // Reuses the shared collider buffer with the ally layer, so at most 10 allies are healed
        // per tick.
        int hitLen = Physics2D.OverlapCircleNonAlloc(thisTrans.position, _size, EnemyCol, WatchLayer_Ally);
        for (int i = 0; i < hitLen; i++)
            EnemyCol[i].GetComponent<GO_Character>().go_State.RecoverHp(_heal);
    }


    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        switch (_inter)
        {
            case GO_InteractionType.ReceiveDamage:
                //이상행동을 하고있을때 또는 있다가 근처에 이동중이던 거라면
                if (condition == GO_Condition.Idle || condition == GO_Condition.Move
                    || (condition == GO_Condition.BattleMove && battleMoveTime > 1.5f))
                    OrderTarget(_target);
                break;
            case GO_InteractionType.ReceiveDamageTrap:
                // Trap damage sends idle or walking monsters after a random hero chosen by
                // HeroManager.
                if (IsMons()) {
                    if (condition == GO_Condition.Idle || condition == GO_Condition.Move)
                        OrderTarget(MonoSingleton<HeroManager>.instance.GetRandomHero());
                }
                break;
            default:
                break;
        }
    }

    public bool IsMons() {
        // The three monster types treated as monsters for trap reactions.
        if (CharType == GO_CharType.Mons || CharType == GO_CharType.MonBoss || CharType == GO_CharType.MonsSummon)
            return true;

        return false;
    }
}
