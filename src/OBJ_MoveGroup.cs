/*
 * Moves a group of blocks along a path read from XML, with each block spawned from a prefab at its
 * own offset from this transform. Init builds the waypoint list, starting with the current
 * position, and extends it according to the path mode. StartMove and the IEStartMove coroutine
 * then walk the list one segment at a time, waiting moveIntervalTime at each point before calling
 * StartMove again. On, Off, Active, Inactive and eDestroy stop the running move first; On resumes
 * it, Active drops the blocks in, and RelayGame puts everything back at its start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Xml;
using System.Globalization;

public class OBJ_MoveGroup : GO_EventObj
{
    [SerializeField]
    GameObject prefab;

    bool isOn;

    float moveSpeed = 1.5f;
    float moveIntervalTime;

    bool doOnce;
    bool isNoneCircle;
    int arrCount;
    int nowArrIdx;

    int itemCount;
    OBJ_MoveInner[] moveInners;

    List<Vector2> movePos = new List<Vector2>();

    Coroutine _coroutine;

    Vector2 startPos;
    Vector2 endPos;
    /// <summary>
    /// True from the start of a segment until the wait after it ends, so a move stopped partway can
    /// be retried toward the same point.
    /// </summary>
    bool isNotArrival;

    Vector3 orgPos;

    public void Init(int _idx, bool _isActive, int _isOn,
        XmlNode _xmlMove, XmlNode _xmlItem,
        float _time, float _speed, 
        bool _doOnce, bool _isNoneCircle)
    {
        oClass = ObjClass.MoveGroup_Block;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);

        int moveCount = _xmlMove.ChildNodes.Count;

        // Waypoint 0 is where the group stands at load time; the XML points follow in document
        // order.
        movePos.Add(thisTrans.position);
        for (int i = 1; i <= moveCount; ++i)
        {
            movePos.Add(new Vector2( 
                    float.Parse(_xmlMove.ChildNodes[i - 1].Attributes["x"].Value, CultureInfo.InvariantCulture), 
                    float.Parse(_xmlMove.ChildNodes[i - 1].Attributes["y"].Value, CultureInfo.InvariantCulture) )
               );
        }


        itemCount   = _xmlItem.ChildNodes.Count;
        moveInners  = new OBJ_MoveInner[itemCount];
        for (int i = 0; i < itemCount; ++i)
        {
            moveInners[i] = Instantiate(prefab).GetComponent<OBJ_MoveInner>();
            moveInners[i].Init(thisTrans, new Vector2(
                            float.Parse(_xmlItem.ChildNodes[i].Attributes["x"].Value, CultureInfo.InvariantCulture), 
                            float.Parse(_xmlItem.ChildNodes[i].Attributes["y"].Value, CultureInfo.InvariantCulture) ));
        }

        idx = _idx;

        if (_isOn == 1)
        {
            isOn   = true;
            eState = EventObjState.On;
        }
        else
        {
            isOn   = false;
            eState = EventObjState.Off;
        }

        if (_isActive == false)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }

        moveIntervalTime = _time;
        moveSpeed        = _speed;
        doOnce           = _doOnce;
        isNoneCircle     = _isNoneCircle;

        int movePosCount = movePos.Count;

        // With both flags set, the path is left as read and the group stops at the last point. For
        // points A, B, C: isNoneCircle alone gives A, B, C, B, A and repeats, with a zero-length
        // step at the wrap; doOnce alone gives A, B, C, A and stops; neither flag loops A, B, C
        // and back to A.
        if (doOnce && isNoneCircle)
        {
            
        }
        else if (isNoneCircle)
        {
            for (int j = movePosCount - 2; j >= 0; j--)
            {
                movePos.Add(movePos[j]);
            }
        }
        else if (doOnce)
        {
            movePos.Add(movePos[0]);
        }

        orgPos    = thisTrans.position;
        // arrCount counts the extended path, and StartMove bounds every index by it.
        arrCount  = movePos.Count;
    }


    /// <summary>
    /// Resets the path index and returns the group and every block to their stored start positions;
    /// it does not start moving.
    /// </summary>
    public override void RelayGame(EventObjState prevEventState)
    {
        nowArrIdx     = 0;
        isNotArrival  = false;

        thisTrans.position = orgPos;

        for (int i = 0; i < itemCount; ++i)
        {
            moveInners[i].thisTrans.position = moveInners[i].orgPos;
        }
    }

    void OnEnable()
    {
        SetLook(eState);

        if (eState == EventObjState.On)
        {
            StartMove();
        }
    }

    void StartMove()
    {
        // A path with no XML points holds only the start position, so there is nothing to move to.
        if (arrCount <= 1)
        {
            return;
        }

        int toNextArrIdx;

        // A segment was interrupted. nowArrIdx had already been advanced, so stepping it back
        // retargets the same end point from wherever the group now stands. Example: moving from
        // point 1 to 2 sets nowArrIdx to 2; after an interrupt it drops to 1, and the target is
        // point 2 again.
        if (isNotArrival == true)
        {
            nowArrIdx--;

            if (nowArrIdx < 0)
            {
                nowArrIdx = arrCount - 1;
            }

            toNextArrIdx = nowArrIdx + 1;
        }
        else
        {
            if(nowArrIdx >= arrCount)
            {
                nowArrIdx = 0;
            }

            toNextArrIdx = nowArrIdx + 1;
        }

        // Past the last point, a doOnce path stops for good; otherwise the target wraps to point
        // 0.
        if (toNextArrIdx >= arrCount)
        {
            if (doOnce)
            {
                return;
            }
            else
            {
                toNextArrIdx = 0;
            }
        }

        startPos = thisTrans.position;
        endPos   = movePos[toNextArrIdx];

        float dis = Vector2.Distance(startPos, endPos);
        nowArrIdx++;

        // Duration is distance over speed: 3 units at 1.5 per second takes 2 s.
        _coroutine = StartCoroutine(IEStartMove(dis/moveSpeed));
    }

    IEnumerator IEStartMove(float _time)
    {
        isNotArrival = true;
        float _tempTime = 0f;
        // A zero duration skips the loop, and the group snaps straight to endPos.
        while(_tempTime < _time)
        {
            yield return null;
            _tempTime += Time.deltaTime;
            thisTrans.position = Vector2.Lerp(startPos, endPos, _tempTime / _time);
        }

        thisTrans.position = endPos;

        yield return new WaitForSeconds(moveIntervalTime);
        // Cleared only after the wait, so an interrupt during the wait also retargets the point
        // already reached, giving a zero-length move.
        isNotArrival = false;

        // Chaining into the next segment keeps the group moving until a doOnce path ends or a
        // state change stops the coroutine.
        StartMove();
    }


    public override void SetLook(EventObjState _e)
    {
        switch (_e)
        {
            case EventObjState.On:
            case EventObjState.Off:
                thisGobj.SetActive(true);
                break;

            case EventObjState.Active:
                thisGobj.SetActive(true);
                break;

            case EventObjState.Inactive:
                thisGobj.SetActive(false);
                break;

            case EventObjState.Destroy:
                thisGobj.SetActive(false);
                break;
        }
    }


    public override void On()
    {
        // Stopping the current segment first means a restart never leaves two move coroutines
        // running.
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }

        thisGobj.SetActive(true);
        isOn = true;
        StartMove();

        for (int i = 0; i < itemCount; ++i)
        {
            moveInners[i].OnEffect();
        }
    }


    public override void Off()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }

        isOn = false;
        thisGobj.SetActive(true);

        for (int i = 0; i < itemCount; ++i)
        {
            moveInners[i].OffEffect();
        }
    }

    public override void Active()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }

        thisGobj.SetActive(true);


        // Only the first block reports the end of its drop; SetEndDrop then restores On or Off
        // from isOn.
        for (int i = 0; i < itemCount; ++i)
        {
            if (i == 0)
            {
                moveInners[i].Drop(new EventDelegate(SetEndDrop));
            }
            else
            {
                moveInners[i].Drop(null);
            }
        }
    }

    void SetEndDrop()
    {
        if (isOn)
        {
            SetState(EventObjState.On);
        }
        else
        {
            SetState(EventObjState.Off);
        }
    }

    public override void Inactive()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }

        thisGobj.SetActive(false);
    }

    public override void eDestroy()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }

        thisGobj.SetActive(false);
    }
}
