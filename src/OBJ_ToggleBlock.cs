/*
 * Drives a block that opens and closes. On plays the open animation and Off plays the close
 * animation, and each starts part-way through when it interrupts the other. SetLook applies the
 * final sprites and collider. While On, the collider is disabled so the block can be passed; while
 * Off, the collider is enabled and the top sprite shows. A coroutine started in OnEnable
 * re-applies the On look every 0.2 s when the block is On, its collider is still enabled and no
 * animation is playing.
 */
using UnityEngine;
using System.Collections;

public class OBJ_ToggleBlock : GO_EventObj
{
    [SerializeField]
    float animationPlayTime = 0.5f;
    [SerializeField]
    Sprite onImage;
    [SerializeField]
    Sprite offImage;
    [SerializeField]
    Sprite topOffImage;
    [SerializeField]
    SpriteRenderer thisSprite;
    [SerializeField]
    SpriteRenderer topSprite;
    [SerializeField]
    BoxCollider2D boxCol;
    [SerializeField]
    Animator thisAnim;

    float playTime;
    ObjDisplay objDisplay;
    /// <summary>
    /// True from the start of an open or close animation until SetLook_On or SetLook_Off runs, and
    /// Checking leaves the look alone while it is set.
    /// </summary>
    bool isAnimPlaying;

    /// <summary>
    /// _isOn is 1 for open and any other value for closed; _isActive false overrides both with
    /// Inactive and hides the object.
    /// </summary>
    public void Init(int _idx, bool _isActive, int _isOn)
    {
        oClass = ObjClass.Block_Toggle;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);

        thisAnim.enabled = true;

        idx = _idx;
        if (_isOn == 1)
        {
            eState = EventObjState.On;
        }
        else
        {
            eState = EventObjState.Off;
        }

        if (_isActive == false)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
    }

    // 이 선언을 아마 애니메이션에서 사용할 것 같아, public으로 변경함.
    public void SetLook_On()
    {
        SetLook(EventObjState.On);

        isAnimPlaying = false;
    }

    public void SetLook_Off()
    {
        SetLook(EventObjState.Off);

        isAnimPlaying = false;
    }

    IEnumerator Checking()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            if (isAnimPlaying == true) continue;

            // 충돌체 상태로 판단하기에는 위험해서 on상태로 판단.
            if (eState == EventObjState.On && boxCol.enabled == true)
            {
                Debug.Log("aaaa");
                SetLook(eState);
            }
        }
    }

    /// <summary>
    /// Unity stops coroutines when the object is deactivated, so Checking is started again on every
    /// enable.
    /// </summary>
    void OnEnable()
    {
        SetState(eState);
        StartCoroutine(Checking());
    }

    public override void SetLook(EventObjState _e)
    {
        switch (_e)
        {
            case EventObjState.Off:
                boxCol.enabled = true;
                thisGobj.SetActive(true);
                thisSprite.sprite = offImage;
                topSprite.sprite = topOffImage;
                topSprite.enabled = true;
                break;
            case EventObjState.On:
                boxCol.enabled = false;
                thisGobj.SetActive(true);
                thisSprite.sprite = onImage;
                topSprite.enabled = false;
                break;
            case EventObjState.Destroy:
                thisGobj.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Restores only On or Off; any other previous state leaves the look unchanged.
    /// </summary>
    public override void RelayGame(EventObjState prevEventState)
    {
        if (prevEventState == EventObjState.On)
        {
            SetLook(EventObjState.On);
        }
        else if (prevEventState == EventObjState.Off)
        {
            SetLook(EventObjState.Off);
        }
    }

    public override void On()
    {
        // Already open: it snaps to the open look without animating or playing a sound.
        if (objDisplay == ObjDisplay.On)
        {
            SetLook(EventObjState.On);
            return;
        }
        objDisplay = ObjDisplay.On;

        // Resumes from the mirrored point of an interrupted animation. With animationPlayTime 0.5
        // and a close started 0.2 s ago, the open begins at normalized time 1 - 0.2/0.5 = 0.6;
        // after a finished animation it starts from 0.
        float myPlayTime = Time.time - playTime;
        if (myPlayTime < animationPlayTime)
        {
            myPlayTime = 1f - (myPlayTime / animationPlayTime);
        }
        else
            myPlayTime = 0f;

        thisAnim.Play(AnimHash.Open, 0, myPlayTime);

        isAnimPlaying = true;

        SoundManager.instance.PlayOneShot(Sound_Function0);

        playTime = Time.time;

        MonoSingleton<OnParticleManager>.instance.Play(thisTrans.position, Color.yellow);
    }

    public override void Off()
    {
        if (objDisplay == ObjDisplay.Off)
        {
            SetLook(EventObjState.Off);
            return;
        }
        objDisplay = ObjDisplay.Off;

        float myPlayTime = Time.time - playTime;
        if (myPlayTime < animationPlayTime)
        {
            myPlayTime = 1f - (myPlayTime / animationPlayTime);
        }
        else
            myPlayTime = 0f;

        // The collider is enabled before the close animation so the block stops things at once,
        // while On leaves disabling it to SetLook_On.
        boxCol.enabled = true;

        thisAnim.Play(AnimHash.Close, 0, myPlayTime);

        isAnimPlaying = true;

        SoundManager.instance.PlayOneShot(Sound_Function1);

        playTime = Time.time;
    }

    /// <summary>
    /// A reactivated block always comes back closed.
    /// </summary>
    public override void Active()
    {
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
        thisGobj.SetActive(false);
    }
}
