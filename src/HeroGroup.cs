/*
 * Forwards a clicked group index to HeroManager.SeletctGroup.
 */
using UnityEngine;
using UnityEngine.UI;


public class HeroGroup : MonoBehaviour
{
    public void SelectGroup(int _idx)
    {
        MonoSingleton<HeroManager>.instance.SeletctGroup(_idx);
    }
}
