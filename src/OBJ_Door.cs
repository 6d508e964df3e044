/*
 * Door that opens and closes with animation, blocks passage with a collider while closed, and
 * carries heroes between map sections. A touch on an open door starts InDoorChecking, which hides
 * heroes as they reach the door centre. When none is shown, InDoorEnd hides this map and calls
 * OutDoor on the linked door, or on the linked pipe when no door is linked; OutDoor shows the
 * other map, saves a checkpoint and lets heroes walk out. While the door is closed, Check_Jammed
 * pushes characters caught in the doorway out the front.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OBJ_Door : GO_EventObj
{
    public OBJ_Door connectDoor;
    public OBJ_Pipe connectPipe;

    // 문개폐 관련 변수
    private ObjDisplay doorState;
    [SerializeField] private ObjItem objItem;
    [SerializeField] private GameObject off_door, on_door, on_shadow;
    [SerializeField] private Transform centerTrans;
    [SerializeField] private GameObject colliderObj;
    [SerializeField] private Animator thisAnim;
    [SerializeField] private float animationPlayTime = 1.5f;
    private bool isOn;
    private int hereMap;
    private int connectMap;
    private int connectIdx;

    private float playTime;
    private Coroutine coroutine;
    private Coroutine coroutine2;

    /// <summary>
    /// An _isOn of 1 starts the door open and any other value closed; an inactive door is stored as
    /// Inactive and hidden instead.
    /// </summary>
    public void Init(int _mapIdx, int _idx,bool isActive, int _isOn, int _cMap, int _cIdx)
    {
        oClass = ObjClass.Gate;
        Init_GO(0, GO_Discern.Obj_OnlyTouch, GO_CharType.None, 0, HeroGrade.Normal);

        hereMap = _mapIdx;
        idx = _idx;
        connectMap = _cMap;
        connectIdx = _cIdx;

        /// 문 상태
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

        if (!isActive)
        {
            /// stage State
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
    }

    private void Awake()
    {
        try
        {
            // A missing map, index or door component is caught and logged, leaving connectDoor as
            // it was.
            connectDoor = MonoSingleton<StageManager>.instance.map[connectMap].objItem[connectIdx].GetComponent<OBJ_Door>();
        }
        catch { Debug.Log("연결되지 않은 문이 있습니다. (Map : " + hereMap + ", Idx : " + idx + ")"); }

        // When the point 1.5 units from the centre given by GetTopPos lies on the navigation mesh,
        // the collider is centred and made 2 units tall.
        if (PolyNav2D.current.PointIsValid(GetTopPos()))
        {
            BoxCollider2D col = GetComponent<BoxCollider2D>();
            col.offset = Vector2.zero;
            col.size = new Vector2(col.size.x, 2f);
        }

        SetLook(eState);
    }
    /// <summary>
    /// On first display (doorState None) the visuals are snapped; otherwise, if the stored state
    /// and what is shown disagree, the open or close animation plays. The jam check restarts on
    /// every enable.
    /// </summary>
    private void OnEnable()
    {
        if (doorState == ObjDisplay.None)
        {
            SetLook(eState);
        }
        else if (eState == EventObjState.On && doorState != ObjDisplay.On)
        {
            On();
        }
        else if (eState == EventObjState.Off && doorState != ObjDisplay.Off)
        {
            Off();
        }

        if (coroutine2 != null)
        {
            StopCoroutine(coroutine2);
        }

        coroutine2 = StartCoroutine(Check_Jammed());
    }
    public override int GetAngle()
    {
        return objItem.angle;
    }
    public override Vector3 GetTouchGoPos()
    {
        return centerTrans.position;
    }
    /// <summary>
    /// Matches by map index and door index, not by reference; null never matches.
    /// </summary>
    public bool CompareDoor(OBJ_Door _door)
    {
        if (_door == null) return false;

        if (hereMap == _door.hereMap && idx == _door.idx) return true;
        return false;
    }

    public void SetLook_On()
    {
        SetLook(EventObjState.On);
    }
    public void SetLook_Off()
    {
        doorState = ObjDisplay.None;
        SetLook(EventObjState.Off);
    }
    public void InDoorEnd()
    {
        /// 숨기기
        MonoSingleton<HeroManager>.instance.ResetTouch();
        MonoSingleton<StageManager>.instance.map[hereMap].Hide();

        //현재 진행률 갱신
        MonoSingleton<ShotAlertManager>.instance.Show_StageProgressRate();

        /// 연결된 문 작동
        if (connectDoor == null)
        {
            // Without a linked door, heroes come out at the linked pipe instead.
            MonoSingleton<HeroManager>.instance.comeOutCenter = connectPipe.thisTrans.position;
            connectPipe.OutDoor(false);
        }
        else connectDoor.OutDoor();
    }
    public void OutDoor()
    {
        MonoSingleton<CameraManager>.instance.Move(thisTrans.position, true);
        MonoSingleton<StageManager>.instance.map[hereMap].Show();
        MonoSingleton<SavePoint>.instance.Save(MonoSingleton<StageManager>.instance.map[hereMap], this, null);

        // A destroyed or closed exit door is shown open so heroes can leave, and eDestroy or Off
        // is passed to SetComeOutDoor to restore it. An open door passes no callback.
        if (eState == EventObjState.Destroy)
        {
            SetLook(EventObjState.On);
            MonoSingleton<HeroManager>.instance.SetComeOutDoor(objItem.angle, centerTrans.position, eDestroy);
        }
        else if (eState == EventObjState.Off)
        {
            SetLook(EventObjState.On);
            MonoSingleton<HeroManager>.instance.SetComeOutDoor(objItem.angle, centerTrans.position, Off);
        }
        else MonoSingleton<HeroManager>.instance.SetComeOutDoor(objItem.angle, centerTrans.position);
    }

    /// <summary>
    /// Sets visuals at once without animation: the animator is disabled, the matching door sprite
    /// shown, and the collider and layer switched so a closed door blocks and cannot be touched
    /// (Garbage layer) while an open door can (Obj_OnlyTouch). Active, Inactive and Destroy only
    /// toggle the object.
    /// </summary>
    public override void SetLook(EventObjState _e)
    {
        thisAnim.enabled = false;

        switch (_e)
        {
            case EventObjState.Off:
                thisGobj.SetActive(true);
                off_door.SetActive(true);
                off_door.transform.localPosition = new Vector3(0, -0.5f, 0);
                on_door.SetActive(false);
                on_shadow.SetActive(false);
                colliderObj.SetActive(true);
                doorState = ObjDisplay.Off;
                thisGobj.layer = Layers.Garbage;
                break;
            case EventObjState.On:
                thisGobj.SetActive(true);
                off_door.SetActive(false);
                on_door.SetActive(true);
                on_door.transform.localPosition = new Vector3(0, 0.19f, 0);
                on_shadow.SetActive(true);
                colliderObj.SetActive(false);
                doorState = ObjDisplay.On;
                thisGobj.layer = Layers.Obj_OnlyTouch;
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

    /// <summary>
    /// Point 0.7 units out the front for the angle (0 down, 1 right, 2 up, 3 left); any other angle
    /// returns the centre.
    /// </summary>
    private Vector2 GetOutPos()
    {
        Vector2 result = GetTouchGoPos();

        switch (GetAngle())
        {
            case 0:
                result += new Vector2(0, -0.7f);
                break;
            case 1:
                result += new Vector2(0.7f, 0);
                break;
            case 2:
                result += new Vector2(0, 0.7f);
                break;
            case 3:
                result += new Vector2(-0.7f, 0);
                break;
            default:
                break;
        }

        return result;
    }
    /// <summary>
    /// Point 0.5 units into the doorway, opposite GetOutPos: with centre (3,4) and angle 0 it
    /// checks (3,4.5) and pushes out to (3,3.3).
    /// </summary>
    private Vector2 GetCheckingPos()
    {
        Vector2 result = GetTouchGoPos();

        switch (GetAngle())
        {
            case 0:
                result += new Vector2(0, 0.5f);
                break;
            case 1:
                result += new Vector2(-0.5f, 0);
                break;
            case 2:
                result += new Vector2(0, -0.5f);
                break;
            case 3:
                result += new Vector2(0.5f, 0);
                break;
            default:
                break;
        }

        return result;
    }
    /// <summary>
    /// Offset of 1.5 units, where angles 0 and 2 both go up and 1 and 3 both go left.
    /// </summary>
    private Vector2 GetTopPos()
    {
        Vector2 result = GetTouchGoPos();

        switch (GetAngle())
        {
            case 0:
                result += new Vector2(0, 1.5f);
                break;
            case 1:
                result += new Vector2(-1.5f, 0);
                break;
            case 2:
                result += new Vector2(0, 1.5f);
                break;
            case 3:
                result += new Vector2(-1.5f, 0);
                break;
            default:
                break;
        }

        return result;
    }
    /// <summary>
    /// Every 0.2 s while closed, a living character within 0.35 of the checking point is shown at
    /// the out point. Both points are taken once when the coroutine starts.
    /// </summary>
    private IEnumerator Check_Jammed()
    {
        Vector2 _GetOutPos = GetOutPos();
        Vector2 _CheckingPos = GetCheckingPos();

        while (true)
        {
            yield return new WaitForSeconds(0.2f);

            if (eState != EventObjState.Off) continue;

            Collider2D col = Physics2D.OverlapCircle(_CheckingPos, 0.35f, LayerMasks.Life_All);

            if (col != null)
            {
                col.GetComponent<GO_Character>().Show(_GetOutPos);
            }
        }
    }

    public override void On()
    {
        thisGobj.layer = Layers.Obj_OnlyTouch;

        // Reverses a running animation from the mirrored point: with animationPlayTime 1.5 and 0.6
        // s since the last change, the new animation starts at normalized time 1 - 0.4 = 0.6.
        // After a full play time it starts from 0.
        float elapsedTime = Time.time - playTime;

        if (elapsedTime < animationPlayTime)
        {
            elapsedTime = 1f - (elapsedTime / animationPlayTime);
        }
        else
        {
            elapsedTime = 0;
        }

        // Collider and layer are set before the early return so a repeated call still enforces
        // them, while animation, sound and shake play only on a real change.
        colliderObj.SetActive(false);
        if (doorState == ObjDisplay.On) return;
        thisAnim.enabled = true;
        thisAnim.Play(AnimHash.Open, 0, elapsedTime);
        SoundManager.instance.PlayOneShot(Sound_Function0);
        playTime = Time.time;
        doorState = ObjDisplay.On;

        MonoSingleton<CameraManager>.instance.shake(false, 0.6f, 0.15f, 1f);
        MonoSingleton<OnParticleManager>.instance.Play(thisTrans.position, Color.yellow);
    }
    public override void Off()
    {
        thisGobj.layer = Layers.Garbage;

        float elapsedTime = Time.time - playTime;

        if (elapsedTime < animationPlayTime)
        {
            elapsedTime = 1f - (elapsedTime / animationPlayTime);
        }
        else
        {
            elapsedTime = 0;
        }

        colliderObj.SetActive(true);
        if (doorState == ObjDisplay.Off) return;
        thisAnim.enabled = true;
        thisAnim.Play(AnimHash.Close, 0, elapsedTime);
        SoundManager.instance.PlayOneShot(Sound_Function1);
        playTime = Time.time;
        doorState = ObjDisplay.Off;
        MonoSingleton<CameraManager>.instance.shake(false, 0.6f, 0.12f, 1f);
    }

    /// <summary>
    /// Restores the open or closed state given to Init rather than the last state.
    /// </summary>
    public override void Active()
    {
        if (isOn) SetState(EventObjState.On);
        else SetState(EventObjState.Off);

        MonoSingleton<OnParticleManager>.instance.Play(thisTrans.position, Color.green);
        thisGobj.SetActive(true);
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
                // Entry is allowed only through an open door and not while HeroManager.LastOutDoor
                // lies in the future; while heroes are still coming out, a touch just gathers them
                // at the door centre.
                if (eState != EventObjState.On) return;
                if (MonoSingleton<HeroManager>.instance.LastOutDoor > Time.time) return;
                if (MonoSingleton<HeroManager>.instance.isComeOutDoor)
                {
                    MonoSingleton<HeroManager>.instance.MoveAllHero(GetTouchGoPos(), GO_MoveType.Hurry);
                    return;
                }

                // The entry check starts only when HeroManager accepts the touch.
                if (MonoSingleton<HeroManager>.instance.TouchFunc(this))
                    coroutine = StartCoroutine(InDoorChecking());
                break;
            case GO_InteractionType.TouchCancel:
                MonoSingleton<HeroManager>.instance.ResetInDoor(this);
                if (coroutine != null) StopCoroutine(coroutine);
                break;
        }
    }

    /// <summary>
    /// Each frame, a hero on the door centre point is hidden; once no hero is shown the loop ends
    /// and InDoorEnd moves the party through. If the door stops being open first, all heroes are
    /// brought back out and the routine stops.
    /// </summary>
    private IEnumerator InDoorChecking()
    {
        while (true)
        {
            yield return null;

            if (eState != EventObjState.On)
            {
                MonoSingleton<HeroManager>.instance.AllOutDoor();
                StopCoroutine(coroutine);
                yield break;
            }

            Collider2D col = Physics2D.OverlapPoint(GetTouchGoPos(), LayerMasks.Discern_Me);
            if (col != null)
            {
                col.GetComponent<GO_Character>().Hide();
            }

            bool isShow = false;
            int hCount = MonoSingleton<HeroManager>.instance.AllCount();
            for (int a = 0; a < hCount; a++)
            {
                if (MonoSingleton<HeroManager>.instance.GetHero(a).isShow)
                {
                    isShow = true;
                    break;
                }
            }
            if (!isShow) break;
        }

        // 시작
        InDoorEnd();
    }
}
