/*
 * Persistent singleton of hero data. GetItem scans the first MaxCount entries for a matching idx
 * and returns HeroData.NullData() when none matches.
 */
using UnityEngine;

public class GetCharData : MonoBehaviour
{
    public static GetCharData instance;

    public HeroData[] Item;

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

    public HeroData GetItem(int _idx)
    {
        for (int i = 0; i < MaxCount; i++)
            if (Item[i].idx == _idx)
                return Item[i];

        return HeroData.NullData();
    }
}
