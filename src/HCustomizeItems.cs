/*
 * Cosmetic items for one hero, in three lists by slot type, where index 0 of each list is the base
 * item. Lookups return null instead of throwing for an unknown type, a missing list or an index
 * out of range.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HCustomizeItems
{
    public string TempName;
    public HeroItemType tempSelectCType;
    public int tempSelectCIdx;

    public int HeroIdx;

    public List<CustomizeItem> HatItems = new List<CustomizeItem>();
    public List<CustomizeItem> Weapon = new List<CustomizeItem>();
    public List<CustomizeItem> Etc = new List<CustomizeItem>();

    /// <summary>
    /// The name becomes "Hero_" plus the index, and the selected item index starts at -1.
    /// </summary>
    public HCustomizeItems(int _idx)
    {
        HeroIdx = _idx;

        TempName = "Hero_" + _idx.ToString();
        tempSelectCIdx = -1;
    }

    /// <summary>
    /// IsExist runs first, so the index 0 access always has a non-empty list.
    /// </summary>
    public CustomizeItem GetBaseItem(HeroItemType _type)
    {
        if (!IsExist(_type))
            return null;

        switch (_type)
        {
            case HeroItemType.Hat:
                return HatItems[0];
            case HeroItemType.Weapon:
                return Weapon[0];
            case HeroItemType.Etc:
                return Etc[0];
        }

        return null;
    }

    /// <summary>
    /// False for a null or empty list, or for any type other than Hat, Weapon or Etc.
    /// </summary>
    public bool IsExist(HeroItemType _type)
    {
        switch (_type)
        {
            case HeroItemType.Hat:
                if (HatItems == null || HatItems.Count == 0)
                    return false;
                break;
            case HeroItemType.Weapon:
                if (Weapon == null || Weapon.Count == 0)
                    return false;
                break;
            case HeroItemType.Etc:
                if (Etc == null || Etc.Count == 0)
                    return false;
                break;
            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// The catch turns an out-of-range index or a null list into null.
    /// </summary>
    public CustomizeItem GetItem(HeroItemType _type, int _itemIdx)
    {
        try
        {
            switch (_type)
            {
                case HeroItemType.Hat:
                    return HatItems[_itemIdx];
                case HeroItemType.Weapon:
                    return Weapon[_itemIdx];
                case HeroItemType.Etc:
                    return Etc[_itemIdx];
            }
            return null;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Same guards as GetItem; a found item may still return a null sprite.
    /// </summary>
    public Sprite GetItemSprite(HeroItemType _type, int _itemIdx)
    {
        try
        {
            switch (_type)
            {
                case HeroItemType.Hat:
                    return HatItems[_itemIdx].sprite;
                case HeroItemType.Weapon:
                    return Weapon[_itemIdx].sprite;
                case HeroItemType.Etc:
                    return Etc[_itemIdx].sprite;
            }
            return null;
        }
        catch
        {
            return null;
        }
    }
}
