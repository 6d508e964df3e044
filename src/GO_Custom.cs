/*
 * Sits on a hero's inner body and dresses it in the hero's customize items. SetAllImage puts the
 * equipped hat on SR_Hat: its sprite, its place, scale and turn, and its sorting order raised by
 * the caller's offset so the hat stays inside the hero's block of orders. With no hat equipped the
 * renderer is switched off.
 */
using UnityEngine;

public class GO_Custom : MonoBehaviour
{
    public SpriteRenderer SR_Hat;

    public void SetAllImage(UData_Hero_Item _hero, int _orderAdd)
    {
        CustomizeItem hat = _hero.GetUsedItem(HeroItemType.Hat);
        if (hat == null)
        {
            SR_Hat.enabled = false;
            return;
        }

        SR_Hat.enabled = true;
        SR_Hat.sprite = hat.sprite;
        SR_Hat.sortingOrder = hat.Order + _orderAdd;
        SR_Hat.transform.localPosition = hat.LocPos;
        SR_Hat.transform.localScale = hat.LocScale;
        SR_Hat.transform.rotation = hat.LocRotate;
    }
}
