/*
 * Persistent singleton of object data. GetItem scans the first MaxCount entries for a matching idx
 * and falls back to the first entry when none matches.
 */
using UnityEngine;

public class GetObjData : MonoBehaviour
{
    public static GetObjData instance;

    public ObjData[] Item;

    public int MaxCount;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public ObjData GetItem(int _idx)
    {
        for (int i = 0; i < MaxCount; i++)
            if (Item[i].idx == _idx)
                return Item[i];

        return Item[0];
    }
}
