/*
 * A trap that drops a stone when the player's hero enters a 0.75-unit circle around its starting
 * position. While Off and watching, Update checks for the hero every frame and switches to On when
 * one is found. On shows a drop shadow, waits 0.3 seconds, has Director drop a stone at that spot,
 * then waits the refresh time and returns to Off to re-arm. A trap that is not watching only fires
 * when its state is set On from outside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 특정 영역 들어오면 돌이 툭 떨어짐.
/// </summary>
public class OBJ_DropStone : GO_EventObj
{
    const float prevAlertTime = 0.3f;
    const float areaSize = 0.75f;

    Vector3 nowPos;

    bool isWatch;
    float refeashTime;

    public void Init(int _idx, bool _isActive, int _isWatch, float _refeashTime)
    {
        oClass = ObjClass.DropStone;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);
        go_State.SetTrapState();
        eState = EventObjState.Off;
        isWatch = _isWatch == 1 ? true : false;
        // The shadow lead time and a fixed 0.6 seconds are taken off the configured refresh; a
        // refresh of 3.0 gives a wait of 3.0 - 0.3 - 0.6 = 2.1 seconds after the stone drops.
        refeashTime = _refeashTime - prevAlertTime - 0.6f/*고정값*/;

        if (!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }

        // The watch and drop position is captured once at Init and is not updated if the object
        // moves.
        nowPos = thisTrans.position;
    }

    private void OnEnable()
    {
        go_State.SetTrapUDG();
    }

    void Update()
    {
        // Only an Off, watching trap checks each frame, so no new drop starts while one is already
        // running.
        if (isWatch == false || eState != EventObjState.Off) return;

        Collider2D col = Physics2D.OverlapCircle(nowPos, areaSize, LayerMasks.Discern_Me);

        if (col != null)
        {
            SetState(EventObjState.On);
        }
    }

    IEnumerator IEPlay()
    {
        MonoSingleton<DropShadowManager>.instance.Show(nowPos, 0.9f, 3.0f, 5.0f);

        yield return new WaitForSeconds(prevAlertTime);

        MonoSingleton<Director>.instance.GetStone().Play(this, nowPos);

        yield return new WaitForSeconds(refeashTime);

        SetState(EventObjState.Off);
    }

    #region SetState
    public override void SetLook(EventObjState _e)
    {
    }

    public override void On()
    {
        StartCoroutine(IEPlay());
    }

    public override void Off()
    {
    }

    public override void Active()
    {
        eState = EventObjState.Off;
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
