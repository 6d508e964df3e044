/*
 * A fixed cannon that, while On, replays its fire animation every fireDelay seconds and shoots a
 * pooled iron bullet in one of four directions chosen by its ObjItem angle. On starts the
 * IEFireDelay loop; Off, Active or a change of state away from On end it. Fire performs the actual
 * shot using the direction from Init, the speed and delay passed to Init, and the bullet size set
 * in the inspector. Active drops the cannon in with a SkyDropObject, and EndDrop restores On or
 * Off from isOn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OBJ_Cannon : GO_EventObj
{
    #region 변수모음
    [SerializeField]
    private Animator thisAnim;
    [SerializeField]
    private Transform fireTrans;
    [SerializeField]
    private ObjItem thisObjItem;
    [SerializeField]
    private float bulletSize = 1f;
    private bool isOn;
    /// <summary>
    /// Unit firing direction, derived once in Init from thisObjItem.angle.
    /// </summary>
    private Vector2 arrow;
    private float fireDelay, speed;
    private Coroutine coroutine;
    private SkyDropObject skyDropObj;
    #endregion
    #region 기본
    public override Vector3 GetOrgPos()
    {
        if (skyDropObj != null)
            return skyDropObj._OrgPos;
        return thisTrans.position;
    }
    public void Init(int _idx, int _isOn, float _delay, float _speed)
    {
        oClass = ObjClass.Cannon;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);
        go_State.SetTrapState();
        //변수
        fireDelay = _delay;
        speed = _speed;

        //기본설정------------------------------------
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

        // 1 fires right, 2 up, 3 left; 0 or any other value fires down.
        switch (thisObjItem.angle)
        {
            case 1:
                arrow = new Vector2(1, 0);
                break;
            case 2:
                arrow = new Vector2(0, 1);
                break;
            case 3:
                arrow = new Vector2(-1, 0);
                break;
            default:
                arrow = new Vector2(0, -1);
                break;
        }
    }
    #endregion
    #region 인터 & Callback
    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        switch (_inter)
        {
            //활성화
            case GO_InteractionType.SetBodyEnabled:
                enabled = true;
                break;
            //비활성화
            case GO_InteractionType.SetBodyDisabled:
                enabled = false;
                break;
        }
    }
    IEnumerator IEFireDelay()
    {
        // eState is checked again after each wait, so leaving On stops firing within one fireDelay
        // even if the coroutine is not stopped.
        while (eState == EventObjState.On)
        {
            thisAnim.Play(AnimHash.Fire, 0, 0);
            yield return new WaitForSeconds(fireDelay);
        }
    }
    //애니메이션에 콜백 부착
    public void Fire()
    {
        SoundManager.instance.PlayOneShot(39);
        // The bullet is taken from the manager's pool and given this cannon, the muzzle position,
        // the direction, speed, size and the cannon's attack.
        MonoSingleton<IronBulletManager>.instance.GetItem()
            .Play(this, fireTrans.position, arrow, speed, bulletSize, go_State.Att);
    }
    #endregion

    #region 이벤트 및 SKeySaver
    private void OnEnable()
    {
        go_State.SetTrapUDG();
        // Re-enabling reapplies the stored state through SetState, since SetLook does nothing for
        // a cannon.
        SetState(eState);
    }
    public override void SetLook(EventObjState _e)
    {
    }
    public override void On()
    {
        // Stopping first keeps at most one firing loop running.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        isOn = true;
        coroutine = StartCoroutine(IEFireDelay());
    }
    public override void Off()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        isOn = false;
    }
    public override void Active()
    {
        // Shown before the drop starts, and firing is halted until EndDrop restores the state.
        thisGobj.SetActive(true);
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        if (skyDropObj == null)
        {
            skyDropObj = thisGobj.AddComponent<SkyDropObject>();
            skyDropObj.Init(this);
        }
        skyDropObj.Play(0.65f, new EventDelegate(EndDrop));
    }
    public void EndDrop()
    {
        if (isOn)
            eState = EventObjState.On;
        else
            eState = EventObjState.Off;
        SetState(eState);
    }
    public override void Inactive()
    {
        thisGobj.SetActive(false);
        if (skyDropObj != null)
            skyDropObj.SetOrgPos();
    }
    public override void eDestroy()
    {
        thisGobj.SetActive(false);
    }
    #endregion
}
