/*
 * Hands out pooled alert popups in turn; the index advances before use, so three items give 1, 2,
 * 0, 1.
 */
using UnityEngine;

public class LB_AlertPopups : MonoSingleton<LB_AlertPopups>  {
    int nowIdx = 0;

    [SerializeField]
    LB_Alert[] items;

    public LB_Alert GetItem() {
        nowIdx++;
        if (nowIdx >= items.Length) {
            nowIdx = 0;
        }

        return items[nowIdx];
    }
}
