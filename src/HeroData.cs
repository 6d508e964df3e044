/*
 * Records a hero index and loads its prefab from Resources/Prefab/Character/Hero_<idx> when
 * constructed, logging an error if it is missing. NullData gives an empty record with index -1 and
 * no prefab.
 */
using UnityEngine;

[System.Serializable]
public class HeroData
{
    public int idx;
    public GameObject prefab;

    public HeroData(int _idx)
    {
        idx = _idx;
        prefab = Resources.Load<GameObject>("Prefab/Character/Hero_" + _idx);
        if (prefab == null || !prefab)
        {
            Debug.LogError("CharData : 프리팹이 존재하지 않음. : " + _idx);
        }
    }

    /// <summary>
    /// The bool argument is ignored. Any value produces the empty record.
    /// </summary>
    public HeroData(bool _isNull)
    {
        idx = -1;
        prefab = null;
    }

    public static HeroData NullData()
    {
        return new HeroData(true);
    }
}
