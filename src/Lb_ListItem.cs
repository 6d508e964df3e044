/*
 * One clickable row of the stage list. Init parents the row, fills four labels from a
 * Robby_StageList, sets its height and vertical offset, and returns that height. Click hands the
 * stored record to Test_LobbyManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lb_ListItem : MonoBehaviour
{
    [SerializeField]
    RectTransform thisRect;

    [SerializeField]
    Text No;

    [SerializeField]
    Text Concept;
    [SerializeField]
    Text Title;
    [SerializeField]
    Text Date;

    Robby_StageList data;

    public float Init(int _idx, float _height, Transform parent, Robby_StageList _item)
    {
        this.transform.SetParent(parent);
        data = _item;
        No.text = _item.idx.ToString();
        Concept.text = GetConcept(_item.concept);
        Title.text = _item.title;
        Date.text = _item.date;

        thisRect.sizeDelta = new Vector2(0, GetHeight());
        thisRect.anchoredPosition = new Vector2(0, -_height);

        // The caller adds this value to its running offset for the next row.
        return GetHeight();
    }

    public float GetHeight()
    {
        return Size.height * Lb_ListContent.height;
    }

    public void Delete()
    {
        GameObject.Destroy(this.gameObject);
    }

    public void Click()
    {
        MonoSingleton<Test_LobbyManager>.instance.Seleted(data);
    }

    /// <summary>
    /// Maps concept codes 0 to 4 to fixed labels; any other code yields an empty label.
    /// </summary>
    public static string GetConcept(int a)
    {
        switch (a)
        {
            case 0: return "성";
            case 1: return "사막";
            case 2: return "얼음";
            case 3: return "용암";
            case 4: return "동굴";
            default: return string.Empty;
        }
    }
}
