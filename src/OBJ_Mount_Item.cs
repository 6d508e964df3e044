/*
 * Places a tile inside an aX by aY grid centred on its parent. Each axis subtracts aX/2 - 0.5; for
 * example, aX 3 maps x = 0, 1, 2 to -1, 0, 1, and aX 2 maps x = 0, 1 to -0.5, 0.5.
 */
using UnityEngine;


public class OBJ_Mount_Item : MonoBehaviour
{

    public Transform thisTrans;
    public SpriteRenderer thisSprite;

    public void Init(Transform parent, int aX, int aY, int x, int y)
    {
        thisTrans.SetParent(parent);

        Vector3 v = new Vector3(x - ((aX * 0.5f) - (0.5f)), y - ((aY * 0.5f) - (0.5f)),0f);

        thisTrans.localPosition = v;
    }

    public void SetPos(int aX, int aY, int x, int y)
    {
        Vector3 v = new Vector3(x - ((aX * 0.5f) - (0.5f)), y - ((aY * 0.5f) - (0.5f)), 0f);

        thisTrans.localPosition = v;
    }
}
