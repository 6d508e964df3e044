/*
 * A stage-clear trigger whose On calls GameManager.Victory. isEnd makes that happen only once per
 * instance, since nothing here resets it. Off and SetLook do nothing, and eDestroy destroys the
 * GameObject.
 */
using UnityEngine;

public class OBJ_GameClear : GO_EventObj
{
    private bool isEnd;

    #region 기본
    public void Init(int _idx, bool _isActive)
    {
        oClass = ObjClass.GameClear;
        Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);
        
        eState = EventObjState.Off;
        if (!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
    }
    #endregion
    #region 이벤트 및 SKey
    public override void SetLook(EventObjState _e)
    {
    }
    public override void On()
    {
        if (isEnd)
            return;

        isEnd = true;
        MonoSingleton<GameManager>.instance.Victory();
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
         Destroy(thisGobj);
    }
    #endregion
}
