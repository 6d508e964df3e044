/*
 * Records an object index and class and loads the prefab from Resources/Prefab/Object/Object_<idx>
 * lazily on first access. The constructor only checks that the asset exists and logs an error if
 * it is missing. For index 7 the path is Prefab/Object/Object_7.
 */
using UnityEngine;

[System.Serializable]
public class ObjData
{
    public int idx;
    public ObjClass oClass;
    GameObject _prefab;
    public GameObject prefab
    {
        get
        {
            if (_prefab == null)
            {
                _prefab = Resources.Load<GameObject>("Prefab/Object/Object_" + idx.ToString());
            }

            return _prefab;
        }
    }

    public ObjData(int _idx, ObjClass _oClass)
    {
        idx = _idx;
        oClass = _oClass;
        _prefab = null;

        if (Resources.Load<GameObject>("Prefab/Object/Object_" + idx.ToString()) == null)
        {
            Debug.LogError("Object Data : 프리팹이 존재하지 않음. : " + idx);
        }
    }
}
