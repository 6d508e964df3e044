/*
 * A star switch that lights up when an own-side character comes within 0.8 units of it and turns
 * itself off after a set delay. A touch activates it at once if a hero is already close. Otherwise
 * the heroes are sent to a call point beside it, and a poll runs every frame until one arrives and
 * then releases the touch. Each activation restarts the off timer, so repeated triggers extend the
 * lit time. Touches within 0.35 seconds of the last activation are ignored.
 */
using System.Collections;
using UnityEngine;

public class OBJ_StarSwitch : GO_EventObj
{

    [SerializeField]
    private GameObject onStar;
    [SerializeField]
    private GameObject offStar;
    [SerializeField]
    private GameObject Aura;

    private Coroutine coroutine;
    private Coroutine coroutine_Off;

    private Vector3 callPosition;

    private const float _lastTouchDelay = 0.35f;
    private float lastTouch;
    /// <summary>
    /// Seconds the switch stays lit after its latest activation. It is 5 until Init overwrites it.
    /// </summary>
    private float _offDelay = 5f;


    public void Init(int _idx, float _time)
    {
        oClass = ObjClass.StarSwitch;
        Init_GO(0, GO_Discern.Obj_OnlyTouch, GO_CharType.None, 0, HeroGrade.Normal);
        idx = _idx;
        _offDelay = _time;
        eState = EventObjState.Off;
        SetLook(eState);
    }

    private void OnEnable()
    {
        // Every enable resets the switch to Off, so a switch deactivated while lit comes back
        // unlit. Its coroutines also stop when the object is deactivated.
        eState = EventObjState.Off;
        SetLook(eState);
    }

    public override void SetLook(EventObjState _e)
    {
        switch (_e)
        {
            case EventObjState.Off:
                onStar.SetActive(false);
                offStar.SetActive(true);
                Aura.SetActive(false);
                thisGobj.SetActive(true);
                break;
            case EventObjState.On:
                onStar.SetActive(true);
                offStar.SetActive(false);
                Aura.SetActive(true);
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
        // Stopping the old timer means only the newest activation decides the off time. Example:
        // lit at 2 s and relit at 4 s with a 5 s delay turns off at 9 s.
        if (coroutine_Off != null)
        {
            StopCoroutine(coroutine_Off);
            coroutine_Off = null;
        }
        coroutine_Off = StartCoroutine(IEOffDelay());
        SetLook(EventObjState.On);
        MonoSingleton<OnParticleManager>.instance.Play(thisTrans.position, Color.yellow);
    }
    IEnumerator IEOffDelay()
    {
        yield return new WaitForSeconds(_offDelay);
        SetState(EventObjState.Off);
    }
    public override void Off()
    {
        SetLook(EventObjState.Off);
    }
    public override void Active()
    {
        // Activation only makes the switch appear, always in the unlit look.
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

    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        switch (_inter)
        {
            case GO_InteractionType.TouchUse:
                {
                    // lastTouch is stamped only by a successful Checking, so this drops touches
                    // that arrive right after the switch was lit.
                    if((lastTouch + _lastTouchDelay) > Time.time)
                    {
                        return;
                    }

                    // A hero is already in range: the switch is lit and the use marker shown, with
                    // no walking.
                    if (Checking())
                    {
                        MonoSingleton<ActionTouch>.instance.Show(thisTrans.position, TouchType.Use);
                        return;
                    }

                    callPosition = GetCallPos();
                    if (MonoSingleton<HeroManager>.instance.TouchFunc(this))
                    {
                        // Otherwise a poll runs each frame until a hero reaches range.
                        coroutine = StartCoroutine(IEChecking());
                    }
                    break;
                }
            case GO_InteractionType.TouchCancel:
                if (coroutine != null)
                {
                    // Cancelling only stops the poll and leaves the switch state as it is.
                    StopCoroutine(coroutine);
                }
                break;
            case GO_InteractionType.TouchRightUseCheck:
                // This path only lights a switch whose hero is already in range. It never sends
                // heroes toward it.
                if (Checking())
                {
                    MonoSingleton<ActionTouch>.instance.Show(thisTrans.position, TouchType.Use);
                    return;
                }
                break;
        }

    }

    /// <summary>
    /// Same side choice as the pipe uses. Heroes at (2,5) relative to the switch give |y| &gt; |x|
    /// with y&gt;0, so the point is 0.8 units above it.
    /// </summary>
    public Vector3 GetCallPos()
    {
        Vector2 myPos = MonoSingleton<HeroManager>.instance.GetMeanHeroPosition();
        myPos = myPos - (Vector2)thisTrans.position;
        Vector3 _retPos = new Vector3(thisTrans.position.x + 0.8f, thisTrans.position.y, 0);

        if (Mathf.Abs(myPos.x) > Mathf.Abs(myPos.y))
        {
            if (myPos.x > 0)
            {
                _retPos = new Vector3(thisTrans.position.x + 0.8f, thisTrans.position.y, 0);
            }
            else
            {
                _retPos = new Vector3(thisTrans.position.x - 0.8f, thisTrans.position.y, 0);
            }
        }
        else
        {
            if (myPos.y > 0)
            {
                _retPos = new Vector3(thisTrans.position.x, thisTrans.position.y + 0.8f, 0);
            }
            else
            {
                _retPos = new Vector3(thisTrans.position.x, thisTrans.position.y - 0.8f, 0);
            }
        }

        return _retPos;
    }

    public override Vector3 GetTouchGoPos()
    {
        return callPosition;
    }

    bool Checking()
    {
        // Any single own-side collider within 0.8 units of the centre counts. The call point lies
        // 0.8 units out, so a hero standing on it is right at the edge of range.
        Collider2D _col = Physics2D.OverlapCircle(thisTrans.position, 0.8f, LayerMasks.Discern_Me);
        if (_col != null)
        {
            lastTouch = Time.time;
            SetState(EventObjState.On);
            return true;
        }
        return false;
    }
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

        // Hands the heroes back to normal control once the switch has been lit.
        MonoSingleton<HeroManager>.instance.ResetTouch();
    }
}
