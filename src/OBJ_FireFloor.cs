/*
 * Runs a grid of fire tiles that, while switched on, burns every living collider inside its box in
 * repeated bursts. Init builds the tile grid from one template child, sizes a non-allocating
 * overlap buffer and maps the on/off flag into eState. SetLook then starts or stops the IEDeal
 * coroutine, which alternates an up phase of upTime seconds with a down phase of downTime seconds.
 * Each burst in the up phase calls CheckingDeal for damage and AllAnim for the tile flames, so the
 * two always fire together. On, Off and Active all go through SetLook.
 */
using UnityEngine;
using System.Collections;


public class OBJ_FireFloor : GO_EventObj
{
    /// <summary>
    /// One burst fires every animTime * 10 = 0.6 s during the up phase, a little longer than a
    /// tile's 6 * 0.08 = 0.48 s flame animation.
    /// </summary>
    const float animTime = 0.06f;
    /// <summary>
    /// Overlap slots reserved per tile; the total is capped at 18, and OverlapBoxNonAlloc fills no
    /// more slots than the buffer holds.
    /// </summary>
    private const int watchNtoCount = 3;

    bool isOn;
    float startDelay;
    float downTime = 1;
    float upTime = 1;

    Vector2 watchSize;
    int watchCount;
    Collider2D[] EnemyCol;

    [SerializeField]
    GameObject       thisChild;
    OBJ_FireFloor_Mount[] Items;
    int itemCount;

    Coroutine dealCoroutine;

    public void Init(int _idx , bool _isActive, int _isOn, int _x, int _y, float sDelay, float _dTime, float _uTime)
    {
        oClass = ObjClass.FireFloor;
        Init_GO(0,GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);
        go_State.SetTrapState();

        idx = _idx;

        //set State
        if(_isOn == 1)
        {
            isOn    = true;
            eState  = EventObjState.On;
        }
        else
        {
            isOn    = false;
            eState  = EventObjState.Off;
        }

        if (!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }

        itemCount = _x * _y;
        Items = new OBJ_FireFloor_Mount[itemCount];

        // Example: a 2 x 3 floor gets 6 tiles; the first is the serialized child itself and the
        // other five are clones parented to this object.
        int nowCount = 0;
        for (int y = 0; y < _x; y++)
        {
            for (int x = 0; x < _y; x++)
            {
                if(nowCount == 0)
                {
                    Items[nowCount] = thisChild.GetComponent<OBJ_FireFloor_Mount>();
                    Items[nowCount].SetPos(_x, _y, y, x);
                }
                else
                {
                    Items[nowCount] = Instantiate(thisChild).GetComponent<OBJ_FireFloor_Mount>();
                    Items[nowCount].Init(transform);
                    Items[nowCount].SetPos(_x, _y, y, x);
                }
                nowCount++;
            }
        }


        startDelay      = sDelay;
        downTime        = _dTime;
        upTime          = _uTime;

        // The box covers the grid minus 0.2 units per axis, so a unit just past the edge is not
        // hit.
        watchSize       = new Vector2(_x - 0.2f, _y - 0.2f);

        // Example: a 1 x 1 floor gives 3 slots, 2 x 3 gives 18, and 3 x 3 would give 27 but is
        // capped to 18.
        watchCount      = (_x * _y) * watchNtoCount;
        if (watchCount > 18) watchCount = 18;

        EnemyCol= new Collider2D[watchCount];
    }

    void OnEnable()
    {
        // Disabling a GameObject stops its coroutines, so re-enabling reapplies the current state
        // to restart the burn cycle.
        go_State.SetTrapUDG();
        SetLook(eState);
    }


    void CheckingDeal()
    {
        int count = Physics2D.OverlapBoxNonAlloc(thisTrans.position, watchSize, 0, EnemyCol, LayerMasks.Life_All);
        for (int i = 0; i < count; i++)
        {
            EnemyCol[i].GetComponent<GO>().go_State.ReceiveDamage(this, go_State.Att, 1, 0);
        }
        if (count > 0)
        {
            // The sound plays once per burst, not once per target.
            SoundManager.instance.PlayOneShot(37);
        }
    }

    /// <summary>
    /// Waits startDelay, then loops once per frame: downupTime counts down the current phase and
    /// dealTime counts down to the next burst. Example with upTime 1 and downTime 1: bursts fire at
    /// 0 s and about 0.6 s, the phase flips to down at 1 s, and at 2 s it flips back up.
    /// </summary>
    IEnumerator IEDeal()
    {
        if(startDelay > 0)
        {
            yield return new WaitForSeconds(startDelay);
        }

        float  tempTime     = 0;
        float  downupTime   = upTime;
        bool   tempOn       = true;
        float  dealTime     = 0;

        while (true)
        {
            yield return null;

            downupTime -= Time.deltaTime;

            if (tempOn)
            {
                if(dealTime <= 0)
                {
                    dealTime += animTime * 10;
                    CheckingDeal();
                    AllAnim();
                }
                else
                {
                    dealTime -= Time.deltaTime;
                }
            }

            if(downupTime <= 0)
            {
                tempOn = !tempOn;
                if (tempOn)
                {
                    // Resetting dealTime makes the first burst of each up phase fire on the next
                    // frame instead of after a leftover countdown.
                    dealTime = 0;
                    downupTime = upTime;
                }
                else
                {
                    downupTime = downTime;
                }
            }


        }
    }

    void AllAnim()
    {
        for (int i = 0; i < itemCount; i++)
        {
            Items[i].StartAnim();
        }
    }

    void AllOffImage()
    {
        for (int i = 0; i < itemCount; i++)
        {
            Items[i].SetOff();
        }
    }

    public override void SetLook(EventObjState _e)
    {
        switch (_e)
        {
            case EventObjState.Off:
                // Off stops the cycle and blanks every tile; a later restart begins again with
                // startDelay.
                thisGobj.SetActive(true);
                if (dealCoroutine != null)
                {
                    StopCoroutine(dealCoroutine);
                    dealCoroutine = null;
                }

                AllOffImage();
                break;
            case EventObjState.On:
                thisGobj.SetActive(true);
                if (dealCoroutine != null)
                {
                    StopCoroutine(dealCoroutine);
                    dealCoroutine = null;
                }
                // Any running cycle is stopped first so two coroutines never deal damage together.
                dealCoroutine = StartCoroutine(IEDeal());
                break;
            case EventObjState.Active:
                break;
            case EventObjState.Inactive:
                break;
            case EventObjState.Destroy:
                thisGobj.SetActive(false);
                break;
            default:
                break;
        }
    }

    public override void On()
    {
        // On and Off set isOn but not eState; Active later rebuilds eState from isOn.
        isOn = true;

        SetLook(EventObjState.On);
    }

    public override void Off()
    {
        isOn = false;

        SetLook(EventObjState.Off);
    }

    public override void Active()
    {
        // A floor reactivated after Inactive resumes the mode it last had.
        if (isOn)
        {
            eState = EventObjState.On;
        }
        else
        {
            eState = EventObjState.Off;
        }

        SetLook(eState);

        thisGobj.SetActive(true);
    }

    public override void Inactive()
    {
        // Only deactivates the object; that also halts IEDeal, and OnEnable restarts it when shown
        // again.
        thisGobj.SetActive(false);
    }

    public override void eDestroy()
    {
        SetLook(EventObjState.Destroy);
    }
}
