/*
 * Box opened by touch rather than by damage. When the hero is within 0.75 units and uses it, the
 * box switches between On (open, reward given) and Off (closed). Interaction handles touch input
 * with a one-second debounce; if the hero is too far, HeroManager.TouchFunc is asked to take the
 * touch, and a coroutine polls each frame until the hero is close enough. On gives the reward once
 * through OBJ_ItemBox.GetGameItem, guarded by isCheckingOn, which Active and RelayGame clear. Like
 * OBJ_ItemBox, it can drop in from the sky and adds its code's coin weight to GameSetting.SumGold.
 */
using UnityEngine;
using System.Collections;

public class OBJ_ItemBoxHigh : GO_EventObj
{
    const float openDelay = 1.0f;
    float nowDelay;

    int ItemType; // [ 타입 or ItemType ]
    
    [SerializeField]
    Sprite onImage;

    [SerializeField]
    Sprite offImage;

    [SerializeField]
    SpriteRenderer thisSprite;

    [SerializeField]
    GameObject InnerOnObj;

    [SerializeField]
    CircleCollider2D circleCol;

    [SerializeField]
    PolyNavAgent _polyAgent;

    Coroutine coroutine;

    SkyDropObject skyDropObj;

    public override Vector3 GetOrgPos()
    {
        if (skyDropObj != null)
        {
            return skyDropObj._OrgPos;
        }

        return thisTrans.position;
    }

    public void Init(int _idx, bool _isActive, int _type)
    {
        oClass = ObjClass.ItemBoxHigh;
        Init_GO(0, GO_Discern.Obj_OnlyTouch, GO_CharType.None, 0, HeroGrade.Normal);

        _polyAgent.Init(thisTrans, null, null);
        idx = _idx;

        // Unlike OBJ_ItemBox, an active box here always starts closed.
        eState = EventObjState.Off;

        if (_isActive == false)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }

        ItemType = _type;

