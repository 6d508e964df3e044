/*
 * A level timer. When it enters Off, it shows a countdown of checkTime seconds and then sets
 * itself On; On marks the timer finished and hides the object. The isEnd flag keeps a finished
 * timer from restarting, re-entering its state on enable or being destroyed. Disabling the object
 * always hides the countdown UI and stops the running timer, and Active or RelayGame clear isEnd
 * to allow a new run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OBJ_CountDown : GO_EventObj
{
    private bool isEnd;
    float checkTime;
    Coroutine coroutine;

    public void Init(int _idx, bool _isActive, float _time)
    {
        oClass = ObjClass.CountDown;
        Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);
        checkTime = _time;
        eState = EventObjState.Off;

        if (!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
    }

    void OnEnable()
    {
        // A finished timer does not re-enter its state when it is enabled again.
        if (isEnd == true) return;

        SetState(eState);
    }

    public override void RelayGame(EventObjState prevEventState)
    {
        switch (prevEventState)
        {
            // Only Active and Off leave the object visible when the game is relayed; every other
            // state hides it.
            case EventObjState.Active:
            case EventObjState.Off:
                thisGobj.SetActive(true);
                break;
            default:
                thisGobj.SetActive(false);
                break;
        }

        isEnd = false;
    }

    void OnDisable()
    {
        // Runs on every deactivation, including the one On performs, so the UI and coroutine never
        // outlive the visible object.
        try
        {
            MonoSingleton<InGameUI>.instance.Countdown.Hide();

            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }
        }
        catch { }
    }

    IEnumerator Checking()
    {
        MonoSingleton<InGameUI>.instance.Countdown.Show(checkTime);
        float tempTime = checkTime;

        while (true)
        {
            yield return null;

            tempTime -= Time.deltaTime;

            // With checkTime 5, the UI is hidden and On is requested once about 5 seconds of
            // frames have passed. The loop has no break of its own; OnDisable stops it when the
            // object is deactivated.
            if(tempTime < 0)
            {
                MonoSingleton<InGameUI>.instance.Countdown.Hide();

                SetState(EventObjState.On);
            }
            else
            {
                MonoSingleton<InGameUI>.instance.Countdown.SetImage(tempTime);
            }
        }
    }

    #region SetState
    public override void SetLook(EventObjState _e)
    {
    }

    public override void On()
    {
        if (isEnd) return;

        // Set before deactivating, so a later enable or eDestroy sees the timer as finished.
        isEnd = true;
        thisGobj.SetActive(false);
    }

    public override void Off()
    {
        if (isEnd) return;

        // Any running countdown is replaced, so each Off starts again from the full checkTime.
        if (coroutine != null) StopCoroutine(coroutine);

        coroutine = StartCoroutine(Checking());
    }

    public override void Active()
    {
        isEnd = false;
        eState = EventObjState.Off;

        thisGobj.SetActive(true);
    }

    public override void Inactive()
    {
        thisGobj.SetActive(false);
    }

    public override void eDestroy()
    {
        // A finished timer ignores destroy requests.
        if (isEnd == true) return;

        Destroy(thisGobj);
    }
    #endregion
}
