/*
 * Boost-pack shop entry that shows its gem amount from Info and dims itself with an overlay while
 * locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBoostPack : ShopItem
{
    [SerializeField]
    Text Text_GemCount;
    [SerializeField]
    GameObject Gobj_AlphaBG;

    void Start()
    {
        Text_GemCount.text = Info.intValue.ToString();
    }

    public override void Lock()
    {
        Gobj_AlphaBG.SetActive(true);
    }

    public override void Unlock()
    {
        Gobj_AlphaBG.SetActive(false);
    }
}
