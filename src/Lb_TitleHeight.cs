/*
 * On start, sizes this rect to one list row: Size.height times Lb_ListContent.height.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lb_TitleHeight : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        GetComponent<RectTransform>().sizeDelta = new Vector2(0, Size.height * Lb_ListContent.height);
    }
}
