/*
 * Stage art shared by index: the digit sprites 0-9 that countdowns, damage numbers and result
 * counters draw with, and the three bullet attribute tables, one row per bullet type, that
 * BulletDirect, BulletParabola and BulletStraight read when they are fired.
 */
using UnityEngine;

public class ImageResource : MonoSingleton<ImageResource>
{
    public Sprite[] Numbers;

    [SerializeField] private BulletDirectAttr[] DirectItems;
    [SerializeField] private BulletParabolaAttr[] ParabolaItems;
    [SerializeField] private BulletStrightAttr[] StrightItems;

    public BulletDirectAttr GetDirectItem(int _type)
    {
        return DirectItems[_type];
    }

    public BulletParabolaAttr GetParabolaItem(int _type)
    {
        return ParabolaItems[_type];
    }

    public BulletStrightAttr GetStrightItem(int _type)
    {
        return StrightItems[_type];
    }
}
