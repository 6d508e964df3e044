/*
 * On start, places this rect one list row below the top and makes it 0.795 of Size.height tall.
 */
using UnityEngine;

public class Lb_List : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -Size.height * Lb_ListContent.height);
        GetComponent<RectTransform>().sizeDelta = new Vector2(0, Size.height * 0.795f);
    }
}
