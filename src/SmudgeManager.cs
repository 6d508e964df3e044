/*
 * Fixed ring of 50 corpse smudges created in Awake, on the pattern of HeroDieManager. GetItem
 * advances before returning, so the first call hands out slot 1, and slot 0 follows slot 49,
 * reusing a smudge even if it is still visible. GetVicinityItem finds the nearest smudge still
 * showing in a shown room within a range, or null. HideToMap hides every smudge of one map.
 */
using UnityEngine;

public class SmudgeManager : MonoSingleton<SmudgeManager>
{
    public const int Count = 50;
    private int nowIdx = 0;

    [SerializeField] private GameObject _prefab;
    private SmudgeItem[] Items = new SmudgeItem[Count];

    private void Awake()
    {
        for (int i = 0; i < Count; i++)
        {
            Items[i] = Instantiate(_prefab).GetComponent<SmudgeItem>();
            Items[i].Init(transform);
        }
    }

    public SmudgeItem GetItem()
    {
        nowIdx++;
        if (nowIdx >= Count)
            nowIdx = 0;

        return Items[nowIdx];
    }

    public SmudgeItem GetVicinityItem(Vector2 _pos, float _range)
    {
        SmudgeItem nearItem = null;
        float nearDistance = _range;
        for (int i = 0; i < Count; i++)
        {
            if (!Items[i].isActiveAndEnabled)
                continue;

            float distance = Vector2.Distance(_pos, Items[i].thisTrans.position);
            if (distance <= nearDistance)
            {
                nearItem = Items[i];
                nearDistance = distance;
            }
        }

        return nearItem;
    }

    public void HideToMap(int _mapIdx)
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
