/*
 * A pipe that carries the hero party to a linked pipe, in the same map or in another one. Touching
 * an active pipe picks a call point 0.8 units out on the side facing the heroes and asks
 * HeroManager to walk there. It then polls every frame: an own-side character near that point
 * jumps in and hides, and once no hero is visible InPipeEnd hands control to the linked pipe. That
 * pipe's OutDoor swaps maps, moves the camera and saves when the maps differ, then releases the
 * heroes at its exit. Every exit sets HeroManager.LastOutDoor 0.8 seconds ahead, which blocks
 * re-entry until then.
 */
using System.Collections;
using UnityEngine;

public class OBJ_Pipe : GO_EventObj
{
    /// <summary>
    /// Duration passed to Jumping_Hide for each character jumping into the pipe.
    /// </summary>
    public const float _speed = 0.3f;

    [SerializeField]
    private Animator thisAnim;

    [SerializeField]
    private Transform outTrans;
    /// <summary>
    /// Exit point in world space, copied from outTrans in Init. Heroes jump toward it when entering
    /// and come out at it when leaving.
    /// </summary>
    private Vector3 thisPosition;

    private int hereMap;
    private int connectMap;
    private int connectIdx;
    /// <summary>
    /// Found from the stage's map list on first use after Init. If the lookup fails it stays null,
    /// a message is logged, and the heroes come back out at this pipe.
    /// </summary>
    private OBJ_Pipe connectPipe;

    private Coroutine coroutine;

    /// <summary>
    /// 클릭시에 계산한 위치값(직각으로 계산)
    /// </summary>
    private Vector3 callPosition;



    public void Init(int _mapIdx, int _idx, bool isActive, int _cMap, int _cIdx)
    {
        oClass = ObjClass.Pipe;

        Init_GO(0, GO_Discern.Obj_OnlyTouch, GO_CharType.None, 0, HeroGrade.Normal);
        hereMap = _mapIdx;
        idx = _idx;
        connectMap = _cMap;
        connectIdx = _cIdx;
        connectPipe = null;

        eState = EventObjState.On;
        if (isActive == false)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }

