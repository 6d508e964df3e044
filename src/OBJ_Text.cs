/*
 * A static sign sprite placed by level data. Init picks sprite _type from LoadTileData.Text,
 * rotates the sign _angle degrees around z and scales it evenly by _size. Only its visibility
 * follows state changes: On, Off and SetLook do nothing, and eDestroy removes the object.
 */
using UnityEngine;

public class OBJ_Text : GO_EventObj
{
    [SerializeField]
    private SpriteRenderer innerSprite;

    public void Init(int _idx, bool _isActive ,int _type, int _angle, float _size)
    {
        oClass = ObjClass.Text;
        Init_GO(0, GO_Discern.Etc, GO_CharType.None, 0, HeroGrade.Normal);
        eState = EventObjState.Off;
        // _type must be a valid index into LoadTileData.Text.
        innerSprite.sprite = LoadTileData.Text[_type];
        thisTrans.eulerAngles = new Vector3(0, 0, _angle);
        thisTrans.localScale = new Vector3(_size, _size, 1);

        if (_isActive == false)
        {
            eState = EventObjState.Inactive;
            thisGobj.SetActive(false);
        }
    }

    private void OnEnable()
    {
        // Reapplies the stored state each time the sign is enabled.
        SetState(eState);
    }

    public override void SetLook(EventObjState _e)
    {
    }
    public override void On()
    {
    }
    public override void Off()
    {
    }
    public override void Active()
    {
        thisGobj.SetActive(true);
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
