/*
 * A tutorial hand that points at its own position and asks the tutorial action area to show a
 * touch hint with textCode when turned on or activated. Off marks it Inactive and hides it.
 */
using UnityEngine;

public class OBJ_UI_Touch : GO_EventObj
{
    private int textCode;

    public void Init(int _idx, bool _isActive, int _tiwch, int _textCode)
    {
        oClass = ObjClass.UI_Touch;
        Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);
        // Any non-zero _tiwch mirrors the hand horizontally through a negative x scale.
        if(_tiwch != 0)
        {
            thisTrans.localScale = new Vector3(-1, 1, 1);
        }
        textCode = _textCode;
        eState = EventObjState.On;
        if (_isActive == false)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
    }

    private void OnEnable()
    {
        // Reapplies the stored state on each enable, so an active hand shows its hint again.
        SetState(eState);
    }

    public override void SetLook(EventObjState _e)
    {
    }
    public override void On()
    {
        thisGobj.SetActive(true);
        MonoSingleton<InGameUI>.instance.TutorialActionArea.SetTutorial_Touch(this, HandActionType.Touch,thisTrans.position, textCode);
    }
    public override void Off()
    {
        eState = EventObjState.Inactive;
        thisGobj.SetActive(false);
    }
    public override void Active()
    {
        thisGobj.SetActive(true);
        MonoSingleton<InGameUI>.instance.TutorialActionArea.SetTutorial_Touch(this, HandActionType.Touch, thisTrans.position, textCode);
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
