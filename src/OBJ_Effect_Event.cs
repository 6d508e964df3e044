/*
 * A stage trigger for text and sound: On shows a common text entry in the in-game alert for 7
 * seconds and plays a sound, and each of the two is skipped when its code is negative. It has no
 * look of its own, Off does nothing, and eDestroy removes the GameObject outright.
 */
using UnityEngine;

public class OBJ_Effect_Event : GO_EventObj
{
    private bool isOn;
    private int textCode, soundCode;
    
    public void Init(int _idx, bool _isActive, int _isOn, int _textCode, int _soundCode)
    {
        oClass = ObjClass.Effect_Event;
        Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);
        textCode = _textCode;
        soundCode = _soundCode;
        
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

        if (!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
    }
    private void OnEnable()
    {
        // Every enable routes the stored state through SetState.
        SetState(eState);
    }
    public override void SetLook(EventObjState _e)
    {
    }
    public override void On()
    {
        if (textCode >= 0)
        {
            MonoSingleton<InGameUI>.instance.Alert.Show(LoadTextData.Get_Common(textCode), 7f);
        }
        if (soundCode >= 0)
        {
            SoundManager.instance.PlayOneShot(soundCode);
        }
    }
    public override void Off()
    {
    }
    public override void Active()
    {
        // Restores On or Off from isOn before showing the object.
        if (isOn)
            SetState(EventObjState.On);
        else
            SetState(EventObjState.Off);
        thisGobj.SetActive(true);
    }
    public override void Inactive()
    {
        thisGobj.SetActive(false);
    }
    public override void eDestroy()
    {
        Destroy(thisGobj);
    }

}
