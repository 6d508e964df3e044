/*
 * Holds a fixed pool of 100 trail dots that record a drag path in order. TouchDotCount is the next
 * free index: Clear sets it to 1, FirstShow stores the start at index 1 without showing it, and
 * Show places dots from index 2 upward, revealing the start dot along with the first one.
 * GestureManager reads the positions back by index.
 */
using UnityEngine;

public class TouchDotPooling : MonoSingleton<TouchDotPooling>
{
    private const int PoolAmount = 100;

    public const float mindis = 0.8f;

    public GameObject prefabDot;
    private TouchDot[] touchDot = new TouchDot[PoolAmount];

    private Vector2 firstPos;

    private int _TouchDotCount=0;
    public int TouchDotCount {
        get { return _TouchDotCount; }
        set {
            _TouchDotCount = value;

            // Past the end the count wraps to 1, and GetPrevPos reads the last slot whenever the
            // count is 1.
            if (_TouchDotCount >= PoolAmount)
            {
                _TouchDotCount = 1;
            }
            else if (_TouchDotCount < 0)
            {
                _TouchDotCount = (PoolAmount - 1);
            }
        }
    }

    private void Awake()
    {
        for (int i = 0; i < PoolAmount; i++)
        {
            touchDot[i] = Instantiate(prefabDot).GetComponent<TouchDot>();
            touchDot[i].Init(transform);
        }
    }
    public void Clear()
    {
        for (int i = 0; i < PoolAmount; i++)
        {
            touchDot[i].Hide();
        }
        TouchDotCount = 1;
    }
    public void FirstShow(Vector2 _pos)
    {
        firstPos = _pos;
        touchDot[TouchDotCount].thisTrans.position = _pos;
        TouchDotCount++;
    }
    public void Show(Vector2 _pos)
    {
        // With trails off nothing is placed and the count stays put, so the drag reads as a tap.
        if (!GestureManager.instance.checkingPossbleDrag)
        {
            return;
        }

        if (TouchDotCount == 2)
        {
            touchDot[1].Show(firstPos);
        }
        touchDot[TouchDotCount].Show(_pos);
        TouchDotCount++;
    }
    public Vector2 GetPrevPos()
    {
        if (TouchDotCount == 1)
        {
            return touchDot[(PoolAmount - 1)].thisTrans.position;
        }
        else
        {
            return touchDot[TouchDotCount - 1].thisTrans.position;
        }
    }

    public Vector2 GetPos(int _idx)
    {
        return touchDot[_idx].thisTrans.position;
    }
    public Vector2 GetMassCenter(){
        Vector2 sum = Vector2.zero;
        for(int i=1; i< TouchDotCount;i++){
            sum += GetPos(i);
        }
        return sum / (TouchDotCount - 1);
    }
}
