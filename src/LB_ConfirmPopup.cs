/*
 * Hands out pooled confirm popups in turn, advancing the index before use and wrapping to 0 at the
 * end.
 */
using UnityEngine;

public class LB_ConfirmPopup : MonoSingleton<LB_ConfirmPopup>  {
    int nowIdx = 0;

    [SerializeField]
    LB_Confirm[] items;

    public LB_Confirm GetItem() {
        nowIdx++;
        if (nowIdx >= items.Length) {
            nowIdx = 0;
        }

        return items[nowIdx];
    }
}
