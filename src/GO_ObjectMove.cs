/*
 * Moves a GO along a list of Node points at Speed, pausing at each point for its delay, and wraps
 * back to the first point after the last. A subclass calls MoveInit once and then MoveUpdate every
 * frame.
 */
using UnityEngine;

[System.Serializable]
public struct Node
{
    public Vector2 position;
    /// <summary>
    /// Seconds to wait after reaching this position.
    /// </summary>
    public float delay;

    public Node(Vector2 _position, float _delay = 0)
    {
        position = _position;
        delay = _delay;
    }
}

public abstract class GO_ObjectMove : GO
{
    public bool doMove;
    public float Speed;
    public float delay;
    [SerializeField]
    public Node[] MovePoints;
    public int PointNow;
    public int MovePointsLength;
    public bool isCirculation;

    public void MoveInit(Node[] _movePoints, float _speed, bool _isCirculation)
    {
        //순환 안할시
        if (_isCirculation == false && _movePoints.Length > 1)
        {
            // A non-looping path is mirrored so it can run as a loop. For 3 points the length is
            // (3-1)*2 = 4, giving 0, 1, 2 and then _movePoints[4-3] = 1, so the wrap back to 0
            // completes the return trip.
            MovePointsLength = (_movePoints.Length - 1) * 2;
            MovePoints = new Node[MovePointsLength];
            for (int i = 0; i < _movePoints.Length; i++)
            {
                MovePoints[i] = _movePoints[i];
            }

            for (int i = _movePoints.Length; i < MovePointsLength; i++)
            {
                MovePoints[i] = _movePoints[MovePointsLength - i];
            }
        }
        else
        {
            MovePoints = _movePoints;
        }
        Speed = _speed;
        isCirculation = _isCirculation;
        MovePointsLength = MovePoints.Length;

        // With fewer than two points there is nowhere to go, so movement stays off.
        if (MovePoints.Length > 1)
        {
            doMove = true;
        }
        else
        {
            doMove = false;
        }
    }

    public void MoveActivate()
    {
        doMove = true;
    }

    public void MoveDeactivate()
    {
        doMove = false;
    }

    public void MoveUpdate()
    {
        // The pause left from the last arrival; there is no movement until it runs out.
        if (delay > 0)
            delay -= Time.deltaTime;

        if (doMove && delay <= 0)
        {
            // Clears the overshoot from the countdown so the next pause starts from exactly the
            // node's delay.
            delay = 0;
            //다음 목표로 이동
            thisTrans.position = Vector2.MoveTowards(thisTrans.position, MovePoints[PointNow].position, Speed * Time.deltaTime);

            //이동했는지 체크
            if (Vector2.Distance(thisTrans.position, MovePoints[PointNow].position) < 0.01f)
            {
                //도착했으면
                //딜레이
                delay += MovePoints[PointNow].delay;
                //다음 목표로 저장
                if (PointNow >= MovePointsLength - 1)
                {
                    // Set to -1 so that the increment below wraps back to point 0.
                    PointNow = -1;
                }
                PointNow++;


            }
        }
    }
}
