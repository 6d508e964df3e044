/*
 * A thorn trap that slides between waypoints read from XML and, every 0.35 seconds, knocks back
 * and damages each living unit within DealSize of its center. Init builds the whole waypoint list
 * once, appending return points so that looping, ping-pong and run-once paths are all walked by
 * the same forward index logic. StartMove picks the next leg and IEStartMove lerps along it, waits
 * moveIntervalTime, then calls StartMove again. On restarts this loop, and Off, Active, Inactive
 * and eDestroy break it by stopping the stored coroutine. Damage runs in Update separately from
 * movement, so only disabling the component or hiding the object stops it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

public class OBJ_BlockThorn : GO_EventObj
{
    private bool isOn;
    private float moveSpeed = 1.5f, moveIntervalTime;
    private bool doOnce, isNoneCircle;
    private int arrCount;
    private int nowArrIdx;
    public const float DealSize = 0.55f;
    private Coroutine _coroutine;
    private SkyDropObject skyDropObj;
    private Collider2D[] cols = new Collider2D[10];

    /// <summary>
    /// Waypoints in walking order: index 0 is the placed position, then the XML points, then any
    /// return points Init appends.
    /// </summary>
    private List<Vector2> movePos = new List<Vector2>();
    private Vector2 startPos, endPos;
    public override Vector3 GetOrgPos()
    {
        if (skyDropObj != null)
            return skyDropObj._OrgPos;
        return thisTrans.position;
    }
    public void Init(int _idx, bool _isActive, int _isOn, XmlNode _xmlMove, float _time, float _speed, bool _doOnce, bool _isNoneCircle)
    {
        oClass = ObjClass.Block_Thorn;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);
        go_State.SetTrapState();

        //이동위치 세팅
        int mvCount = _xmlMove.ChildNodes.Count;
        movePos.Add(thisTrans.position); // 기본 위치 추가
                                         //이동 위치 추가 및 원, 끝 설정 추가
        for (int i = 1; i <= mvCount; i++)
        {
            // Each child node must carry x and y attributes that parse as floats; a missing
            // attribute or a bad number throws here.
            movePos.Add(new Vector2(float.Parse(_xmlMove.ChildNodes[i - 1].Attributes["x"].Value, CultureInfo.InvariantCulture), 
                float.Parse(_xmlMove.ChildNodes[i - 1].Attributes["y"].Value, CultureInfo.InvariantCulture)));
        }

        //기본설정------------------------------------
        idx = _idx;
        if (_isOn == 1)
        {
            isOn = true;
            eState = EventObjState.On;
        }
        else
        {
            isOn = false;
            eState = EventObjState.Off;
        }

        if (!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
        moveIntervalTime = _time;
        moveSpeed = _speed;
        doOnce = _doOnce;
        isNoneCircle = _isNoneCircle;
        //-------------------------------------------

        int moveCount = movePos.Count;
        //왕복 및 끝 이동 시 끝에서 끝나면 끝
        if (doOnce && isNoneCircle)
        {
        }
        //왕복 이동 처리 MoveObj 복사본 추가
        else if (isNoneCircle)
        {
            // 끝의 끝까지 가면 끝나니깐 뒤에서 하나 추가
            //ex)
            //stt -> end -> stt 이런식
            for (int i = moveCount - 2; i >= 0; i--)
            {
                // Ping-pong: with placed point P0 and XML points P1 and P2 the list becomes
                // P0,P1,P2,P1,P0, so walking forward goes out and back. With both flags set
                // nothing is appended and the block stops at P2.
                movePos.Add(movePos[i]);
            }
        }
        //끝에 도달하면 끝나요 해서 끝으로 이동 복사본 추가
        else if (doOnce)
        {
            // Run-once without ping-pong: P0,P1,P2 becomes P0,P1,P2,P0 so the block ends where it
            // started. With neither flag the list is left as is and StartMove wraps from the last
            // point to index 0.
            movePos.Add(movePos[0]);
        }
        arrCount = movePos.Count;
    }

    /// <summary>
    /// Reapplies the look on every enable and restarts the path only when the stored state is On.
    /// </summary>
    private void OnEnable()
    {
        go_State.SetTrapUDG();
        SetLook(eState);
        //처음 이벤트가 On이면 이동
        if (eState == EventObjState.On)
            StartMove();
    }
    //대미지를 입히는 주기
    public const float dealDealy = 0.35f;
    private float lastDealTime = 0f;
    #region 기본형태
    //프로세스
    private void Update()
    {
        DealChecking();
    }

    //대미지
    private void DealChecking()
    {
        //주기 체크
        if (lastDealTime > Time.time)
            return;

        // The next tick is scheduled before the query, so a unit standing on the thorn is hit at
        // most once per dealDealy rather than every frame.
        lastDealTime = Time.time + dealDealy;

        //대미지적용
        int count = Physics2D.OverlapCircleNonAlloc(thisTrans.position, DealSize, cols, LayerMasks.Life_All);
        // cols holds 10, so at most 10 colliders are handled per tick and any further overlaps are
        // ignored.
        for (int i = 0; i < count; i++)
        {
            Deal(cols[i].GetComponent<GO>());
        }

        //효과
        if (count > 0)
        {
            SoundManager.instance.PlayOneShot(Sound_Function0);
        }
    }
    private void Deal(GO _go)
    {
        if (_go != null)
        {
            // Knockback points from the thorn's center to the unit.
            Vector3 force = (_go.thisTrans.position - thisTrans.position).normalized;
            _go.AddForce(force, 0.7f, 0.08f);
            _go.go_State.ReceiveDamage(this, go_State.Att, 1, 1f);
        }
    }
    #endregion
    #region 이동
    /// <summary>
    /// True from the start of a leg until after the pause at its end, so an interruption in that
    /// window makes the next StartMove redo the same leg.
    /// </summary>
    private bool isNotArrival = false;
    private void StartMove()
    {
        //예외처리
        if (arrCount <= 1)
            return;

        //다음 arridx, arrCount, 도착 설정
        int arrIdx;

        // Interrupted leg: step back so arrIdx is the target that was being approached. Example:
        // heading to index 2, nowArrIdx is 2; it drops to 1, arrIdx becomes 2, and the +1 below
        // restores 2. If the interruption came during the pause, the same point is targeted again
        // and the leg takes zero time.
        if (isNotArrival)
        {
            nowArrIdx -= 1;
            if (nowArrIdx < 0)
                nowArrIdx = arrCount - 1;
            arrIdx = nowArrIdx + 1;
        }
        else
        {
            // A previous wrap leaves nowArrIdx equal to arrCount. With three points the legs go to
            // 1, 2, then arrIdx 3 wraps to 0 while nowArrIdx reaches 3, and the next call resets
            // it here and heads to 1.
            if (nowArrIdx >= arrCount)
                nowArrIdx = 0;

            arrIdx = nowArrIdx + 1;
        }

        //doOnce라면 끝
        if (arrIdx >= arrCount)
        {
            // Run-once paths stop after their last point; the others head back to index 0.
            if (doOnce)
                return;
            else
                arrIdx = 0;
        }

        //시작 끝 설정
        startPos = thisTrans.position;
        endPos = movePos[arrIdx];
        //이동시간 구하기
        float dis = Vector2.Distance(startPos, endPos);
        //arridx를 체크 후 +1 해주자
        nowArrIdx += 1;
        // Duration is distance over speed, so a 3 unit leg at speed 1.5 takes 2 seconds.
        _coroutine = StartCoroutine(IEStartMove(dis / moveSpeed));
    }
    IEnumerator IEStartMove(float _time)
    {
        isNotArrival = true;        
        float _tempTime = 0;
        while (_tempTime < _time)
        {
            yield return null;
            _tempTime += Time.deltaTime;
            thisTrans.position = Vector2.Lerp(startPos, endPos, _tempTime / _time);
        }
        thisTrans.position = endPos;
        yield return new WaitForSeconds(moveIntervalTime);

        isNotArrival = false;
        // StartMove stores the next leg's coroutine in _coroutine, so the stop calls in On, Off
        // and the others always reach the current leg.
        StartMove();
    }
    #endregion
    #region 세팅
    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        switch (_inter)
        {
            //콜라이더 세팅
            case GO_InteractionType.SetBodyEnabled:
                // Enabling the component also resumes Update, so the thorn deals damage again.
                GetComponent<CircleCollider2D>().enabled = true;
                enabled = true;
                break;
            //비활성화
            case GO_InteractionType.SetBodyDisabled:
                GetComponent<CircleCollider2D>().enabled = false;
                enabled = false;
                break;
        }
    }
    public override void RelayGame(EventObjState prevEventState)
    {
        nowArrIdx = 0;
        isNotArrival = false;
    }
    #endregion
    #region 이벤트 및 SKey
    public override void SetLook(EventObjState _e)
    {
        switch (_e)
        {
            case EventObjState.On:
            case EventObjState.Off:
                thisGobj.SetActive(true);
                break;
            case EventObjState.Active:
                thisGobj.SetActive(true);
                break;
            case EventObjState.Inactive:
                thisGobj.SetActive(false);
                break;
            case EventObjState.Destroy:
                thisGobj.SetActive(false);
                break;
        }
    }
    public override void On()
    {
        if (_coroutine != null)
        {
            // Stopping the running leg first keeps two coroutines from moving the block at once;
            // isNotArrival makes StartMove resume an interrupted leg.
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        thisGobj.SetActive(true);
        isOn = true;
        StartMove();

        MonoSingleton<OnParticleManager>.instance.Play(thisTrans.position, Color.green);
    }
    public override void Off()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        // The block stays visible and Update keeps dealing damage; only movement stops.
        isOn = false;
        thisGobj.SetActive(true);

        MonoSingleton<OnParticleManager>.instance.Play(thisTrans.position, Color.red);
    }
    public override void Active()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        if (skyDropObj == null)
        {
            // Added once and reused; from then on GetOrgPos reports its stored origin instead of
            // the current position.
            skyDropObj = thisGobj.AddComponent<SkyDropObject>();
            skyDropObj.Init(this);
        }
        // When the drop finishes, EndDropPlay restores On or Off from isOn through SetState.
        skyDropObj.Play(0.8f, new EventDelegate(EndDropPlay));
    }
    public void EndDropPlay()
    {
        if (isOn)
            SetState(EventObjState.On);
        else
            SetState(EventObjState.Off);
    }
    public override void Inactive()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        thisGobj.SetActive(false);
        if (skyDropObj != null)
            skyDropObj.SetOrgPos();
    }
    public override void eDestroy()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        thisGobj.SetActive(false);
    }
    #endregion
}
