/*
 * A tutorial marker that halts gesture input and shows a message. On turns gesture checking off
 * and opens StopTextUI with textCode. Off turns checking back on only if this marker had turned it
 * on, and the object stays active. Active replays whichever of the two matches isOn.
 */
using UnityEngine;

public class OBJ_UI_StopText : GO_EventObj
{
    private int textCode;
    private bool isOn;

    public void Init(int _idx, int _isOn,int _textCode)
    {
        oClass = ObjClass.UI_StopText;
        Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);
        textCode = _textCode;
        eState = EventObjState.Off;

        // Only the value 1 starts the marker on. Any other value starts it Off.
        if(_isOn == 1)
        {
            eState = EventObjState.On;
            isOn = true;
        }
        else
        {
            eState = EventObjState.Off;
            isOn = false;
        }
    }

    private void OnEnable()
    {
        SetState(eState);
    }

    public override void SetLook(EventObjState _e)
    {
    }
    private void StartStopText()
    {
        // A negative textCode shows no message, but gesture checking has still been turned off.
        if (textCode >= 0)
        {
            MonoSingleton<StopTextUI>.instance.Show(this, textCode);
        }
    }

    public override void On()
    {
        MonoSingleton<GestureManager>.instance.SetChecking(false);
        isOn = true;
        thisGobj.SetActive(true);
        StartStopText();
    }
    public override void Off()
    {
        if (isOn == true)
        {
            MonoSingleton<GestureManager>.instance.SetChecking(true);
        }
        isOn = false;
        thisGobj.SetActive(true);
        
    }
    public override void Active()
    {
        thisGobj.SetActive(true);
        if (isOn == true)
        {
            On();
        }
        else
        {
            Off();
        }
    }
    public override void Inactive()
    {
        // Deactivating always turns gesture checking back on, even if this marker never turned it
        // off.
        MonoSingleton<GestureManager>.instance.SetChecking(true);
        thisGobj.SetActive(false);
    }
    public override void eDestroy()
    {
        Destroy(thisGobj);
    }
}
