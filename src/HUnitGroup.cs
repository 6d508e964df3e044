/*
 * Builds a static UI copy of a hero from that hero's layered sprite data. Each SpriteRenderer is
 * placed at the matching layer's world position, rotation and scale, and the hat layer is swapped
 * for the equipped hat item or hidden. The inner transform is then rescaled by the inverse of the
 * hero's original scale, and that value is kept in pScale. SetTrans and SetSize rely on pScale, so
 * they must follow SetItem. Block, NonBlock and SetColor tint every layer at once.
 */
using UnityEngine;
using UnityEngine.UI;


public class HUnitGroup : MonoBehaviour
{
    /// <summary>
    /// Indexed in parallel with the hero's hgData, so it needs at least as many entries as the
    /// hero's animDatas.
    /// </summary>
    [SerializeField]
    SpriteRenderer[] sprites;
    [SerializeField]
    private Transform Trans_Inner;
    [SerializeField]
    private Transform thisTrans;
    [SerializeField]
    private GameObject thisGobj;
    /// <summary>
    /// Inverse original scale captured by SetItem; SetSize multiplies it by the requested size.
    /// </summary>
    Vector3 pScale;

    /// <summary>
    /// Index of the hat layer in sprites, or -1 when the hero has none.
    /// </summary>
    int STrans_Hat = -1;

    public void Init(Transform _parent)
    {
        thisTrans.SetParent(_parent);
        thisGobj.SetActive(false);
    }

    public void SetItem(UData_Hero_Item _item)
    {
        HeroRecruit_ChildHero hero = MonoSingleton<HeroInnerManager>.instance.GetHero(_item.GetHeroIdx());
        thisTrans.position = Vector3.zero;
        thisTrans.localScale = new Vector3(80, 80, 80);
        Trans_Inner.localPosition = hero.innerTransLocalPos;
        Trans_Inner.localScale = Vector3.one;
        STrans_Hat = -1; 
        for (int i = 0; i < hero.animDatas.Length; i++)
        {
            // Layers with zero alpha are skipped and their renderers turned off.
            if (hero.animDatas[i].color.a == 0)
            {
                sprites[i].enabled = false;
                continue;
            }
            sprites[i].sprite = hero.hgData[i].sprite;
            sprites[i].sortingOrder = hero.hgData[i].GetSpriteOrder();
            sprites[i].sortingLayerID = SortLayers.UI;
            sprites[i].transform.position = hero.hgData[i].wPos;
            sprites[i].transform.rotation = hero.hgData[i].rotation;
            sprites[i].transform.localScale = hero.hgData[i].wScale;

            if (hero.hgData[i].HIType == HeroItemType.Hat)
            {
                STrans_Hat = i;
            }
            sprites[i].enabled = true;
        }

        CustomizeItem tmpItem = _item.GetUsedItem(HeroItemType.Hat);
        if (STrans_Hat >= 0)
        {
            if (tmpItem != null)
            {
                sprites[STrans_Hat].sprite = tmpItem.sprite;
                // Adding 100 to the order puts the hat above the hero's other layers. The position
                // is the item's offset plus the parent's world position, scaled per axis by the
                // parent's world scale, with z fixed at 1; offset (0.1, 0.2), parent (1, 2) and
                // scale 2 give (2.2, 4.4, 1).
                sprites[STrans_Hat].sortingOrder = tmpItem.Order + 100;
                Vector3 tmpPos = tmpItem.LocPos + hero.hgData[STrans_Hat].parentWPos;
                sprites[STrans_Hat].transform.position = new Vector3(tmpPos.x * hero.hgData[STrans_Hat].parentWScale.x, tmpPos.y * hero.hgData[STrans_Hat].parentWScale.y, 1);
                sprites[STrans_Hat].transform.rotation = tmpItem.LocRotate;
                sprites[STrans_Hat].transform.localScale = new Vector3(tmpItem.LocScale.x * hero.hgData[STrans_Hat].parentWScale.x, tmpItem.LocScale.y * hero.hgData[STrans_Hat].parentWScale.y, 1);
            }
            else
            {
                // With no hat equipped the hero's own hat layer is hidden rather than left at its
                // default sprite.
                sprites[STrans_Hat].enabled = false;
            }
        }
        // Undoes the hero's original scale, so orgScale (2, 2) becomes 0.5 per axis.
        Trans_Inner.localScale = new Vector3(1f / hero.orgScale.x, 1f / hero.orgScale.y, 1);
        pScale = Trans_Inner.localScale;
        Trans_Inner.position = Vector3.zero;
        // Renderers past the hero's layers are disabled so that parts left over from a previously
        // shown hero do not remain visible.
        for (int i = hero.animDatas.Length; i < sprites.Length; i++)
        {
            sprites[i].enabled = false;
        }
        thisGobj.SetActive(true);
    }
    public void SetTrans(float _size, float _posY = -.5f)
    {
        Trans_Inner.localPosition = new Vector3(0, _posY, 0);
        thisTrans.localPosition = Vector3.zero;
        SetSize(_size);

    }
    public void SetSize(float _size)
    {
        // Both axes take pScale.x, so size 2 with pScale.x 0.5 gives a uniform scale of 1.
        Trans_Inner.localScale = new Vector3(_size * pScale.x, _size * pScale.x, 1);
    }
    public void Show()
    {
        thisGobj.SetActive(true);
    }
    public void Hide()
    {
        thisGobj.SetActive(false);
    }
    public void Block()
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            // Darkens every layer to 35% gray at full opacity; NonBlock restores white, and
            // SetColor sets any gray level.
            sprites[i].color = new Color(.35f, .35f, .35f, 1);
        }
    }
    public void NonBlock()
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].color = new Color(1, 1, 1, 1);
        }
    }
    public void SetColor(float _color)
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].color = new Color(_color, _color, _color, 1);
        }
    }
}
