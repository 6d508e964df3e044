/*
 * A serializable value holding a tile index, its sprite and an integer rotation angle.
 */
using UnityEngine;

[System.Serializable]
public struct TileData
{
    public int idx;
    public Sprite sprite;
    public int angle;

    public TileData(int _idx, Sprite _sprite, int _angle)
    {
        idx = _idx;
        sprite = _sprite;
        angle = _angle;
    }
}
