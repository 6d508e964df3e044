/*
 * Persistent singleton of monster data. GetItem indexes the array directly by position instead of
 * matching an idx field.
 */
using UnityEngine;

public class GetMonsData : MonoBehaviour
{
    public static GetMonsData instance;

    public MonsData[] Item;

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

    public MonsData GetItem(int _idx)
    {
        return Item[_idx];
    }
}
