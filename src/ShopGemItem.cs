/*
 * Gem shop entry that shows its gem amount from Info.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopGemItem : ShopItem
{
    [SerializeField]
    Text Text_GemCount;

    void Start()
    {
        Text_GemCount.text = Info.intValue.ToString();
    }

}
