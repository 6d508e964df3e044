/*
 * Scene singleton that only holds prefabs, an animator controller, item sprites, colours and
 * prisoner objects assigned in the inspector.
 */
using UnityEngine;

public class TempResManager : MonoSingleton<TempResManager>
{
    public GameObject ShadowPrefab;
    public GameObject GO_CharEffect;
    public GameObject Mummy;

    public RuntimeAnimatorController commonAnimController;

    public Sprite[] itemSprites;
    public Color[] itemAuraaColor;

    public GameObject[] Prisoners;
}
