/// <summary>
/// 이벤트 할 대상 클래스
/// <para>적이나 플레이어 캐릭터는 상속 할 필요 없고,</para>
/// <para> 장막이나 오브젝트는 상속해줘야함</para>
/// </summary>
using UnityEngine;

public abstract class GO_EventObj : GO {


    public int				idx;
    public ObjClass			oClass;

    /// <summary>
    /// Current state; SetOrgState and SetState change it, and EventConnect compares it against each
    /// watched condition.
    /// </summary>
    public EventObjState	eState		= EventObjState.Off;
    /// <summary>
    /// One multicast delegate per state, indexed On 0, Off 1, Active 2, Inactive 3, Destroy 4;
    /// SetChangeStateWatching fills them and SetState invokes them.
    /// </summary>
    private EventDelegate[]	eventDelegate = new EventDelegate[5];

    #region 각 이벤트 등록
    /// <summary>
    /// 이벤트시작시 관찰할 대상(이벤트 시작시 원래 상태)
    /// </summary>
    public abstract void SetLook(EventObjState _e);

    /// <summary>
    /// 원래 상태(할 수 있는 상태)
    /// </summary>
    public abstract void On();

    /// <summary>
    /// 원래 상태(할 수 없는 상태)
    /// </summary>
    public abstract void Off();

    /// <summary>
    /// 특수 상태(활성화, 일정 시간이 지나자마자 상태가 변한다)
    /// </summary>
    public abstract void Active();

    /// <summary>
    /// 특수 상태(비활성화, 일정 시간이 지나자마자 상태가 변한다)
    /// </summary>
    public abstract void Inactive();

    /// <summary>
    /// 특수 상태(파괴, 일정 시간이 지나자마자 상태가 변한다)
    /// </summary>
    public abstract void eDestroy();
    #endregion

    /// <summary>
    /// 어디에서 관찰 중인지 센다.
    /// </summary>
    public void SetChangeStateWatching(EventObjState _e, EventDelegate _tempMethod)
    {
	// Adding the same method twice makes it run twice per change, and a state outside the five
	// cases registers nothing.
	switch(_e)
	{
	    case EventObjState.On:
		eventDelegate[0] += _tempMethod;
		break;
	    case EventObjState.Off:
		eventDelegate[1] += _tempMethod;
		break;
	    case EventObjState.Active:
		eventDelegate[2] += _tempMethod;
		break;
	    case EventObjState.Inactive:
		eventDelegate[3] += _tempMethod;
		break;
	    case EventObjState.Destroy:
		eventDelegate[4] += _tempMethod;
		break;
	}
    }

    /// <summary>
    /// 이벤트 시작 초기화할때 원래대로 돌리기 위해 쓰임
    /// </summary>
    public void SetOrgState(EventObjState _e)
    {
	// Sets the state and runs its handler without invoking watchers, so resetting objects at event
	// start does not set off connected actions.
	eState		= _e;

	switch(_e)
	{
	    case EventObjState.On:
		On();
		break;
	    case EventObjState.Off:
		Off();
		break;
	    case EventObjState.Active:
		Active();
		break;
	    case EventObjState.Inactive:
		Inactive();
		break;
	    case EventObjState.Destroy:
		eDestroy();
		break;

	}
    }

    /// <summary>
    /// 이벤트 진행 중 상태 변화시 쓰임
    /// </summary>
    public void SetState(EventObjState _e)
    {
	#region 활성화 상태 상황 제어
	// An object that is already active and is asked to go Active keeps its eState and skips
	// Active(); only the Active watchers run.
	if(thisGobj.activeSelf && _e == EventObjState.Active)
	{
	    if( eventDelegate[2 ] != null)
		eventDelegate[2]();
	    return;
	}
	#endregion

	eState = _e;

	switch(_e)
	{
	    case EventObjState.On:
		// On and Off handlers run only when the object is active in the hierarchy, but watchers
		// run either way, after eState is updated so their checks see the new state.
		if(thisGobj.activeSelf && thisGobj.activeInHierarchy)
		    On();
		if( eventDelegate[0 ] != null)
		    eventDelegate[0]();
		break;
	    case EventObjState.Off:
		if(thisGobj.activeSelf && thisGobj.activeInHierarchy)
		    Off();
		if( eventDelegate[1 ] != null)
		    eventDelegate[1]();
		break;
	    case EventObjState.Active:
		// Active() runs only for an inactive object, while Inactive() and eDestroy() below run
		// only for an active one.
		if(!thisGobj.activeSelf)
		    Active();
		if( eventDelegate[2 ] != null)
		    eventDelegate[2]();
		break;
	    case EventObjState.Inactive:
		if(thisGobj.activeSelf)
		    Inactive();
		if( eventDelegate[3 ] != null)
		    eventDelegate[3]();
		break;
	    case EventObjState.Destroy:
		if(thisGobj.activeSelf)
		    eDestroy();
		if( eventDelegate[4 ] != null)
		    eventDelegate[4]();
		break;
	}
    }

    /// <summary>
    /// 회전이 필요하거나 다르게 구현되어야하는 오브젝트가 사용
    /// </summary>
    public virtual int GetAngle()
    {
	// Default for objects that need no rotation; subclasses override it.
	return 0;
    }

    /// <summary>
    /// 캐릭터가 아닌 것들은 좌표의 중간지점에서 멈추게 한다
    /// </summary>
    public virtual Vector3 GetTouchGoPos()
    {
	return thisTrans.position;
    }

    public virtual Vector3 GetOrgPos()
    {
	return thisTrans.position;
    }

    // 이건 GO_EventObj 쓰는 놈들만 쓴다.
    public virtual void RelayGame(EventObjState prevEventState)
    {
    }

    /// <summary>
    /// Event objects ignore interactions and death by default; subclasses override these if needed.
    /// </summary>
    public override void Interaction(GO_InteractionType _inter, GO _target = null)
    {
    }

    public override void Dead()
    {
    }
}
