/*
 * A group of floor runes built from an XML node, with one inner rune per child placed at that
 * child's x and y offset. Each inner rune lights when an ally stands on it and then calls
 * CheckingAllOn. Once no rune is Off, the group switches On and locks every rune in the On look.
 * Off and Active relight nothing and reset all runes to Off. checkingTime is public because each
 * inner rune reads it as how long it stays lit after being left.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;

public class OBJ_ERune : GO_EventObj
{
    [SerializeField]
    private GameObject prefab;
    public float checkingTime;
    int itemCount;
    OBJ_ERuneInner[] innerItem;

    bool isNotArrival;

    public void Init(int _idx, bool _isActive, XmlNode _xmlItem, float _time)
    {
        oClass = ObjClass.FloorERune;
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);

        // The rune count comes from the number of child nodes; the inner runes are created once
        // and reused by every later reset.
        itemCount = _xmlItem.ChildNodes.Count;
        innerItem = new OBJ_ERuneInner[itemCount];

        for(int i = 0; i < itemCount; i++)
        {
            innerItem[i] = Instantiate(prefab).GetComponent<OBJ_ERuneInner>();
            // Each child needs numeric x and y attributes, which become the rune's local position
            // under this object.
            innerItem[i].Init(this, new Vector2(float.Parse(_xmlItem.ChildNodes[i].Attributes["x"].Value, CultureInfo.InvariantCulture), float.Parse(_xmlItem.ChildNodes[i].Attributes["y"].Value, CultureInfo.InvariantCulture)));
        }

        idx = _idx;
        eState = EventObjState.Off;

        if (!_isActive)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }

        checkingTime = _time;
    }

    /// <summary>
    /// 모든게 다 온이 되었는지 체크해줌.
    /// </summary>
    public void CheckingAllOn()
    {
        // Lit (ShotOn) runes count as done, and a single Off rune ends the check. With no child
        // runes, the group turns On on the first call.
        for(int i = 0; i < itemCount; i++)
        {
            if (innerItem[i]._type == ERuneType.Off) return;
        }

        SetState(EventObjState.On);
    }

    private void SetAll_On()
    {
        for (int i = 0; i < itemCount; i++)
        {
            innerItem[i].SetOn();
        }
    }

    private void SetAll_Off()
    {
        for (int i = 0; i < itemCount; i++)
        {
            innerItem[i].SetOff();
        }
    }

    private void OnEnable()
    {
        SetLook(eState);
    }

    #region SetState
    public override void SetLook(EventObjState _e)
    {
        switch (_e)
        {
            case EventObjState.On:
                SetAll_On();
                thisGobj.SetActive(true);
                break;
            case EventObjState.Off:
                SetAll_Off();
                thisGobj.SetActive(true);
                break;
            // Active looks the same as Off: visible with all runes reset.
            case EventObjState.Active:
                SetAll_Off();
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
        SetLook(EventObjState.On);
    }

    public override void Off()
    {
        SetLook(EventObjState.Off);
    }

    public override void Active()
    {
        eState = EventObjState.Off;
        SetLook(eState);
    }

    public override void Inactive()
    {
        thisGobj.SetActive(false);
    }

    public override void eDestroy()
    {
        thisGobj.SetActive(false);
    }
    #endregion
}
