/*
 * A switch that heroes must walk to before flipping it. On TouchUse, if a hero is already within
 * 0.8, the switch toggles at once. Otherwise it works out a spot beside the switch facing the
 * heroes, asks HeroManager to send them, and polls every frame until one arrives, then toggles and
 * resets the touch. Active drops the switch in from the sky and ends in Off through EndDrop.
 * Repeat touches are ignored for 0.35 seconds after a toggle attempt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OBJ_Switch_Toggle : GO_EventObj
{
    [SerializeField]
    private Sprite onImage;
    [SerializeField]
    private Sprite offImage;
    [SerializeField]
    private SpriteRenderer thisSprite;

    private Coroutine coroutine;
    private Vector3 callPosition;

    /// <summary>
    /// Debounce window in seconds after a hero was found in range.
    /// </summary>
    private const float _lastTouchDelay = 0.35f;
    private float lastTouch;

    private SkyDropObject skyDropObj;

    #region inherited
    public override Vector3 GetOrgPos()
    {
        if (skyDropObj != null)
            return skyDropObj._OrgPos;
        else
            return thisTrans.position;
    }
    #endregion

    public void Init(int _idx, bool _isActive,int _isOn)
    {
        oClass = ObjClass.Switch_Toggle;
        Init_GO(0, GO_Discern.Obj_OnlyTouch, GO_CharType.None, 0, HeroGrade.Normal);

        idx = _idx;

        if(_isOn==1)
        {
            eState = EventObjState.On;
        }
        else
        {
            eState = EventObjState.Off;
        }

        if(!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
    }

    void OnEnable()
    {
        SetLook(eState);
    }

    #region 상태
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
        SetLook(EventObjState.On);
        SoundManager.instance.PlayOneShot(Sound_Function0);
    }

    public override void Off()
    {
        SetLook(EventObjState.Off);
        SoundManager.instance.PlayOneShot(Sound_Function1);
    }

    public override void Active()
    {
        eState=EventObjState.Off;
        SetLook(EventObjState.Off);

        if (skyDropObj == null)
        {
            skyDropObj = thisGobj.AddComponent<SkyDropObject>();
            skyDropObj.Init(this);
        }

        // Drops the switch over 0.65 seconds. EndDrop runs on landing and forces the Off state
        // with its sound.
        skyDropObj.Play(0.65f, new EventDelegate(EndDrop));
    }

    public void EndDrop()
    {
        eState = EventObjState.Off;
        Off();
    }

    public override void Inactive()
    {
        if (skyDropObj != null)
            skyDropObj.SetOrgPos();

        thisGobj.SetActive(false);
    }

    public override void eDestroy()
    {
        SetLook(EventObjState.Destroy);
    }
    #endregion

    #region 인터랙션
    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        switch(_inter)
        {
            case GO_InteractionType.TouchUse:

                // For example, after a hero was in range at t = 10.0, touches before t = 10.35 are
                // ignored.
                if (lastTouch + _lastTouchDelay > Time.time)
                    return;

                if (Checking())
                    MonoSingleton<ActionTouch>.instance.Show(thisTrans.position, TouchType.Use);
                else
                {
                    // Stored so GetTouchGoPos returns the spot beside the switch. Polling starts
                    // only when TouchFunc accepts the request.
                    callPosition = GetCallPos();

                    if (MonoSingleton<HeroManager>.instance.TouchFunc(this))
                        coroutine = StartCoroutine(IEChecking());

                }
                break;

            case GO_InteractionType.TouchCancel:

                StopCoroutine(coroutine);
                break;

            case GO_InteractionType.TouchRightUseCheck:

                // This check only toggles if a hero is already in range; it never sends heroes.
                if (Checking())
                    MonoSingleton<ActionTouch>.instance.Show(thisTrans.position, TouchType.Use);
                break;

            case GO_InteractionType.SetBodyEnabled:

                enabled = true;

                break;

            case GO_InteractionType.SetBodyDisabled:

                enabled = false;

                break;
        }
    }

    public Vector3 GetCallPos()
    {
        // Chooses the side along the dominant axis of the offset from the switch to the mean hero
        // position, 0.8 units out. For example, an offset of (3, -1) puts the spot on the right. A
        // tie between |x| and |y| uses the vertical branch.
        Vector2 v = MonoSingleton<HeroManager>.instance.GetMeanHeroPosition();

        v -= (Vector2)thisTrans.position;

        Vector3 p = new Vector3(thisTrans.position.x + 0.8f, thisTrans.position.y,0f);

        if(Mathf.Abs(v.x) > Mathf.Abs(v.y))
        {
            if (v.x > 0)
                p = new Vector3(thisTrans.position.x + 0.8f, thisTrans.position.y,0f);
            else
                p = new Vector3(thisTrans.position.x - 0.8f, thisTrans.position.y,0f);
        }
        else
        {
            if (v.y > 0)
                p = new Vector3(thisTrans.position.x, thisTrans.position.y + 0.8f,0f);
            else
                p = new Vector3(thisTrans.position.x, thisTrans.position.y - 0.8f,0f);
        }

        return p;
    }

    public override Vector3 GetTouchGoPos()
    {
        return callPosition;
    }

    bool Checking()
    {
        // The 0.8 radius equals the offset GetCallPos uses for the walk-to spot.
        Collider2D col = Physics2D.OverlapCircle(thisTrans.position, 0.8f, LayerMasks.Discern_Me);

        if (col != null)
        {
            // lastTouch is stamped whenever a hero is in range, even if the toggle then fails.
            lastTouch = Time.time;
            return Toggle();
        }

        return false;
    }

    public bool Toggle()
    {
        // Only On and Off flip. Other states return false, so a waiting IEChecking keeps polling.
        switch(eState)
        {
            case EventObjState.On:

                SetState(EventObjState.Off);
                return true;

            case EventObjState.Off:

                SetState(EventObjState.On);
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Checks once per frame until a toggle succeeds, then releases the heroes' touch order.
    /// </summary>
    IEnumerator IEChecking()
    {
        while(true)
        {
            yield return null;

            if (Checking())
                break;
        }

        MonoSingleton<HeroManager>.instance.ResetTouch();
    }
    #endregion
}
