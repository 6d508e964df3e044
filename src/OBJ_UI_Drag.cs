/*
 * A tutorial hand that shows a drag along a path read from XML. Init builds the path from the
 * current position plus one point per child node's x and y attributes, and draws the same points
 * with the line renderer. Turning it on starts a looping animation and registers the path with the
 * tutorial action area. The loop uses real time, so it keeps running while game time is scaled or
 * paused.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class OBJ_UI_Drag : GO_EventObj
{
    /// <summary>
    /// 드래그 속도 (이 속도로 일정하게 계속 간다.)
    /// </summary>
    const float moveSpeed = 3.8f;
    [SerializeField]
    private Animator thisAnim;
    [SerializeField]
    private LineRenderer line;

    private int textCode;
    private int arrCount;
    private int nowArrIdx;

    /// <summary>
    /// 이동할 위치 배열
    /// </summary>
    public List<Vector2> movePos = new List<Vector2>();

    private Coroutine coroutine;

    public void Init(int _idx, bool _isActive, XmlNode _xmlMove, int _textCode)
    {
        oClass = ObjClass.UI_Drag;
        Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);

        textCode = _textCode;
        // 노드의 수
        int _nodeCount = _xmlMove.ChildNodes.Count;
        // 처음의 위치는 현 위치
        movePos.Add(thisTrans.position);
        // One extra line point holds the starting position.
        line.positionCount = _nodeCount + 1;
        line.SetPosition(0, thisTrans.position);

        for (int i = 1; i <= _nodeCount; i++)
        {
            // Child node i-1 becomes path point i. Values are read with float.Parse, so a missing
            // or non-numeric attribute throws.
            movePos.Add(new Vector2(float.Parse(_xmlMove.ChildNodes[i - 1].Attributes["x"].Value, CultureInfo.InvariantCulture), float.Parse(_xmlMove.ChildNodes[i - 1].Attributes["y"].Value, CultureInfo.InvariantCulture)));
            line.SetPosition(i, new Vector3(float.Parse(_xmlMove.ChildNodes[i - 1].Attributes["x"].Value, CultureInfo.InvariantCulture), float.Parse(_xmlMove.ChildNodes[i - 1].Attributes["y"].Value, CultureInfo.InvariantCulture),0));
        }
        // With no child nodes, arrCount is 1 and the hand only presses and lifts at its start.
        arrCount = movePos.Count;
        eState = EventObjState.On;
        if (_isActive == false)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
    }

    private void OnEnable()
    {
        SetState(eState);
    }

    private void StartMove()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        coroutine = StartCoroutine(IEMove());
        MonoSingleton<InGameUI>.instance.TutorialActionArea.SetTutorial_Drag(this, HandActionType.Drag, movePos.ToArray(), textCode);
    }

    IEnumerator IEMove()
    {
        #region 애니메이션
        while (true)
        {
            nowArrIdx = 0;
            thisTrans.position = movePos[nowArrIdx];

            thisAnim.Play(AnimHash.Down);
            yield return new WaitForSecondsRealtime(1);
            thisAnim.Play(AnimHash.Idle);

            while (nowArrIdx < arrCount - 1)
            {
                // Segment time is distance over speed: a 7.6 unit segment takes 2 seconds at 3.8
                // units per second.
                float nNodeTime = Vector2.Distance(movePos[nowArrIdx], movePos[nowArrIdx + 1]);
                nNodeTime = nNodeTime / moveSpeed;

                float deletaTime = 0;
                while (true)
                {
                    yield return null;
                    // The ratio is taken before this frame's time is added, so a segment can end
                    // just short of its endpoint. The next segment's first frame places the hand
                    // exactly on that point.
                    thisTrans.position = Vector2.Lerp(movePos[nowArrIdx], movePos[nowArrIdx + 1], deletaTime / nNodeTime);
                    deletaTime += Time.unscaledDeltaTime;
                    if (deletaTime >= nNodeTime)
                    {
                        break;
                    }
                }
                nowArrIdx++;
            }

            // Each cycle: press for 1 s, travel the path, wait 0.5 s, lift, wait 2 s, then jump
            // back to the start.
            yield return new WaitForSecondsRealtime(0.5f);
            thisAnim.Play(AnimHash.Up);

            yield return new WaitForSecondsRealtime(2f);
        }
        #endregion
    }

    public override void SetLook(EventObjState _e)
    {
    }
    public override void On()
    {
        thisGobj.SetActive(true);
        StartMove();
    }
    public override void Off()
    {
        // Off also records Inactive, so a later enable reapplies the hidden state.
        eState = EventObjState.Inactive;
        thisGobj.SetActive(false);
    }
    public override void Active()
    {
        thisGobj.SetActive(true);
        StartMove();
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
