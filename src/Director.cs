/*
 * Pools the objects that skills and traps play out in the stage: meteors, arrow rains, heals,
 * ice zones, bombs and falling stones, each made from its prefab. A Get hands out the first idle
 * item of its kind and makes one more when every item is busy, so overlapping skills and a
 * pattern area's many stones each get their own. AllHide_Bomb ends every bomb on a room change.
 */
using System.Collections.Generic;
using UnityEngine;

public class Director : MonoSingleton<Director>
{
    [SerializeField] private GameObject prefab_Meteor;
    [SerializeField] private GameObject prefab_ArrowRain;
    [SerializeField] private GameObject prefab_Heal;
    [SerializeField] private GameObject prefab_Ice;
    [SerializeField] private GameObject prefab_Bomb;
    [SerializeField] private GameObject prefab_Stone;

    private List<SkyDrop_Meteor> Meteors = new List<SkyDrop_Meteor>();
    private List<Direct_ArrowRain> ArrowRains = new List<Direct_ArrowRain>();
    private List<Direct_Heal> Heals = new List<Direct_Heal>();
    private List<Direct_Ice> Ices = new List<Direct_Ice>();
    private List<Direct_Bomb> Bombs = new List<Direct_Bomb>();
    private List<Direct_Stone> Stones = new List<Direct_Stone>();

    public SkyDrop_Meteor GetMeteor() { return GetItem(Meteors, prefab_Meteor); }
    public Direct_ArrowRain GetArrowRain() { return GetItem(ArrowRains, prefab_ArrowRain); }
    public Direct_Heal GetHealing() { return GetItem(Heals, prefab_Heal); }
    public Direct_Ice GetIce() { return GetItem(Ices, prefab_Ice); }
    public Direct_Bomb GetBomb() { return GetItem(Bombs, prefab_Bomb); }
    public Direct_Stone GetStone() { return GetItem(Stones, prefab_Stone); }

    public void AllHide_Bomb()
    {
        for (int i = 0; i < Bombs.Count; i++)
        {
            Bombs[i].EndBooom();
        }
    }

    T GetItem<T>(List<T> _items, GameObject _prefab) where T : DirectorItem
    {
        for (int i = 0; i < _items.Count; i++)
        {
            if (!_items[i].isActive)
                return _items[i];
        }

        T item = Instantiate(_prefab).GetComponent<T>();
        item.Init(transform);
        _items.Add(item);
        return item;
    }
}
