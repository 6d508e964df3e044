/*
 * Trigger box that switches to On when heroes stand inside a fixed box: any one hero, or with
 * isAllCheck at least as many colliders as there are heroes. Once fired it hides itself and
 * ignores Off, Inactive and eDestroy until Active or RelayGame re-arms it.
 */
using UnityEngine;

public class OBJ_BoxTrigger : GO_EventObj
{
    private bool isEnd;
    private Vector2 overlapSize;
    private Vector3 nowPos;
    private bool isAllCheck = false;
    private Collider2D[] cols;
    private const int maxCols = 30;

    public void Init(int _idx, bool _isActive, float _sizeX, float _sizeY, int _isAllCheck = 0)
    {
        oClass = ObjClass.BoxTrigger;

        Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);

        isAllCheck = _isAllCheck == 1 ? true : false;

        eState = EventObjState.Off;
        overlapSize = new Vector2(_sizeX, _sizeY);

        if (!_isActive)
        {
            /// stage State
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }

        // The box centre is captured here, so moving the object later does not move the checked
        // area.
        nowPos = thisTrans.position;

        if (isAllCheck) cols = new Collider2D[maxCols];
    }

    private void Update()
    {
        // Checks only while armed and waiting in Off.
        if (isEnd || eState != EventObjState.Off)
        {
            return;
        }

        if (isAllCheck)
        {
            // Fills at most maxCols entries, so the count never exceeds 30.
            int cCount = Physics2D.OverlapBoxNonAlloc(nowPos, overlapSize, 0, cols, LayerMasks.Discern_Me);

            if (cCount >= MonoSingleton<HeroManager>.instance.AllCount())
            {
                SetState(EventObjState.On);
            }
        }
        else
        {
            Collider2D col = Physics2D.OverlapBox(nowPos, overlapSize, 0f, LayerMasks.Discern_Me);

            if (col != null)
            {
                SetState(EventObjState.On);
            }
        }
    }

    public override void RelayGame(EventObjState prevEventState)
    {
        if (prevEventState == EventObjState.Off || prevEventState == EventObjState.Active)
        {
            isEnd = false;
            thisGobj.SetActive(true);
        }
    }
    public override void SetLook(EventObjState _e)
    {
    }
    public override void On()
    {
        if (isEnd) return;
        else isEnd = true;
        thisGobj.SetActive(false);
    }
    public override void Off()
    {
        if (isEnd) return;
    }
    public override void Active()
    {
        isEnd = false;
        eState = EventObjState.Off;
        thisGobj.SetActive(true);
    }
    public override void Inactive()
    {
        if (isEnd) return;
        thisGobj.SetActive(false);
    }
    public override void eDestroy()
    {
        if (isEnd) return;
        Destroy(thisGobj);
    }
}
