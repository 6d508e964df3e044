/*
 * Warns over a rectangle of cells and then drops stones on part of them, repeating for a set
 * number of rounds. Each round, SetItem asks RectPattern.Run for a bool grid, shows the cells
 * marked false and starts IEPlay. IEPlay flashes those cells red alertNumber times with a camera
 * shake, calls SetFire to drop a stone on each, waits one second, then either starts the next
 * round through SetItem or goes Inactive after number rounds. SetItem, SetColor and SetFire all
 * read dropArr, so they act on the same cells. isPlay blocks a second On while rounds run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OBJ_PatternArea : GO_EventObj
{
    [SerializeField]
    private GameObject prefab;

    private Obj_PatternAreaMount_Item[,] Items;
    private bool[,] dropArr;
    /// <summary>
    /// Each half of a flash takes 0.38 s, so one full warning flash lasts 0.76 s.
    /// </summary>
    const float _colorTime = 0.38f;
    /// <summary>
    /// Gap between flashes; the gap after the first flash is three times this, 0.36 s.
    /// </summary>
    const float _colorTimeDelay = 0.12f;

    bool    isPlay;
    int     number;
    int     alertNumber;
    int     sizeX;
    int     sizeY;
    int     nowNumber;

    Coroutine coroutine;

    /// <summary>
    /// Both colors are pure red; only alpha moves, from 0 to 0.5.
    /// </summary>
    Color minColor = new Color(1, 0, 0, 0);
    Color maxColor = new Color(1, 0, 0, 0.5f);

    bool isDiagonal = true;

    public void Init(int _idx, bool _isActive, int _Number, int _AlertNumber ,int _Diagonal, int _x, int _y)
    {
        oClass = ObjClass.PatternArea;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);
        go_State.SetTrapState();

        number          = _Number;
        alertNumber     = _AlertNumber;
        isDiagonal      = _Diagonal == 1 ? true : false;

        // The grid arguments are swapped here: sizeX takes _y and sizeY takes _x, and Items and
        // dropArr are indexed [sizeX, sizeY].
        sizeX       = _y;
        sizeY       = _x;

        eState      = EventObjState.Off;
        if (!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
        else
        {
            SetState(eState);
        }

        Items = new Obj_PatternAreaMount_Item[sizeX, sizeY];
        dropArr = new bool[sizeX, sizeY];

        for (int y = 0; y < sizeX; y++)
        {
            for (int x = 0; x < sizeY; x++)
            {
                // Every cell is a fresh clone of prefab; its Init hides it until a round shows it.
                Items[y, x] = Instantiate(prefab).GetComponent<Obj_PatternAreaMount_Item>();
                Items[y, x].Init(thisTrans, this);
                Items[y, x].SetPos(sizeX, sizeY, y, x);
            }
        }
    }


    private void SetItem()
    {
        // Cells marked true are hidden and left out of both the flashing and the stones; only
        // false cells are warned and hit.
        dropArr = RectPattern.Run(sizeX, sizeY, !isDiagonal);

        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                if (dropArr[x, y])
                {
                    Items[x, y].Hide();
                }
                else
                {
                    Items[x, y].Show();
                }
            }
        }
        // Stopping the old coroutine keeps a restarted round from running beside a previous one.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        coroutine = StartCoroutine(IEPlay());
    }

    private void SetColor(Color _color)
    {
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                if (!dropArr[x, y])
                {
                    Items[x, y].thisSprite.color = _color;
                }
            }
        }
    }

    private void SetFire()
    {
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                if (!dropArr[x, y])
                {
                    Items[x, y].DropStone();
                }
            }
        }
    }

    void OnEnable()
    {
        go_State.SetTrapUDG();
        // Hides every cell when enabled; SetItem shows the chosen cells again when a round starts.
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                Items[x, y].Hide();
            }
        }
    }

    /// <summary>
    /// Example with alertNumber 3: flash, wait 0.36 s, flash, wait 0.12 s, flash, then stones drop
    /// with no wait after the last flash. With alertNumber 0 or less the loop exits at once and
    /// stones drop with no warning.
    /// </summary>
    IEnumerator IEPlay()
    {
        int nowAlert = 0;
        while (true)
        {
            nowAlert++;
            if (nowAlert > alertNumber)
            {
                break;
            }
            MonoSingleton<CameraManager>.instance.shake(true, _colorTime, 0.1f, 1f);
            float _time = 0;
            while (true)
            {
                yield return null;

                _time += Time.deltaTime;
                // Color.Lerp clamps its factor, so a frame that overshoots 0.38 s still yields
                // exactly the end color.
                SetColor(Color.Lerp(minColor, maxColor, _time / _colorTime));

                if (_time > _colorTime)
                {
                    break;
                }
            }
            _time = 0;
            while (true)
            {
                yield return null;

                _time += Time.deltaTime;
                SetColor(Color.Lerp(maxColor, minColor, _time / _colorTime));

                if (_time > _colorTime)
                {
                    break;
                }
            }
            if (nowAlert == 1)
            {
                yield return new WaitForSeconds(_colorTimeDelay * 3);
            }
            else if (nowAlert < alertNumber)
            {
                yield return new WaitForSeconds(_colorTimeDelay);
            }
        }
        SetFire();
        nowNumber++;
        yield return new WaitForSeconds(1.0f);

        // Example with number 2: the first round ends with nowNumber 1 and starts a new pattern;
        // the second reaches 2 and switches the area to Inactive.
        if (nowNumber >= number)
        {
            isPlay = false;
            SetState(EventObjState.Inactive);
        }
        else
        {
            SetItem();
        }
    }

    void AllHideItem()
    {
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                Items[x, y].Hide();
            }
        }
    }

    public override void SetLook(EventObjState _e)
    {

    }

    public override void On()
    {
        if (isPlay) return;
        isPlay = true;
        thisGobj.SetActive(true);

        // The round counter resets so every On runs the full number of rounds.
        nowNumber = 0;
        SetItem();
    }

    public override void Off()
    {
        isPlay = false;
        thisGobj.SetActive(true);
    }

    public override void Active()
    {
        isPlay = false;
        thisGobj.SetActive(true);

        eState = EventObjState.Off;
    }

    public override void Inactive()
    {
        isPlay = false;
        thisGobj.SetActive(false);
    }

    public override void eDestroy()
    {
        thisGobj.SetActive(false);
    }
}
