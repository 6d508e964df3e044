/*
 * Builds and shows the achievements panel. On first open, PanelOn calls On. On scales the
 * sub-panels to the screen height, sizes the scroll area for every entry and spawns one
 * AchievementBox per entry stacked downward. PanelOn and PanelOff pair an Escape-key action push
 * and pop with hiding and restoring the lobby field. The shared sprites array supplies reward
 * icons to every box.
 */
using System.Collections.Generic;
using UnityEngine;
using UIAnimation;

public class AchievementManager : MonoSingleton<AchievementManager>
{
    [SerializeField] private GameObject Allpanel;
    [SerializeField] private RectTransform Background;
    [SerializeField] private RectTransform AchievePanel;
    [SerializeField] private RectTransform ScrollPanel;
    [SerializeField] private RectTransform ControlPanel;
    /// <summary>
    /// Row layout: the first box sits at y = -235 and each following one 187 + 20 = 207 lower.
    /// </summary>
    const float firstAnchoredY = -235f;
    const float height = 187f;
    const float interval = 20f;

    [SerializeField] private GameObject Box;
    [SerializeField] public Sprite[] sprites;

    private List<AchievementBox> boxes = new List<AchievementBox>();
    private bool isInit = false;

    /// <summary>
    /// Uses 1280 as the reference height. A canvas 1920 high gives ratio 1.5, so the scroll and
    /// control panels are scaled 1.5×.
    /// </summary>
    public void On()
    {
        RectTransform baseTrans = GetComponent<RectTransform>();


        float ratio = baseTrans.sizeDelta.y / 1280f;
        ScrollPanel.localScale = new Vector2(ratio, ratio);
        AchievePanel.sizeDelta = new Vector2(720, baseTrans.sizeDelta.y);
        // The background gets an extra 1.361 vertical stretch. Its sizeDelta is divided by the
        // same scale, so its on-screen size still equals the base rect.
        Background.localScale = new Vector2(ratio, ratio * 1.361f);
        Background.sizeDelta = new Vector2(baseTrans.sizeDelta.x / ratio, baseTrans.sizeDelta.y / (ratio * 1.361f));
        // The scroll content is tall enough for every row plus 300 of padding. For 10 entries that
        // is 207 × 10 + 300 = 2370.
        ScrollPanel.sizeDelta = new Vector2(ScrollPanel.sizeDelta.x, (height + interval) * AchievementData.instance.count + 300);
        ControlPanel.localScale = new Vector2(ratio, ratio);

        isInit = true;
        for (int i = 0; i < AchievementData.instance.count; i++)
        {
            boxes.Add(Instantiate(Box, new Vector3(0f, 0f), Quaternion.identity, ScrollPanel).GetComponent<AchievementBox>());
            boxes[i].Init(i);
            // Box i goes to y = -235 - 207·i, for example -235, -442, -649.
            boxes[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, firstAnchoredY - (height + interval) * i);
        }
    }

    public bool CheckAchievements()
    {
        int count = AchievementData.instance.Item.Length;

        for (int i = 0; i < count; i++)
        {
        }

        return false;
    }

    private bool CheckOneAchievement(AchievementType _type, int _count)
    {
        return false;
    }

    /// <summary>
    /// Each open pushes PanelOff onto the Escape stack, and PanelOff pops it. Opening twice without
    /// closing would push two actions.
    /// </summary>
    public void PanelOn()
    {
        Allpanel.gameObject.SetActive(true);
        SoundManager.instance.PlayOneShot(28);
        EscapeKey.instance.AddAction(new EventDelegate(PanelOff));

        LobbyManager.instance.HideFieldAndBackground();

        // Rows are built only once. Later opens reuse them and only scroll back to the top.
        if (!isInit)
            On();

        ScrollPanel.anchoredPosition = new Vector2(0f, 0f);
    }

    public void PanelOff()
    {
        Allpanel.gameObject.SetActive(false);

        EscapeKey.instance.RemoveAction();

        LobbyManager.instance.ShowFieldAndBackground();
    }
}
