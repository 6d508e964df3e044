/*
 * Switches its own state between On and Off on a repeating timer, using a coroutine that starts
 * each time the object is enabled. Init sets the two waits and then either hides the object or
 * starts it in Off. The coroutine adds frame time to nowTime and calls SetState(On) after the
 * on-wait and SetState(Off) after the off-wait. In random mode each wait is drawn again after
 * every switch, between 30% and 120% of its base value. Interaction restarts the cycle from the
 * on-wait, and the look hooks are empty.
 */
using System.Collections;
using UnityEngine;

public class OBJ_While : GO_EventObj
{

    private float onTime;
    private float offTime;
    private Coroutine coroutine = null;

    private float nowTime = 0f;
    private bool isNextStateOn = true;
    private bool isRandom = false;

    public void Init(int _idx,bool _isActive,float _onTime,float _offTime,int _rand=0)
    {
        oClass = ObjClass.While;
        Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);

        onTime = _onTime;
        offTime = _offTime;

        isRandom = _rand == 1 ? true : false;

        // When both waits are under 0.2 seconds, only the on-wait is raised to 0.2, so the loop
        // cannot switch every frame; 0.1 and 0.05 become 0.2 and 0.05.
        if (onTime < 0.2f && offTime < 0.2f)
        {
            onTime = 0.2f;
        }

        // A hidden object runs no timer until it is enabled again and OnEnable starts the
        // coroutine.
        if (!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
        else
        {
            SetState(EventObjState.Off);
        }
    }

    private void OnEnable()
	{
        // Stopping the old loop first means that enabling the object again never runs two timers
        // at once; nowTime and isNextStateOn are kept, so the cycle picks up where it stopped.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        coroutine = StartCoroutine(StartWhile());
    }

    IEnumerator StartWhile()
    {
        // The current waits live in local copies, so random draws never overwrite the base onTime
        // and offTime.
        float _onTime = onTime;
        float _offTime = offTime;

        if (isRandom)
        {
            _onTime = Random.Range(onTime * 0.3f, onTime * 1.2f);
            _offTime = Random.Range(offTime * 0.3f, offTime * 1.2f);
        }

        while (true)
        {
            yield return null;

            // Because of the yield above, the first check runs one frame after the coroutine
            // starts.
            nowTime += Time.deltaTime;

            if (isNextStateOn)
            {
                if (nowTime >= _onTime)
                {
                    SetState(EventObjState.On);

                    // Time past the wait carries over: with an on-wait of 1.0 and nowTime at 1.03,
                    // the off-wait starts from 0.03.
                    nowTime -= _onTime;

                    // With an off-wait of zero the loop stays in the On branch and calls
                    // SetState(On) again after every on-wait.
                    if (_offTime > 0f)
                        isNextStateOn = false;

                    if (isRandom)
                    {
                        _onTime = Random.Range(onTime * 0.3f, onTime * 1.2f);
                        _offTime = Random.Range(offTime * 0.3f, offTime * 1.2f);
                    }
                }
            }
            else
            {
                if (nowTime >= _offTime)
                {
                    SetState(EventObjState.Off);

                    nowTime -= _offTime;

                    // With an on-wait of zero the loop stays in the Off branch and calls
                    // SetState(Off) after every off-wait.
                    if (_onTime > 0f)
                        isNextStateOn = true;

                    if (isRandom)
                    {
                        _onTime = Random.Range(onTime * 0.3f, onTime * 1.2f);
                        _offTime = Random.Range(offTime * 0.3f, offTime * 1.2f);
                    }
                }
            }
        }
    }


    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        // Any interaction resets the timer, so the next switch is to On after a full on-wait.
        isNextStateOn = true;
        nowTime = 0f;
    }

    public override void SetLook(EventObjState _e)
	{
	}
    
    public override void On()
    {
    }

    public override void Off()
    {
    }


    public override void Active()
    {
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
