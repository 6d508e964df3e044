/*
 * A one-shot bomb: On plays its explosion animation and marks it spent, and CheckingDeal blasts
 * everything within DealSize, hitting breakable objects with 999 damage and knocking back and
 * damaging living units before switching itself to Destroy. isEnd is the spent flag: while it is
 * set, SetLook keeps the bomb hidden and On, Active and Inactive do nothing. RelayGame clears it
 * only when the previous state was Destroy. Active drops the bomb in with a SkyDropObject, and
 * EndDrop restores the state saved in isOn.
 */
using UnityEngine;

public class OBJ_Bomb : GO_EventObj
{
    [SerializeField]
    private Animator thisAnim;
    private bool isOn;
    private bool isEnd;
    private const int watchCount = 20;
    private const float DealSize = 1.4f;
    /// <summary>
    /// Shared by both queries in CheckingDeal, so each pass returns at most 20 hits and the second
    /// query overwrites the first's results.
    /// </summary>
    private Collider2D[] EnemyCol = new Collider2D[watchCount];
    [SerializeField]
    private CircleCollider2D circleCol;
    [SerializeField]
    private PolyNavAgent _polyAgent;
    private SkyDropObject skyDropObj;
    #region 기본
    public override Vector3 GetOrgPos()
    {
        if (skyDropObj != null)
            return skyDropObj._OrgPos;
        return thisTrans.position;
    }
    public void Init(int _idx, bool _isActive, int _isOn)
    {
        oClass = ObjClass.Bomb;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);
        go_State.SetTrapState();
        _polyAgent.Init(thisTrans, null, null);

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
        else
            SetState(eState);
    }
    private void OnEnable()
    {
        go_State.SetTrapUDG();
        SetLook(eState);
    }

    public override void SetLook(EventObjState _e)
    {
        // Resets the animator to idle on every look change, so a half-played explosion never shows
        // after re-enabling.
        thisAnim.Play(AnimHash.Idle, 0, 0);

        // A spent bomb stays hidden whatever the state; for states other than Off, activation is
        // left as it is.
        if (isEnd)
            thisGobj.SetActive(false);
        else if (_e == EventObjState.Off)
            thisGobj.SetActive(true);
    }
    public override void RelayGame(EventObjState prevEventState)
    {
        // Only a bomb that actually reached Destroy is re-armed for the replay.
        if (prevEventState == EventObjState.Destroy)
        {
            isEnd = false;
        }
    }

    public override void On()
    {
        if (isEnd)
            return;

        // Setting the flag before the animation turns any repeated On into a no-op.
        isEnd = true;

        //터지는 효과
        thisAnim.Play(AnimHash.Play, 0, 0);
    }
    public override void Off()
    {
        thisGobj.SetActive(true);
    }
    public override void Active()
    {
        // A spent bomb is never dropped back in.
        if (isEnd)
            return;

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
        if (isEnd)
            return;

        thisGobj.SetActive(false);
        if (skyDropObj != null)
            skyDropObj.SetOrgPos();
    }
    public override void eDestroy()
    {
        SoundManager.instance.PlayOneShot(39);
        thisGobj.SetActive(false);
    }
    #endregion
    #region 인터 & Callback
    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
        switch (_inter)
        {
            //콜라이더 세팅
            case GO_InteractionType.SetBodyEnabled:
                circleCol.enabled = true;
                _polyAgent.enabled = true;
                enabled = true;
                break;
            //비활성화
            case GO_InteractionType.SetBodyDisabled:
                circleCol.enabled = false;
                _polyAgent.enabled = false;
                enabled = false;
                break;
        }
    }
    //효과
    public void Booooom()
    {
        MonoSingleton<CameraManager>.instance.shake(true, 0.25f, 0.2f, 0.95f);
        MonoSingleton<EffectManager>.instance.Play(thisTrans.position, 20, 2.8f, true, 0f);

    }
    public void CheckingDeal()
    {
        // First pass looks only at object layers, and only Object_BombDestory characters take the
        // fixed 999 damage.
        int count = Physics2D.OverlapCircleNonAlloc(thisTrans.position, DealSize, EnemyCol, LayerMasks.Obj_All);
        for (int i = 0; i < count; i++)
        {
            DestoryObj(EnemyCol[i].GetComponent<GO>());
        }

        // Second pass pushes living units away from the bomb with force 1 and damages them with
        // the bomb's attack.
        count = Physics2D.OverlapCircleNonAlloc(thisTrans.position, DealSize, EnemyCol, LayerMasks.Life_All);
        for (int i = 0; i < count; i++)
        {
            Deal(EnemyCol[i].GetComponent<GO>());
        }
        // Moving to Destroy lets RelayGame later recognize this bomb as exploded.
        SetState(EventObjState.Destroy);
    }
    private void Deal(GO _go)
    {
        if (_go == null)
            return;

        Vector3 force = (_go.thisTrans.position - thisTrans.position).normalized;
        _go.AddForce(force, 1f, 0.05f);
        _go.go_State.ReceiveDamage(this, go_State.Att, 1, 1f);
    }
    private void DestoryObj(GO _go)
    {
        if (_go == null)
            return;

        switch (_go.CharType)
        {
            case GO_CharType.Object_BombDestory:
                _go.go_State.ReceiveDamage(this, 999, 1, 0);
                break;
        }
    }
    #endregion
}