        thisPosition = outTrans.position;
    }

    private void Awake()
    {
        LinkPipe();
        SetLook(eState);
    }

    private void LinkPipe()
    {
        try
        {
            // Uses whatever connectMap and connectIdx hold when Awake runs. Any exception from a
            // bad map index, a bad item index or a missing component is caught and logged with
            // this pipe's map and index.
            connectPipe = MonoSingleton<StageManager>.instance.map[connectMap].objItem[connectIdx].GetComponent<OBJ_Pipe>();
        }
        catch
        {
            Debug.Log("연결되지 않은 파이프가 있습니다. (Map : " + hereMap + ", Idx : " + idx + ")");
        }
    }

    private void OnEnable()
    {
        SetLook(eState);
    }

    public bool ComparePipe(OBJ_Pipe _door)
    {
        if (_door == null)
        {
            return false;
        }

        // Identity is the pair of map index and pipe index, not the object reference.
        if (hereMap == _door.hereMap && idx == _door.idx)
        {
            return true;
        }
        return false;
    }

    public void InPipeEnd()
    {
        if (connectPipe == null)
        {
            LinkPipe();
        }
        if (connectPipe == null)
        {
            TouchCancel();
            return;
        }
        // Same-map transfer: no maps are swapped and the linked pipe only releases the heroes.
        if (connectMap == hereMap)
        {
            connectPipe.OutDoor(true);
        }
        else
        {
            MonoSingleton<HeroManager>.instance.ResetTouch();
            // The current map is hidden here, and the destination map is shown in the linked
            // pipe's OutDoor.
            MonoSingleton<StageManager>.instance.map[hereMap].Hide();
            MonoSingleton<ShotAlertManager>.instance.Show_StageProgressRate();
            connectPipe.OutDoor(false);
        }
    }

    public void OutDoor(bool isSameMap)
    {
        if (!isSameMap)
        {
            MonoSingleton<CameraManager>.instance.Move(thisTrans.position, false);
            MonoSingleton<StageManager>.instance.map[hereMap].Show();
            // Records the destination map, with this pipe as the point to come back to.
            MonoSingleton<SavePoint>.instance.Save(MonoSingleton<StageManager>.instance.map[hereMap], null, this);
        }
        MonoSingleton<HeroManager>.instance.ResetTouch();
        // Example: an exit at time 10 makes TouchUse ignore touches until time 10.8.
        MonoSingleton<HeroManager>.instance.LastOutDoor = Time.time + 0.8f;
        MonoSingleton<HeroManager>.instance.ComeOutPipeHeros(thisPosition);
    }

    public override void SetLook(EventObjState _e)
    {
        switch (_e)
        {
            case EventObjState.Off:
                thisGobj.SetActive(true);
                break;
            case EventObjState.On:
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
        thisGobj.SetActive(true);
    }
    public override void Off()
    {
        thisGobj.SetActive(true);
    }
    public override void Active()
    {
        SetState(EventObjState.On);
        eState = EventObjState.On;
        thisGobj.SetActive(true);
        MonoSingleton<OnParticleManager>.instance.Play(thisTrans.position, OnParticleManager.baseColor);
    }
    public override void Inactive()
    {
        thisGobj.SetActive(false);
    }

    public override void eDestroy()
    {
        thisGobj.SetActive(false);
    }

    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        switch (_inter)
        {
            case GO_InteractionType.TouchUse:
                // Only pipes in the On or Active state accept entry.
                if (eState != EventObjState.On && eState != EventObjState.Active)
                {
                    return;
                }
                if (MonoSingleton<HeroManager>.instance.LastOutDoor > Time.time)
                {
                    return;
                }

                if (MonoSingleton<HeroManager>.instance.isComeOutDoor)
                {
                    // While heroes are still coming out of a door, a touch only moves them toward
                    // the previously computed call point and starts no new entry poll.
                    MonoSingleton<HeroManager>.instance.MoveAllHero(GetTouchGoPos(), 2);
                }
                else
                {
                    callPosition = GetCallPos();
                    if (MonoSingleton<HeroManager>.instance.TouchFunc(this))
                    {
                        // The entry poll starts only if HeroManager accepts this pipe as the touch
                        // target.
                        coroutine = StartCoroutine(InDoorChecking());
                    }
                }
                break;
            case GO_InteractionType.TouchCancel:
                // Cancelling releases any heroes already hidden back out at this pipe before the
                // poll is stopped.
                TouchCancel();
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                }
                break;
        }
    }
    IEnumerator InDoorChecking()
    {
        while (true)
        {
            yield return null;

            // If the pipe leaves On or Active mid-entry, the poll ends and InPipeEnd is not
            // called.
            if (eState != EventObjState.On && eState != EventObjState.Active)
            {
                AllOutPipe();
                StopCoroutine(coroutine);
                yield break;
            }

            // OverlapCircle returns a single collider, so at most one character is taken in per
            // frame.
            Collider2D _col = Physics2D.OverlapCircle(GetTouchGoPos(), 0.7f, LayerMasks.Discern_Me);
            if (_col != null)
            {
                InPipeChar(_col);
            }
            // 모든 Hero가 안보이면 멈춘다.
            bool isShow = false;
            int hCount = MonoSingleton<HeroManager>.instance.AllCount();
            for(int i = 0; i < hCount; i++)
            {
                if(MonoSingleton<HeroManager>.instance.GetHero(i).isShow)
                {
                    isShow = true;
                    break;
                }
            }
            // The loop ends once every hero is hidden, which also happens at once if HeroManager
            // reports zero heroes.
            if(isShow == false)
            {
                break;
            }
        }
        InPipeEnd();
    }
    private void AllOutPipe()
    {

    }

    private void TouchCancel()
    {
        MonoSingleton<HeroManager>.instance.ResetTouch();
        MonoSingleton<HeroManager>.instance.LastOutDoor = Time.time + 0.8f;
        MonoSingleton<HeroManager>.instance.ComeOutPipeHeros(thisPosition);
    }

    private void InPipeChar(Collider2D _col)
    {
        // Restarts the pipe animation from its first frame for each character that enters.
        thisAnim.Play(AnimHash.Play, 0, 0);
        SoundManager.instance.PlayOneShot(35);

        MonoSingleton<JumpManager>.instance.Jumping_Hide(thisPosition, _speed, _col.GetComponent<GO_Character>());
    }

    /// <summary>
    /// Picks the side of the pipe along the larger axis of the offset from the pipe to the heroes'
    /// mean position. Example: pipe at (0,0) and heroes at (-3,1) give |x|=3 &gt; |y|=1 with
    /// x&lt;0, so the point is (-0.8,0). When |x| equals |y| the vertical branch wins, and z is
    /// always 0.
    /// </summary>
    public Vector3 GetCallPos()
    {
        Vector2 myPos = MonoSingleton<HeroManager>.instance.GetMeanHeroPosition();
        myPos = myPos - (Vector2)thisTrans.position;
        // This default is always replaced by one of the four branches below.
        Vector3 _retPos = new Vector3(thisTrans.position.x + 0.8f, thisTrans.position.y, 0);

        if (Mathf.Abs(myPos.x) > Mathf.Abs(myPos.y))
        {
            if (myPos.x > 0)
            {
                _retPos = new Vector3(thisTrans.position.x + 0.8f, thisTrans.position.y, 0);
            }
            else
            {
                _retPos = new Vector3(thisTrans.position.x - 0.8f, thisTrans.position.y, 0);
            }
        }
        else
        {
            if (myPos.y > 0)
            {
                _retPos = new Vector3(thisTrans.position.x, thisTrans.position.y + 0.8f, 0);
            }
            else
            {
                _retPos = new Vector3(thisTrans.position.x, thisTrans.position.y - 0.8f, 0);
            }
        }

        return _retPos;
    }

    public override Vector3 GetTouchGoPos()
    {
        return callPosition;
    }
}
