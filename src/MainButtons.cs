/*
 * Toggles the three main lobby buttons together and opens the shop, hero list or prison. Each open
 * request is ignored while StarActionManager reports isPlay.
 */
using UnityEngine;

public class MainButtons : MonoBehaviour
{
    [SerializeField]
    GameObject Gobj_Start, Gobj_Sub, Gobj_Dungeon;

    public void ShowBtns()
    {
        Gobj_Start.SetActive(true);
        Gobj_Sub.SetActive(true);
        Gobj_Dungeon.SetActive(true);
    }

    public void HideBtns()
    {
        Gobj_Start.SetActive(false);
        Gobj_Sub.SetActive(false);
        Gobj_Dungeon.SetActive(false);
    }

    public void ShowShop()
    {
        if (StarActionManager.instance.isPlay)
            return;
        
        ShopManager.instance.Open(false);
    }

    public void ShowHeroes()
    {
        if (StarActionManager.instance.isPlay)
            return;

        LUI_HeroList.instance.Open();
    }

    public void ShowPrison()
    {
        if (StarActionManager.instance.isPlay)
            return;

        PrisonManager.instance.Open();
    }
}
