/*
 * Links map objects so that state changes on watched objects change others. Each EventCompare
 * pairs an object with a state: in the order list it is a condition checked with ECompare, and in
 * the action list it is a target applied with Action. AddOrder subscribes Checking to the watched
 * object's delegate for that state. When that delegate fires, AND mode requires every condition to
 * hold while OR mode acts at once, and then every action object is set to its state.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// only Serialize class
/// </summary>
[System.Serializable]
public struct EventCompare
{
    public int MapIdx;
    public GO_EventObj	obj;
    private EventObjState state;

    public EventCompare(int _mapIdx, GO_EventObj _obj, EventObjState _state)
    {
	this.MapIdx = _mapIdx;
	this.obj	= _obj;
	this.state	= _state;
    }

    public bool ECompare()
    {
	if(obj.eState == state)
	    return true;
	return false;
    }

    public void Action()
    {
	if(obj != null)
	    obj.SetState(state);
    }
}


public class EventConnect {
    private bool isAnd =true;

    public List<EventCompare> order = new List<EventCompare>();

    public List<EventCompare> action = new List<EventCompare>();


    /// <summary>
    /// Zero selects OR mode; any other value selects AND.
    /// </summary>
    public EventConnect(int _isAnd)
    {
	if ( _isAnd == 0 )
	    isAnd = false;
	else
	    isAnd = true;
    }


    /// <summary>
    /// 관찰 할 대상 등록
    /// </summary>
    public void AddOrder(AllType _type, int _mapIdx, int _idx, EventObjState _state)
    {
	// Lookup failures such as a bad map or item index are caught and only logged.
	try
	{
	    GO_EventObj tempObj;

	    switch(_type)
	    {
		case AllType.Object:
		    tempObj
			= MonoSingleton<StageManager>.instance.map[_mapIdx].objItem[_idx].SetEventObj();
		    break;
		case AllType.Character:
		    tempObj
			= MonoSingleton<StageManager>.instance.map[_mapIdx].monsGroupItem[_idx];
		    break;
		default:
		    tempObj = null;
		    break;
	    }

	    order.Add(new EventCompare(_mapIdx,tempObj,_state));

	    tempObj.SetChangeStateWatching(_state,Checking);
	}
	catch
	{
	    Debug.Log(_mapIdx+" // "+_idx+" : 관찰대상 이벤트 연결실패");
	}
    }


    /// <summary>
    /// 행동 대상 등록
    /// </summary>
    public void AddAction(AllType _type, int _mapIdx, int _idx, EventObjState _state)
    {
	try
	{
	    GO_EventObj tempObj;

	    switch(_type)
	    {
		case AllType.Object:
		    tempObj
			= MonoSingleton<StageManager>.instance.map[_mapIdx].objItem[_idx].GetComponent<GO_EventObj>();
		    break;
		case AllType.Character:
		    tempObj
			= MonoSingleton<StageManager>.instance.map[_mapIdx].monsGroupItem[_idx].GetComponent<GO_EventObj>();
		    break;
		default:
		    tempObj = null;
		    break;
	    }

	    action.Add(new EventCompare(_mapIdx, tempObj, _state));
	}
	catch
	{
	    Debug.Log(_mapIdx +" // "+_idx+" : 행동대상 이벤트 연결실패");
	}

    }

    void Checking()
    {
	if ( isAnd )
	{
	    int count = order.Count;
	    for ( int i = 0 ; i < count ; ++i )
	    {
		if( !order[i].ECompare())
		    return;
	    }
	}

	StartAction();
    }

    void StartAction()
    {
	int count = action.Count;
	for ( int i = 0 ; i < count ; ++i )
	{
	    // Actions run in registration order; since Action calls SetState, which fires that
	    // object's watchers, one connection can set off others.
	    action[i].Action();
	}
    }
}
