/*
 * Keeps a ring of 50 dust puffs made in Awake. GetItem advances the index before reading, so the
 * first call returns slot 1. It hands out the next slot whether or not that puff is still showing.
 * Hide puts out every puff, as Map.Hide does on a room change.
 */
using UnityEngine;

public class DropDustManager : MonoSingleton<DropDustManager>
{
    [SerializeField]
    private GameObject ptPrefab;
    const int MaxCount = 50;
    DropDust[] Items = new DropDust[MaxCount];
    int nowIdx = 0;

    private void Awake()
    {
        for (int i = 0; i < MaxCount; i++)
        {
            Items[i] = Instantiate(ptPrefab).GetComponent<DropDust>();
            Items[i].Init(transform);
        }
    }
    public DropDust GetItem()
    {
        ++nowIdx;
        if (nowIdx >= MaxCount)
        {
            nowIdx = 0;
        }

        return Items[nowIdx];
    }

    public void Hide()
    {
        for (int i = 0; i < MaxCount; i++)
        {
            Items[i].Hide();
        }
    }
}
