/*
 * One cosmetic item: its sprite, grade, the transform that places it on the hero, and a sorting
 * order. The constructor gives zero position, unit scale, no rotation and order 35. SetTrans
 * copies a Transform into these fields; LocRotate takes the world rotation, while position and
 * scale are local.
 */
using UnityEngine;

[System.Serializable]
public class CustomizeItem
{
    public string TempName;
    public Sprite sprite;
    public CustomizeGrade Grade;

    public Vector3 LocPos;
    public Vector3 LocScale;
    public Quaternion LocRotate;

    public int Order;

    public CustomizeItem(string _name, Sprite _sprite, CustomizeGrade _grade)
    {
        TempName = _name;
        sprite = _sprite;
        Grade = _grade;
        LocPos = Vector3.zero;
        LocScale = Vector3.one;
        LocRotate = Quaternion.identity;
        Order = 35;
    }

    public void SetTrans(Transform _trans)
    {
        LocPos = _trans.localPosition;
        LocScale = _trans.localScale;
        LocRotate = _trans.rotation;
    }
}
