/*
 * A one-shot delay. Reaching Off shows the timer and starts a coroutine that waits checkTime
 * seconds and then calls SetState(On). On hides the timer and latches isEnd, after which OnEnable,
 * Off, Inactive and eDestroy do nothing. RelayGame clears the latch when the saved state was Off
 * or Active, and Active clears it too.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OBJ_Timer : GO_EventObj
{
    private bool isEnd;
    private float checkTime;

    public void Init(int _idx,bool _isActive,float _time)
    {
        oClass = ObjClass.Timer;
        Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);

        checkTime = _time;
        eState = EventObjState.Off;

        if(!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
    }

    void OnEnable()
    {
        // A timer that has already fired does not re-apply its state when enabled again.
        if (isEnd)
            return;

        SetState(eState);
    }

    IEnumerator Checking()
    {
        yield return new WaitForSeconds(checkTime);
        // For example, _time 5 switches the state to On five seconds after Off was applied.
        SetState(EventObjState.On);
    }

    public override void RelayGame(EventObjState prevEventState)
    {
        // Re-arms only for Off or Active saved states. A saved On leaves the latch set, so the
        // timer stays finished.
        if (prevEventState == EventObjState.Off||prevEventState == EventObjState.Active)
            isEnd = false;
    }

    #region 오브젝트 기본
    public override void SetLook(EventObjState _e)
    {

    }

    public override void On()
    {
        if (isEnd)
            return;

        isEnd = true;
        thisGobj.SetActive(false);
    }

    public override void Off()
    {
        if (isEnd)
            return;

        thisGobj.SetActive(true);
        StartCoroutine(Checking());
    }

    public override void Active()
    {
        isEnd = false;
        eState = EventObjState.Off;
        thisGobj.SetActive(true);
    }

    public override void Inactive()
    {
        if (isEnd)
            return;

        thisGobj.SetActive(false);
    }
    #endregion

    public override void eDestroy()
    {
        // A timer that has already fired ignores destruction requests.
        if (isEnd)
            return;
        Destroy(thisGobj);
    }
}
