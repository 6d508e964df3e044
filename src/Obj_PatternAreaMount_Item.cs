/*
 * One warning cell of a pattern area, shown or hidden by its parent, that can drop a stone at its
 * own position.
 */
using UnityEngine;

public class Obj_PatternAreaMount_Item : MonoBehaviour
{
    const float _size = 1.5f;

    public GameObject       thisGobj;
    public Transform        thisTrans;
    public SpriteRenderer   thisSprite;

    public OBJ_PatternArea thisPatternParent;

    public void Init(Transform parent, OBJ_PatternArea _pattern)
    {
        thisTrans.SetParent(parent);
        thisPatternParent = _pattern;
        Hide();
    }

    public void Show()
    {
        thisGobj.SetActive(true);
    }

    public void Hide()
    {
        thisGobj.SetActive(false);
    }

    public void SetPos(int aX, int aY, int x, int y)
    {
        // Cells sit 1.5 apart and are centred. Example with aX = 2: x = 0 gives 0 - 1.5 + 0.75 =
        // -0.75 and x = 1 gives 0.75. The x index then becomes negative y, so rows run downward,
        // and the y index becomes x.
        float tempX = x * _size - (aX * (0.5f + 0.25f));
        float tempY = y * _size - (aY * (0.5f + 0.25f));

        tempX += 0.5f + 0.25f;
        tempY += 0.5f + 0.25f;
        Vector3 temp = new Vector3(tempY, -tempX , 0);


        thisTrans.localPosition = temp;
    }

    public void DropStone()
    {
        // Random.Range with ints gives 0 to 3, so the last argument is 0, 0.12, 0.24 or 0.36.
        MonoSingleton<Director>.instance.GetStone().Play(thisPatternParent, thisTrans.position, Random.Range(0, 4) * 0.12f);
    }
}
