/*
 * A tutorial marker that shows a skill hint once. On or Active asks TutorialHand to show the hint
 * for skillType and textCode at this position and sets isEnd. After that, every state call returns
 * early until RelayGame clears the flag, so the hint can only repeat after a replay.
 */
using UnityEngine;

public class OBJ_UI_Skill : GO_EventObj
{

    /// <summary>
    /// While set, this also stops Off, Inactive and eDestroy from hiding or destroying the object.
    /// </summary>
    private bool isEnd;

    private int skillType;

    private int textCode;

    public void Init(int _idx, bool _isActive, int _skillType, int _textCode)
    {
        oClass = ObjClass.UI_Skill;
        Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);

        eState = EventObjState.On;
        skillType = _skillType;
        textCode = _textCode;
        if (_isActive == false)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
    }

    private void OnEnable()
    {
        // Reapplies the stored state on each enable, which is where the hint is first shown.
        SetState(eState);
    }
    

    public override void SetLook(EventObjState _e)
    {
        
    }

    public override void RelayGame(EventObjState prevEventState)
    {
        // Clears the flag whatever the previous state was.
        isEnd = false;
    }

    private void StartSkillTutorial()
    {
        isEnd = true;
        MonoSingleton<TutorialHand>.instance.SetTutorial_Skill(thisTrans.position, skillType, textCode);
    }

    public override void On()
    {
        if (isEnd)
        {
            return;
        }
        thisGobj.SetActive(true);
        StartSkillTutorial();
    }
    public override void Off()
    {
        if (isEnd)
        {
            return;
        }
        eState = EventObjState.Inactive;
        thisGobj.SetActive(false);
    }
    public override void Active()
    {
        if (isEnd)
        {
            return;
        }
        thisGobj.SetActive(true);
        StartSkillTutorial();
    }
    public override void Inactive()
    {
        if (isEnd)
        {
            return;
        }
        thisGobj.SetActive(false);
    }
    public override void eDestroy()
    {
        if (isEnd)
        {
            return;
        }
        Destroy(thisGobj);
    }
}
