/*
 * Builds a grid of web cells that halt characters walking into them. Init lays out the cells from
 * one template child and gives each a random sprite. Each cell runs its own check loop through
 * StartWeb and stops itself after catching enough, while any cell that sees a collider switches
 * this parent to On. RelayGame and Active restore worn-out webs through ResetStartWeb, whereas On,
 * Off and OnEnable only restart cells still in use.
 */
using UnityEngine;

public class OBJ_SpiderWeb : GO_EventObj
{
    private const int watchNtoCount = 3;

    Vector2 watchSize;
    int watchCount;
    Collider2D[] EnemyCol;

    [SerializeField]
    GameObject thisChild;
    OBJ_SpiderWeb_Item[] Items;
    int itemCount;

    [SerializeField]
    Sprite[] Images;
    int imageCount;

    public void Init(int _idx, bool _isActive, int _x, int _y)
    {
        oClass = ObjClass.SpiderWeb;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);

        idx                 = _idx;

        eState              = EventObjState.Off;
        if (!_isActive)
        {
            eState      = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }

        itemCount = (_x) * (_y);
        Items = new OBJ_SpiderWeb_Item[itemCount];

        int nowCount = 0;
        // Example: a 2 x 2 web gives four cells at local -0.5 and 0.5 on each axis; the first is
        // the serialized child itself, so it gets a null parent and keeps its place.
        for (int y = 0; y < _x; y++)
        {
            for (int x = 0; x < _y; x++)
            {
                if (nowCount == 0)
                {
                    Items[nowCount] = thisChild.GetComponent<OBJ_SpiderWeb_Item>();
                    Items[nowCount].Init(this,null);
                    Items[nowCount].SetPos(_x, _y, y, x);

                    // Random.Range with ints excludes the upper bound, so any entry of Images can
                    // be picked; Images must not be empty.
                    Items[nowCount].thisSprite.sprite = Images[Random.Range(0, Images.Length)];
                }
                else
                {
                    Items[nowCount] = Instantiate(thisChild).GetComponent<OBJ_SpiderWeb_Item>();
                    Items[nowCount].Init(this,transform);
                    Items[nowCount].SetPos(_x, _y, y, x);

                    Items[nowCount].thisSprite.sprite = Images[Random.Range(0, Images.Length)];
                }
                nowCount++;
            }
        }
        imageCount = Images.Length;

        watchSize       = new Vector2(_x - 0.2f, _y - 0.2f);

        watchCount      = (_x * _y) * watchNtoCount;
        if (watchCount > 18) watchCount = 18;

        EnemyCol        = new Collider2D[watchCount];
    }

    void OnEnable()
    {
        // Disabling stops each cell's coroutine, so enabling again restarts the checks unless the
        // web is Inactive or Destroyed.
        switch (eState)
        {
            case EventObjState.On:
            case EventObjState.Off:
                Checking();
                break;
        }
    }

    void Checking()
    {
        // StartWeb ignores cells that have already worn out.
        for (int i = 0; i < itemCount; i++)
        {
            Items[i].StartWeb();
        }
    }

    public override void RelayGame(EventObjState prevEventState)
    {
        // A replay restores every cell, worn-out ones included, whatever the previous state was.
        for (int i = 0; i < itemCount; i++)
        {
            Items[i].ResetStartWeb();
        }
    }

    public override void SetLook(EventObjState _e)
    {
        switch (_e)
        {
            case EventObjState.Off:
                thisGobj.SetActive(true);
                break;
            case EventObjState.On:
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
            default:
                break;
        }

    }

    public override void On()
    {
        // Both On and Off restart the cell checks and reapply the look of the current eState.
        Checking();
        SetLook(eState);
    }

    public override void Off()
    {
        Checking();
        SetLook(eState);
    }

    public override void Active()
    {
        thisGobj.SetActive(true);

        for (int i = 0; i < itemCount; i++)
        {
            Items[i].ResetStartWeb();
        }

        // Active leaves the web Off; a cell that detects a collider switches it to On.
        eState = EventObjState.Off;
    }

    public override void Inactive()
    {
        SetLook(EventObjState.Inactive);
    }

    public override void eDestroy()
    {
        SetLook(EventObjState.Destroy);
    }
}
