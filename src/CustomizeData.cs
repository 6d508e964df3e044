/*
 * Keeps one instance across scene loads and holds each hero's cosmetic item lists. Any later copy
 * removes its own component in Awake. GetInfo searches linearly by HeroIdx and returns null when
 * no entry matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomizeData : MonoBehaviour
{
    public static CustomizeData instance;

    public List<HCustomizeItems> Items;

    [HideInInspector] public int count;

    private void Awake()
    {
        if (instance != null) { Destroy(this); return; }
        else instance = this;

        DontDestroyOnLoad(this);

        // GetInfo loops up to this cached count, so entries added to Items after Awake are not
        // searched.
        count = Items.Count;
    }

    public HCustomizeItems GetInfo(int _idx)
    {
        for (int i = 0; i < count; i++)
        {
            if (Items[i].HeroIdx == _idx)
                return Items[i];
        }

        return null;
    }
}
