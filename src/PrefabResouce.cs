/*
 * Exposes the UI_HpBar prefab reference through the PrefabResouce singleton.
 */
using UnityEngine;

public class PrefabResouce : MonoSingleton<PrefabResouce>
{
    public GameObject UI_HpBar;
}
