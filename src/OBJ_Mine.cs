/*
 * Timed mine that is triggered when something with weight comes within watchingSize. It then
 * flashes for boomDelay seconds, plays an explosion effect and damages every living collider
 * within 1 unit. isEnd marks a triggered mine: from then on SetLook hides it, Active and Inactive
 * do nothing, and only RelayGame can clear it. The mine can start armed or already counting down,
 * and can drop in from the sky, after which EndDrop restores that On or Off choice.
 */
using UnityEngine;
using System.Collections;

public class OBJ_Mine : GO_EventObj
{
    const float DealSize = 1f;
    bool isOn;
    bool isEnd;

    [SerializeField]
    SpriteRenderer thisSprite;

    float boomDelay;

    const int watchCount = 15;

    [SerializeField]
    float watchingSize = 0.7f;

    /// <summary>
    /// Reusable buffer for the blast query. At most 15 colliders are damaged per blast, and any
    /// beyond that are ignored.
    /// </summary>
    Collider2D[] EnemyCol = new Collider2D[watchCount];

    SkyDropObject skyDropObj;

    public override Vector3 GetOrgPos()
    {
        if (skyDropObj != null)
        {
            return skyDropObj._OrgPos;
        }
        return thisTrans.position;
    }

    public void Init(int _idx, bool _isActive, int _isOn, float _time)
    {
        oClass = ObjClass.Mine;

        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);

        go_State.SetTrapState();

        boomDelay = _time;

        // An _isOn of 1 starts the mine in On instead of waiting in Off for contact.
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

    void Update()
    {
        // Only an untriggered mine in Off watches for contact; any Weight_All collider within
        // watchingSize sets it On.
        if (eState != EventObjState.Off || isEnd)
        {
            return;
        }

        if (Physics2D.OverlapCircle(thisTrans.position, watchingSize, LayerMasks.Weight_All) != null)
        {
            SetState(EventObjState.On);
        }
    }

    IEnumerator IEBooooom()
    {
        bool isRed  = false;
        float nTime = 0f;
        // Example with a boomDelay of 1: the colour goes red, white, red, white, red with waits of
        // 0.3, 0.3, 0.15, 0.15 and 0.15 s, because steps shrink to 0.15 s once 0.5 s or less
        // remain. The remaining delay reaches −0.05 and the loop ends after about 1.05 s. A delay
        // of zero or less skips the flashing.
        float _boomDelay = boomDelay;

        while (_boomDelay > 0f)
        {
            if (isRed)
            {
                thisSprite.color = Color.white;
            }
            else
            {
                thisSprite.color = Color.red;
            }

            isRed = !isRed;
            nTime = _boomDelay <= 0.5 ? 0.15f : 0.3f;
            _boomDelay -= nTime;
            yield return new WaitForSeconds(nTime);
        }
        
        MonoSingleton<EffectManager>.instance.Play(thisTrans.position, 20, 2f, true);
        
        // The short wait lets the effect start before the mine moves to Destroy.
        yield return new WaitForSeconds(0.1f);
        eState = EventObjState.Destroy;
        SetState(eState);
    }

    void OnEnable()
    {
        go_State.SetTrapUDG();
        SetLook(eState);
    }


    /// <summary>
    /// Only Off has its own look; other states keep the current colour and active flag, and a
    /// triggered mine is always hidden.
    /// </summary>
    public override void SetLook(EventObjState _e)
    {
        if (isEnd)
        {
            thisGobj.SetActive(false);
            return;
        }

        switch (_e)
        {
            case EventObjState.Off:
                thisSprite.color = Color.white;
                thisGobj.SetActive(true);
                break;
        }
    }


    public override void RelayGame(EventObjState prevEventState)
    {
        // A mine that was On or Destroyed stays spent; any other previous state makes it ready to
        // trigger again.
        switch (prevEventState)
        {
            case EventObjState.On:
            case EventObjState.Destroy:
                break;

            default:
                isEnd           = false;
                break;
        }
    }

    public override void On()
    {
        // A further On on a spent mine hides it and marks it Destroyed instead of exploding again.
        if (isEnd)
        {
            eState = EventObjState.Destroy;
            thisGobj.SetActive(false);
            return;
        }

        SoundManager.instance.PlayOneShot(Sound_Function0);

        isEnd = true;
        StartCoroutine(IEBooooom());
    }


    public override void Off()
    {
        thisGobj.SetActive(true);
    }

    public override void Active()
    {
        if (isEnd)
        {
            return;
        }

        if (skyDropObj == null)
        {
            skyDropObj = thisGobj.AddComponent<SkyDropObject>();
            skyDropObj.Init(this);
        }

        skyDropObj.Play(0.65f, new EventDelegate(EndDrop));
    }

    public override void Inactive()
    {
        if (isEnd)
        {
            return;
        }

        thisGobj.SetActive(false);

        if (skyDropObj != null)
        {
            skyDropObj.SetOrgPos();
        }
    }

    public override void eDestroy()
    {
        CheckingDeal();

        SoundManager.instance.PlayOneShot(Sound_Destory);


        thisGobj.SetActive(false);
    }

    public void EndDrop()
    {
        if (isOn)
        {
            eState = EventObjState.On;
        }
        else
        {
            eState = EventObjState.Off;
        }

        SetState(eState);
    }

    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        switch (_inter)
        {
            case GO_InteractionType.SetBodyEnabled:
                this.enabled         = true;
                break;

            case GO_InteractionType.SetBodyDisabled:
                this.enabled         = false;
                break;
        }
    }


    /// <summary>
    /// Damage uses this mine's own attack value and hits everything on Life_All within DealSize.
    /// </summary>
    void CheckingDeal()
    {
        int count = Physics2D.OverlapCircleNonAlloc(thisTrans.position, DealSize, EnemyCol, LayerMasks.Life_All);

        for (int i = 0; i < count; ++i)
        {
            EnemyCol[i].GetComponent<GO>().go_State.ReceiveDamage(this, go_State.Att, 1, 0f);
        }
    }
}