        // Uses the same expected-coin weights as OBJ_ItemBox.Init.
        if (ItemType == 0)
        {
            GameSetting.SumGold += 0.68f;
        }
        else if (ItemType == 2)
        {
            GameSetting.SumGold += 1f;
        }
        else if (ItemType == 8)
        {
            GameSetting.SumGold += 5f;
        }
        else if (ItemType == 9)
        {
            GameSetting.SumGold += 10f;
        }
    }

    void OnEnable()
    {
        SetLook(eState);
    }


    /// <summary>
    /// isCheckingOn always ends false here, so the reward can be given again after this call; only
    /// the layer depends on the previous state.
    /// </summary>
    public override void RelayGame(EventObjState prevEventState)
    {
        switch (prevEventState)
        {
            case EventObjState.On:
                isCheckingOn = true;
                thisGobj.layer = Layers.Garbage;
                break;

            default:
                isCheckingOn = false;
                thisGobj.layer = Layers.Obj_OnlyTouch;
                break;
        }

        isCheckingOn = false;
    }

    public override void SetLook(EventObjState _e) 
    {
        switch (_e)
        {
            case EventObjState.Off:
                thisGobj.layer    = Layers.Obj_OnlyTouch;
                thisSprite.sprite = offImage;
                InnerOnObj.SetActive(false);
                thisGobj.SetActive(true);
                break;

            // An open box moves to the Garbage layer and shows its inner object; Off puts it back
            // on Obj_OnlyTouch.
            case EventObjState.On:
                thisGobj.layer    = Layers.Garbage;
                thisSprite.sprite = onImage;
                InnerOnObj.SetActive(true);
                thisGobj.SetActive(true);
                break;

            case EventObjState.Active:
                thisGobj.layer = Layers.Obj_OnlyTouch;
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
    /// Set by the first On and cleared by Active and RelayGame. Off does not clear it, so closing
    /// and reopening the box gives nothing more.
    /// </summary>
    bool isCheckingOn = false;

    public override void On()
    {
        SetLook(EventObjState.On);

        // The sound and open look play on every On, even when the reward is skipped.
        SoundManager.instance.PlayOneShot(Sound_Function0);
        if(isCheckingOn == true)
        {
            return;
        }
        isCheckingOn = true;

        OBJ_ItemBox.GetGameItem(ItemType, thisTrans.position);
    }

    public override void Off()
    {
        SetLook(EventObjState.Off);
        SoundManager.instance.PlayOneShot(Sound_Function1);
    }

    public override void Active()
    {
        SetLook(EventObjState.Off);

        if (skyDropObj == null)
        {
            skyDropObj = thisGobj.AddComponent<SkyDropObject>();
            skyDropObj.Init(this);
        }

        // Clearing the flag lets a box that drops in again give its reward once more.
        isCheckingOn = false;
        skyDropObj.Play(0.65f, new EventDelegate(EndDrop));
    }

    public void EndDrop()
    {
        eState = EventObjState.Off;
        SetLook(EventObjState.Off);
    }

    public override void Inactive()
    {
        thisGobj.SetActive(false);

        if (skyDropObj != null)
        {
            skyDropObj.SetOrgPos();
        }
    }


    public override void eDestroy()
    {
        SetLook(EventObjState.Destroy);
    }

    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        switch (_inter)
        {
            case GO_InteractionType.TouchUse:
                // Touches within one second of the last accepted one are ignored. For example, if
                // a touch is accepted at 10.0 s, the next one counts only after 11.0 s.
                if (nowDelay > Time.time)
                {
                    return;
                }
                nowDelay = Time.time + openDelay;

                // Checking toggles the box itself when the hero is in range. Otherwise, if
                // HeroManager.TouchFunc accepts this box, IEChecking keeps retrying every frame
                // until it succeeds.
                if (Checking() == false)
                {
                    if (MonoSingleton<HeroManager>.instance.TouchFunc(this) == true)
                    {
                        coroutine = StartCoroutine(IEChecking());
                    }
                }
                else
                {
                    MonoSingleton<ActionTouch>.instance.Show(thisTrans.position, TouchType.Use);
                }

                break;

            case GO_InteractionType.TouchCancel:
                StopCoroutine(coroutine);
                break;


            // Uses the same debounce, but only toggles when the hero is already in range and never
            // starts the polling coroutine.
            case GO_InteractionType.TouchRightUseCheck:
                if (nowDelay > Time.time)
                {
                    return;
                }
                nowDelay = Time.time + openDelay;

                if (Checking() == true)
                {
                    MonoSingleton<ActionTouch>.instance.Show(thisTrans.position, TouchType.Use);
                }
                return;


            case GO_InteractionType.SetBodyEnabled:
                circleCol.enabled    = true;
                _polyAgent.enabled   = true;
                this.enabled         = true;
                break;

            case GO_InteractionType.SetBodyDisabled:
                circleCol.enabled    = false;
                _polyAgent.enabled   = false;
                this.enabled         = false;
                break;
        }
    }

    /// <summary>
    /// Looks for a Discern_Me collider within 0.75 units. If one is found, On goes to Off, and Off
    /// or Active go to On; any other state, or no hit, returns false and changes nothing.
    /// </summary>
    bool Checking()
    {
        Collider2D isTouch = Physics2D.OverlapCircle(thisTrans.position, 0.75f, LayerMasks.Discern_Me);

        if (isTouch != null)
        {
            switch (eState)
            {
                case EventObjState.On:
                    SetState(EventObjState.Off);
                    return true;

                case EventObjState.Off:
                case EventObjState.Active:
                    SetState(EventObjState.On);
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Loops once per frame with no time limit. It ends when Checking succeeds or TouchCancel stops
    /// it, and only the success path calls ResetTouch.
    /// </summary>
    IEnumerator IEChecking()
    {
        while (true)
        {
            yield return null;

            if (Checking())
            {
                break;
            }
        }

        MonoSingleton<HeroManager>.instance.ResetTouch();
    }

    
}
