/*
 * A pressure plate that is on while something heavy stands on it. Every frame, Update looks for a
 * Weight_All collider within watchingSize and flips between Off and On through SetState, which
 * ends in On or Off to swap the sprite and play a sound. The sound is muted for plates placed off
 * the navigation mesh.
 */
using UnityEngine;
using UnityEngine.UI;

public class OBJ_Switch_Push : GO_EventObj
{
    [SerializeField]
    private Sprite onImage;
    [SerializeField]
    private Sprite offImage;
    [SerializeField]
    private SpriteRenderer thisSprite;

    [SerializeField]
    private float watchingSize = 0.25f;

    private bool isSetSound;

    private bool isSound = true;

    public void Init(int _idx, bool _isActive,int _isOn)
    {
        oClass = ObjClass.Switch_Push;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);
        idx = _idx;

        if (_isOn==1)
        {
            eState = EventObjState.On;
        }
        else
        {
            eState = EventObjState.Off;
        }

        if (!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }

    }

    void OnEnable()
    {
        if (!isSetSound)
        {
            isSetSound = true;
            // Checked only on the first enable. A plate whose position is not a valid PolyNav2D
            // point stays silent for its whole life.
            if (!PolyNav2D.current.PointIsValid(thisTrans.position))
            {
                isSound = false;
            }
        }
        SetLook(eState);
    }

    void Update()
    {
        // A destroyed plate stops sensing.
        if (eState == EventObjState.Destroy)
            return;

        Collider2D col = Physics2D.OverlapCircle(thisTrans.position, watchingSize, LayerMasks.Weight_All);

        // Only moves between Off and On, so a plate in any other state ignores weight. For
        // example, an Active plate never switches until its state is Off or On.
        if (col != null&&eState==EventObjState.Off)
            SetState(EventObjState.On);
        else if(col==null && eState == EventObjState.On)
            SetState(EventObjState.Off);
    }

    public override void SetLook(EventObjState _e)
    {
        switch(_e)
        {
            case EventObjState.Off:
                thisSprite.sprite = offImage;
                thisGobj.SetActive(true);
                break;
            case EventObjState.On:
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

        if (isSound)
        {
            SoundManager.instance.PlayOneShot(Sound_Function0);
        }
    }

    public override void Off()
    {
        SetLook(EventObjState.Off);

        if (isSound)
        {
            SoundManager.instance.PlayOneShot(Sound_Function1);
        }
    }

    public override void Active()
    {
        // Always restarts as Off. If weight is still present, the next Update switches it On.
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
}
