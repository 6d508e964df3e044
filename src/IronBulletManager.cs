/*
 * Fixed pool of 100 bullets created in Awake. GetItem returns the first bullet with isUse false,
 * or bullet 0 when all are busy, in which case Play restarts that bullet. AllHide stops every
 * bullet still in flight.
 */
using UnityEngine;

public class IronBulletManager : MonoSingleton<IronBulletManager> {
    private const int maxCount = 100;

    [SerializeField] private GameObject prefab;

    private IronBullect[] Items = new IronBullect[maxCount];

    private void Awake() {
        for (int i = 0; i < maxCount; i++) {
            Items[i] = Instantiate(prefab).GetComponent<IronBullect>();
            Items[i].Init(transform);
        }
    }

    public IronBullect GetItem() {
        for (int i = 0; i < maxCount; i++) {
            if (!Items[i].isUse)
                return Items[i];
        }

        return Items[0];
    }

    public void AllHide() {
        for (int i = 0; i < maxCount; i++) {
            if (Items[i].isUse)
                Items[i].Hide();
        }
    }
}
