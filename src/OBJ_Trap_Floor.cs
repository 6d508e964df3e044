/*
 * Builds a spike floor of _x by _y tiles. While On, it raises and lowers every tile's sprite
 * together and damages every living collider over the floor while the spikes are up. SetLook
 * starts one of two coroutines: UpAndDown for a timed up and down cycle, or ContinuDeal when
 * downTime is zero so the spikes stay up. Both call CheckingDeal, which allows hits at most once
 * every 0.7 s. dealCoroutine holds the running coroutine so each On or Off stops the old one
 * first.
 */
using UnityEngine;
using System.Collections;

public class OBJ_Trap_Floor : GO_EventObj
{
    [SerializeField]
    GameObject thisChild;
    [SerializeField]
    Sprite[] Images;

    OBJ_Mount_Item[] Items;
    int itemCount;
    int imageCount;
    const float animTime = 0.06f;
    const int watchNtoCount = 3;
    const float dealDealy = 0.7f;

    bool isOn;
    float startDelay;
    float downTime = 1f;
    float upTime = 1f;
    Vector2 watchSize;
    int watchCount;
    Collider2D[] EnemyCol;

    /// <summary>
    /// Time before which CheckingDeal does nothing; it is set 0.7 s ahead on each check, whether or
    /// not anything was hit.
    /// </summary>
    float lastDealTime;

    Coroutine dealCoroutine;

    // 시작때부터 함정이 켜져있는 경우는 ini에서 주도록.
    public void Init(int _idx, bool _isActive, int _isOn, int _x, int _y, float sDelay, float _dTime, float _uTime)
    {
        oClass = ObjClass.Trap_Floor;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);
        go_State.SetTrapState();

        idx = _idx;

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

        // One tile per grid cell, filled column by column. Index 0 is the existing child, and the
        // rest are copies of it parented under this transform.
        itemCount = _x * _y;
        Items = new OBJ_Mount_Item[itemCount];
        int i = 0;
        for (int x = 0; x < _x; x++)
        {
            for (int y = 0; y < _y; y++)
            {
                if (i == 0)
                {
                    Items[i] = thisChild.GetComponent<OBJ_Mount_Item>();
                    Items[i].SetPos(_x, _y, x, y);
                }
                else
                {
                    Items[i] = Instantiate(thisChild).GetComponent<OBJ_Mount_Item>();
                    Items[i].Init(transform, _x, _y, x, y);
                }

                i++;
            }
        }
        imageCount = Images.Length;

        startDelay = sDelay;
        downTime = _dTime;
        upTime = _uTime;
        // The detection box is 0.2 smaller than the grid on each axis, so a 3 by 2 floor watches a
        // 2.8 by 1.8 area.
        watchSize = new Vector2(_x - 0.2f, _y - 0.2f);

        // Three collider slots per tile, capped at 18: a 2 by 2 floor gets 12, and a 3 by 3 floor
        // gets 27, reduced to 18. Colliders beyond the buffer size are not returned by the
        // overlap, so they take no damage on that tick.
        watchCount = _x * _y * watchNtoCount;
        if (watchCount > 18) // 임의로 정한 값.
        {
            watchCount = 18;
        }
        EnemyCol = new Collider2D[watchCount];
    }

    void OnEnable()
    {
        // Unity stops coroutines when the object is disabled, so SetLook runs again here to
        // restart the cycle for the current state.
        go_State.SetTrapUDG();
        SetLook(eState);
    }

    void SetImage(int _imgIdx)
    {
        for (int i = 0; i < itemCount; i++)
        {
            Items[i].thisSprite.sprite = Images[_imgIdx];
        }
    }

    void CheckingDeal()
    {
        // 어차피 한번이다. 
        if (lastDealTime > Time.time)
            return;
        lastDealTime = Time.time + dealDealy;

        // Hits use this trap's own Att from go_State.
        int existCount = Physics2D.OverlapBoxNonAlloc(thisTrans.position, watchSize, 0, EnemyCol, LayerMasks.Life_All);

        for (int i = 0; i < existCount; i++)
        {
            EnemyCol[i].GetComponent<GO>().go_State.ReceiveDamage(this, go_State.Att, 1, 0);
        }

        // 소리는 한번만 나게.
        if (existCount > 0)
            SoundManager.instance.PlayOneShot(Sound_Function0);
    }

    /// <summary>
    /// dT holds the time left in the current phase, and sprite frames are subtracted from it. With
    /// upTime 1 and 4 images, the rise of 3 frames at 0.06 s leaves about 0.82 s of damage checks.
    /// Any overshoot carries into the next phase, so a full cycle stays close to upTime + downTime.
    /// </summary>
    IEnumerator UpAndDown()
    {
        float dT = upTime;
        if (startDelay > 0)
            yield return new WaitForSeconds(startDelay);

        while (true)
        {
            for (int i = 1; i < imageCount; i++)
            {
                SetImage(i);

                float prevTime = Time.time;
                yield return new WaitForSeconds(animTime);
                dT -= Time.time - prevTime;
            }
            // Checks every frame, while CheckingDeal itself limits hits to one per 0.7 s.
            while (dT >= 0)
            {
                CheckingDeal();
                yield return null;
                dT -= Time.deltaTime;
            }
            dT += downTime;
            for (int i = imageCount - 1; i >= 0; i--)
            {
                SetImage(i);

                float prevTime = Time.time;
                yield return new WaitForSeconds(animTime);
                dT -= Time.time - prevTime;
            }

            {
                // Waits out what is left of the down phase after the lowering frames.
                float prevTime = Time.time;
                yield return new WaitForSeconds(dT);
                dT -= Time.time - prevTime;
            }
            dT += upTime;
        }
    }

    IEnumerator ContinuDeal()
    {
        while (true)
        {
            CheckingDeal();
            yield return null;
        }
    }

    public override void SetLook(EventObjState _e)
    {
        switch (_e)
        {
            case EventObjState.Off:
                SetImage(0);
                thisGobj.SetActive(true);
                // Stopping the old coroutine here keeps only one damage coroutine running.
                if (dealCoroutine != null)
                {
                    StopCoroutine(dealCoroutine);
                    dealCoroutine = null;
                }
                break;

            case EventObjState.On:
                thisGobj.SetActive(true);
                if (dealCoroutine != null)
                {
                    StopCoroutine(dealCoroutine);
                    dealCoroutine = null;
                }

                // A downTime of 0 means there is no down phase: the spikes show fully raised and
                // damage is checked every frame.
                if (downTime == 0)
                {
                    SetImage(imageCount - 1);
                    dealCoroutine = StartCoroutine(ContinuDeal());
                }
                else
                {
                    SetImage(0);
                    dealCoroutine = StartCoroutine(UpAndDown());
                }

                break;

            case EventObjState.Destroy:
                thisGobj.SetActive(false);
                break;
        }
    }

    public override void On()
    {
        isOn = true;
        SetLook(EventObjState.On);
    }

    public override void Off()
    {
        isOn = false;
        SetLook(EventObjState.Off);
    }

    /// <summary>
    /// Restores On or Off from isOn, which On and Off keep up to date, so the trap returns to its
    /// last toggle.
    /// </summary>
    public override void Active()
    {
        if (isOn == true)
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
        thisGobj.SetActive(false);
    }

    public override void eDestroy()
    {
        SetLook(EventObjState.Destroy);
    }
}
