/*
 * Builds a fixed row of eleven page dots and colors them to show page count and current page. Init
 * must run once first, since SetNav touches all eleven slots.
 */
using UnityEngine;
using UnityEngine.UI;


public class SnapListNav : MonoBehaviour
{
    private readonly Color onColor = new Color(0.4509804f, 0.8156863f, 1);
    private readonly Color offColor = new Color(0.12941177f, 0.27058825f, 0.37254903f);

    [SerializeField]
    private GameObject prefab;

    [SerializeField]
    private Transform parent;

    private Image[] Image_Navs = new Image[11];

    public void Init()
    {
        for (int i = 0; i < 11; i++)
        {
            Image_Navs[i] = Instantiate(prefab).GetComponent<Image>();
            Image_Navs[i].transform.SetParent(parent);
            Image_Navs[i].transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// For showCount 3 and nowIndex 1, dots 0 to 2 show with dot 1 lit, and dots 3 to 10 hide.
    /// </summary>
    public void SetNav(int showCount, int nowIndex)
    {
        for (int i = 0; i < 11; i++)
        {
            if (showCount > i)
            {
                Image_Navs[i].gameObject.SetActive(true);
                if (nowIndex == i)
                {
                    Image_Navs[i].color = onColor;
                }
                else
                {
                    Image_Navs[i].color = offColor;
                }
            }
            else
            {
                Image_Navs[i].gameObject.SetActive(false);
            }
        }
    }
}
