/*
 * A singleton that survives scene loads and holds the hero configuration list and the base
 * constants used by HeroState.GetCP, under which a hero with HP 120 and DPS 12 rates exactly 25
 * CP. GetInfo and IsExsitIdx scan the list for the first matching HeroIdx.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroBaseInfo : MonoBehaviour
{
	public const float Base_HP = 120f;
	public const float Base_Dps = 12f;
	public const float Base_Cp = 25f;

    [HideInInspector]
	public int count;
	public List<HInfo> Items;

	public static HeroBaseInfo instance;

	void Awake ()
	{
		if (instance != null) {
			Destroy (this);
            return;
		}
		instance = this;
        DontDestroyOnLoad(this);// 씬이 넘어가도 삭제 되지 않게
		// Lookups only scan this cached count, so entries added to Items later are never found.
		count = Items.Count;
	
	}
    public HInfo GetInfo(int _idx)
    {
        for (int i = 0; i < count; i++)
        {
            if (Items[i].HeroIdx == _idx)
                return Items[i];
        }
        return null;
    }
    public bool IsExsitIdx(int _idx)
    {
        for (int i = 0; i < count; i++)
        {
            if (Items[i].HeroIdx == _idx)
                return true;
        }
        return false;
    }

}
