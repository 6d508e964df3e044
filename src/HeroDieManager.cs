/*
 * Fixed ring of 35 death effects created in Awake. GetItem advances before returning, so the first
 * call hands out slot 1, and slot 0 follows slot 34, reusing items even if they are still visible.
 * AllHideToMap hides every item tagged with the given map.
 */
using UnityEngine;

public class HeroDieManager : MonoSingleton<HeroDieManager> {
    public const int Count = 35;
    private int nowIdx = 0;

    [SerializeField] private GameObject _prefab;
    private HeroDieItem[] Items = new HeroDieItem[Count];

    private void Awake()
    {
        for (int i = 0; i < Count; i++)
        {
            Items[i] = Instantiate(_prefab).GetComponent<HeroDieItem>();
            Items[i].Init(transform);
        }
    }

    public HeroDieItem GetItem()
    {
        nowIdx++;
        if (nowIdx >= Count)
            nowIdx = 0;

        return Items[nowIdx];
    }

    public void AllHideToMap(int _mapIdx)
    {
        for (int i = 0; i < Count; i++)
        {
            if (Items[i].nowMap == _mapIdx)
            {
                Items[i].Hide();
            }
        }
    }
}
