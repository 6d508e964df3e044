/*
 * A pressure rune that turns On while any collider on the Watch_AllyToAlly layers is within 0.35
 * units of its center and turns back Off when none is, swapping its sprite and particle to match.
 * Update polls every frame and drives the change through SetState. Destroy stops the polling, and
 * Active resets the rune to unpressed.
 */
using UnityEngine;

public class OBJ_FloorRune : GO_EventObj
{
    public const float watchingSize = 0.35f;
    [SerializeField]
    private Sprite onImage, offImage;
    [SerializeField]
    private SpriteRenderer thisSprite;
    [SerializeField]
    private GameObject particle;
    #region 기본
    public void Init(int _idx, bool _isActive, int _isOn)
    {
        oClass = ObjClass.FloorRune;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);
        idx = _idx;
        if (_isOn == 1)
            eState = EventObjState.On;
        else
            eState = EventObjState.Off;

        if (!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
    }
    private void OnEnable()
    {
        SetLook(eState);
    }
    #endregion

    #region 프로세스
    private void Update()
    {
        if (eState == EventObjState.Destroy)
            return;

        Collider2D col = Physics2D.OverlapCircle(thisTrans.position, watchingSize, LayerMasks.Watch_AllyToAlly);
        // Changes happen only from Off or On, so standing on a rune in any other state does not
        // toggle it.
        if (col != null && eState == EventObjState.Off)
        {
            SetState(EventObjState.On);
        }
        else if (col == null && eState == EventObjState.On)
        {
            SetState(EventObjState.Off);
        }
    }
    #endregion

    #region 이벤트 및 SKey
    public override void SetLook(EventObjState _e)
    {
        // There is no case for Active or Inactive, so those states leave the sprite and activation
        // as they were.
        switch (_e)
        {
            case EventObjState.Off:
                particle.SetActive(false);
                thisSprite.sprite = offImage;
                thisGobj.SetActive(true);
                break;
            case EventObjState.On:
                particle.SetActive(true);
                thisSprite.sprite = onImage;
                thisGobj.SetActive(true);
                break;
            case EventObjState.Destroy:
                thisGobj.SetActive(false);
                break;
        }
    }

    public override void On()
    {
        SetLook(EventObjState.On);
        // The sound plays on press only, not on release.
        SoundManager.instance.PlayOneShot(Sound_Function0);
    }
    public override void Off()
    {
        SetLook(EventObjState.Off);
    }
    public override void Active()
    {
        //아직 안눌렸을 떄 
        eState = EventObjState.Off;
        SetLook(EventObjState.Off);
        thisGobj.SetActive(true);
    }
    public override void Inactive()
    {
        thisGobj.SetActive(false);
    }
    public override void eDestroy()
    {
        SetLook(EventObjState.Destroy);
    }
    #endregion
}
