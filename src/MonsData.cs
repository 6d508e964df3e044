/*
 * Records a monster index and loads its prefab from Resources/Prefab/Monster/Mons_<idx> lazily on
 * first access. The constructor only checks that the prefab exists.
 */
using UnityEngine;

[System.Serializable]
public class MonsData
{
    public int idx;
    /// <summary>
    /// Private and not marked for serialization, so Unity does not save it. It is filled in again
    /// on first access.
    /// </summary>
    GameObject _prefab;
    public GameObject prefab
    {
        get
        {
            if (_prefab == null)
            {
                _prefab = Resources.Load<GameObject>("Prefab/Monster/Mons_" + idx.ToString());
            }

            return _prefab;
        }
    }

    public MonsData(int _idx)
    {
        idx = _idx;
        _prefab = null;

        // Loads once just to log a missing prefab. The result is thrown away and the getter loads
        // it again later.
        if (Resources.Load<GameObject>("Prefab/Monster/Mons_" + idx.ToString()) == null)
        {
            Debug.LogError("Monster Data : 프리팹이 존재하지 않음. : " + idx);
        }
    }
}
