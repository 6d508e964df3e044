/*
 * Creates 20 warning markers under this object in Awake and hands them out in rotation, so the
 * 21st request reuses the oldest marker.
 */
using UnityEngine;

public class WarningManager : MonoSingleton<WarningManager>
{
    private const int maxCount = 20;

    [SerializeField]
    private GameObject prefab;

    public WarningItem[] items;

    private int nowIdx = 0;

    private void Awake()
    {
        this.items = new WarningItem[WarningManager.maxCount];
        for (int i = 0; i < WarningManager.maxCount; i++)
        {
            this.items[i] = Object.Instantiate<GameObject>(this.prefab).GetComponent<WarningItem>();
            this.items[i].Init(base.transform);
        }
    }

    public WarningItem GetItem()
    {
        // nowIdx advances before the read, so the first call returns items[1]; items[0] comes only
        // after the index wraps.
        this.nowIdx++;
        if (this.nowIdx >= WarningManager.maxCount)
        {
            this.nowIdx = 0;
        }
        return this.items[this.nowIdx];
    }
}
