/*
 * Inspector rows that describe each kind of bullet, kept by ImageResource and read by
 * BulletDirect, BulletParabola and BulletStraight: the sprite frames and their timing, size,
 * draw layer, hit and splash areas, knockback, and the hit and miss effect indices (below 0 plays
 * none). BulletFunc is a straight bullet's extra effect on hit; None adds nothing.
 */
using UnityEngine;

public enum BulletFunc
{
    None,
    Slow,
}

[System.Serializable]
public struct BulletDirectAttr
{
    public Sprite[] Sprites;
    public float SpriteDuration;
    public int[] DealIdxs;	// frames that deal the damage; null deals none
    public float Scale;
    public GO_ParticleLayer SortLayer;
    public int Order;
    public float WatchArea;
    public bool isSplash;
    public float AreaSize;
    public float knockbackForce;
    public int EffectIdx;
}

[System.Serializable]
public struct BulletParabolaAttr
{
    public Sprite[] Sprites;	// frames 0..4 over the flight
    public float Scale;
    public float Speed;
    public float GoUpSpeed;
    public float WatchArea;
    public bool isSplash;
    public float AreaSize;
    public float knockbackForce;
    public int EffectIdx;
    public int MissEffectIdx;
    public float EffectScale;	// 0 or less uses Scale
}

[System.Serializable]
public struct BulletStrightAttr
{
    public Sprite[] Sprites;
    public float SpriteDuration;
    public float Scale;
    public GO_ParticleLayer SortLayer;
    public int Order;
    public float Speed;
    public bool isSplash;
    public float AreaSize;
    public float knockbackForce;
    public int EffectIdx;
    public BulletFunc Func;
}
