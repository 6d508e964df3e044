/*
 * The stage exit gate: while Off its door blocks the way, On opens it, and a later touch can end
 * the stage. Init marks the owning map as the last room and records the gate position there. On
 * TouchUse, if HeroManager.TouchFunc accepts the touch, InDoorChecking starts; TouchCancel stops
 * it. The coroutine hides each character found at the gate center and keeps polling until no hero
 * is shown, then calls Victory. SetLook sets the static look for each state, while On plays the
 * opening animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OBJ_EndPoint : GO_EventObj
{
    [SerializeField]
    private Animator thisAnim;
    [SerializeField]
    private GameObject CenterLight, Light;
    [SerializeField]
    private GameObject Door;
    [SerializeField]
    private Transform centerTrans;
    Coroutine coroutine;
    #region 기본
    public void Init(int _mapIdx, int _idx)
    {
        oClass = ObjClass.Gate_Clear;
        Init_GO(0, GO_Discern.Obj_OnlyTouch, GO_CharType.None, 0, HeroGrade.Normal);
        // _mapIdx must be a valid index into the stage's map list.
        MonoSingleton<StageManager>.instance.map[_mapIdx].isLastRoom = true;
        MonoSingleton<StageManager>.instance.map[_mapIdx].LastEventPos = thisTrans.position;

        idx = _idx;
        eState = EventObjState.Off;
    }
    private void Awake()
    {
        //위쪽에 물건이 있을 경우
        if (PolyNav2D.current.PointIsValid(GetTopPos())){
            //콜라이더 바운드 조정
            BoxCollider2D col = GetComponent<BoxCollider2D>();
            // When the point 1.5 units beyond the gate is walkable on the nav mesh, the box is
            // centered and made 2 units tall, keeping its width.
            col.offset = Vector2.zero;
            col.size = new Vector2(col.size.x, 2f);
        }
        SetLook(eState);
    }
    private void OnEnable()
    {
        SetLook(eState);
    }
    private Vector2 GetOutPos()
    {
        Vector2 touchPos = GetTouchGoPos();
        switch (GetAngle())
        {
            case 0:
                return (touchPos + new Vector2(0f, -0.7f));
            case 1:
                return (touchPos + new Vector2(0.7f, 0f));
            case 2:
                return (touchPos + new Vector2(0f, 0.7f));
            case 3:
                return (touchPos + new Vector2(-0.7f, 0f));
            default:
                return touchPos;
        }
    }
    /// <summary>
    /// Angles 0 and 2 both look 1.5 units up, and angles 1 and 3 both look 1.5 units left of the
    /// gate center; any other value uses the center itself.
    /// </summary>
    private Vector2 GetTopPos()
    {
        Vector2 touchPos = GetTouchGoPos();
        switch (GetAngle())
        {
            case 0:
                return (touchPos + new Vector2(0f, 1.5f));
            case 1:
                return (touchPos + new Vector2(-1.5f, 0f));
            case 2:
                return (touchPos + new Vector2(0f, 1.5f));
            case 3:
                return (touchPos + new Vector2(-1.5f, 0f));
            default:
                return touchPos;
        }
    }
    public override Vector3 GetTouchGoPos()
    {
        // Touch handling and the door polling use the center child rather than the object's pivot.
        return centerTrans.position;
    }
    #endregion

    #region 이벤트 및 SKey
    public override void SetLook(EventObjState _e)
    {
        // The animator is switched off so it cannot override the static look set below; only On
        // turns it back on.
        thisAnim.enabled = false;
        switch (_e)
        {
            case EventObjState.Off:
                // Closed: the gate sits on the normal object layer, and the door is reset to its
                // closed local position.
                thisGobj.layer = Layers.Obj;
                Door.SetActive(true);
                Door.transform.localPosition = new Vector3(0,-0.5f,0);

                CenterLight.SetActive(false);
                Light.SetActive(false);
                thisGobj.SetActive(true);
                break;
            case EventObjState.On:
                // Open: the layer switch makes the gate respond only to touch.
                thisGobj.layer = Layers.Obj_OnlyTouch;
                Door.SetActive(false);

                CenterLight.SetActive(true);
                Light.SetActive(true);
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
        // The layer changes at once, while the door opens through the animation.
        thisGobj.layer = Layers.Obj_OnlyTouch;
        thisAnim.enabled = true;
        thisAnim.Play(AnimHash.Open, 0, 0);
        SoundManager.instance.PlayOneShot(Sound_Function0);
        MonoSingleton<CameraManager>.instance.shake(false, 0.6f, 0.07f, 1);

        MonoSingleton<OnParticleManager>.instance.Play(thisTrans.position, Color.yellow);
    }
    public override void Off()
    {
        thisGobj.layer = Layers.Obj;
        SetLook(EventObjState.Off);
    }
    public override void Active()
    {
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
    #endregion

    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        switch (_inter)
        {
            case GO_InteractionType.TouchUse:
                // Touches on a closed gate are ignored.
                if (eState != EventObjState.On)
                    return;

                //이동한 유닛이 있다면 검사하고
                if (MonoSingleton<HeroManager>.instance.TouchFunc(this))
                {
                    coroutine = StartCoroutine(InDoorChecking());
                }
                break;
            case GO_InteractionType.TouchCancel:
                //코루틴 멈추기
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                    coroutine = null;
                }
                break;
        }
    }
    IEnumerator InDoorChecking()
    {
        //취소버튼 누르지 않는 한 계속 검사
        Collider2D col;
        //문에 들어가있는 애들 나타나게 설정하고 다 들어가면 끝
        while (true)
        {
            yield return null;

            // OverlapPoint returns a single collider, so at most one character at the center is
            // hidden per frame and a group goes in one by one.
            col = Physics2D.OverlapPoint(GetTouchGoPos(), LayerMasks.Discern_Me);
            if (col != null)
                col.GetComponent<GO_Character>().Hide();

            bool isShow = false;
            //해당 리더 영웅이 다 들어가지 않았니?
            int hCount = MonoSingleton<HeroManager>.instance.AllCount();
            // Any hero still shown keeps the loop going; with zero heroes it ends on the first
            // pass.
            for (int i = 0; i < hCount; i++)
            {
                if (MonoSingleton<HeroManager>.instance.GetHero(i).isShow)
                {
                    isShow = true;
                    break;
                }
            }
            if (!isShow)
                break;
        }
        MonoSingleton<GameManager>.instance.Victory();
    }
}
