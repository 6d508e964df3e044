/*
 * Keeps a fixed pool of ten aura effects parented under this object and hands them out in
 * rotation. Each call returns the next slot, so an 11th request reuses an aura that may still be
 * showing.
 */
using UnityEngine;

public class AuraManager : MonoSingleton<AuraManager>
{
    const int maxCount = 10;
    [SerializeField]
    private GameObject prefab;
    private CharAura[] Items = new CharAura[maxCount];

    int nowIdx = 0;

    private void Awake()
    {
        for (int i = 0; i < maxCount; i++)
        {
            Items[i] = Instantiate(prefab).GetComponent<CharAura>();
            Items[i].Init(transform);
        }
    }

    /// <summary>
    /// nowIdx is advanced before use, so the first call returns Items[1] and Items[0] only comes up
    /// on the tenth call.
    /// </summary>
    public CharAura GetItem()
    {
        nowIdx++;

        if (nowIdx >= maxCount)
            nowIdx = 0;

        return Items[nowIdx];
    }
}
