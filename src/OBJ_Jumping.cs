/*
 * Jump pad that launches any living character standing on it toward a fixed offset set by the
 * pad's angle and size. Update checks every frame for a collider within 0.4 units and passes its
 * GO_Character to JumpManager. The pad then switches to On, which shows the pressed sprite and
 * returns to Off after 0.5 s.
 */
using UnityEngine;

public class OBJ_Jumping : GO_EventObj
{
    const float watchSize = 0.4f;
    const float onTime   = 0.5f;
    const float Speed    = 0.25f;
    const float DelayTime = 0.2f;

    [SerializeField] ObjItem thisObjItem;

    [SerializeField] SpriteRenderer innerSR;
    [SerializeField] Sprite offImage;
    [SerializeField] Sprite onImage;

    float TargetArrivalTime;
    float TargetSize;
    Vector3 TargetPos;
    Collider2D CharCol = new Collider2D();

    float returnOffTime;
    float nDelayTime;

    public void Init(int _idx, bool _isActive, float _targetSize)
    {
        oClass = ObjClass.Jumping;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);

        // Flight time scales with distance: a size of 4 gives 4 × 0.25 = 1 s.
        TargetArrivalTime = _targetSize * Speed;
        TargetSize        = _targetSize;
        // Angle 0 points up, 1 left, 2 down and 3 right; any other angle leaves TargetPos at zero.
        switch (thisObjItem.angle)
        {
            case 0: TargetPos = new Vector3(0f, _targetSize, 0f); break;
            case 1: TargetPos = new Vector3(- _targetSize, 0f, 0f); break;
            case 2: TargetPos = new Vector3(0f, - _targetSize, 0f); break;
            case 3: TargetPos = new Vector3(_targetSize, 0f, 0f); break;
        }

        if (_isActive == false)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
        else
        {
            SetState(eState);
        }
    }

    void OnEnable()
    {
        SetLook(eState);
    }


    public override void SetLook(EventObjState _e)
    {
        switch (_e)
        {
            case EventObjState.On:
                innerSR.sprite = onImage;
                thisGobj.SetActive(true);
                break;

            case EventObjState.Off:
                innerSR.sprite = offImage;
                thisGobj.SetActive(true);
                break;

            case EventObjState.Active:
                innerSR.sprite = offImage;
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

    void Update()
    {
        if(eState == EventObjState.On && returnOffTime < Time.time)
        {
            SetState(EventObjState.Off);
        }

        WatchingChar();
    }

    void WatchingChar()
    {
        // Only one collider is taken per frame, even when several characters overlap the pad.
        CharCol = Physics2D.OverlapCircle(thisTrans.position, watchSize, LayerMasks.Life_All);

        if (CharCol != null)
        {
            // A collider without a GO_Character, or any exception while launching, is swallowed
            // here, so Update keeps running.
            try
            {
                Jumping(CharCol.GetComponent<GO_Character>());
            }
            catch { }
        }
    }


    void Jumping(GO_Character _char)
    {
        // While a character stays on the pad, it is launched again at most once every 0.2 s.
        if (nDelayTime > Time.time)
        {
            return;
        }
        nDelayTime = DelayTime + Time.time;

        SoundManager.instance.PlayOneShot(Sound_Function0);
        SetState(EventObjState.On);
        MonoSingleton<JumpManager>.instance.StartJumping(TargetPos, TargetArrivalTime, _char, thisTrans.position);
    }

    public override void On()
    {
        // Update turns the pad back to Off once this time passes.
        returnOffTime = onTime + Time.time;
        SetLook(EventObjState.On);
    }

    public override void Off()
    {
        SetLook(EventObjState.Off);
    }

    public override void Active()
    {
        SetLook(EventObjState.Active);
    }

    public override void Inactive()
    {
        SetLook(EventObjState.Inactive);
    }

    public override void eDestroy()
    {
        SetLook(EventObjState.Destroy);
    }
}
