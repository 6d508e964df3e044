/*
 * Fills one achievement row from its data entry and lays out its stars. Init reads the entry from
 * AchievementData by index. It writes the title and description, picks one of three row layouts
 * and sets the reward sprite from AchievementManager's shared sprite list. It then positions and
 * tints up to three star icons. Reward reads the same cached entry to work out which reward type
 * and amount apply.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementBox : MonoBehaviour
{
    [SerializeField] private RectTransform[] StarsTrans;
    [SerializeField] private Image[] StarsImg;
    [SerializeField] private Text Name;
    [SerializeField] private Text Description;
    [SerializeField] private Image RewardImg;
    [SerializeField] private Text RewardCount;
    [SerializeField] private Text NowCount;
    [SerializeField] private RectTransform NowCountFilled;
    [SerializeField] private GameObject ClearText;
    [SerializeField] private GameObject RewardBtn;
    [SerializeField] private GameObject Bar;
    const float Width = 317f;
    const float Height = 118f;
    const float HalfY = 25f;
    const float firstStarX = 60f;
    const float starXInterval = 80f;

    /// <summary>
    /// Set by Init and read again by Reward, so Init must run before Reward is used.
    /// </summary>
    achieveItem item;

    /// <summary>
    /// Each localized text may contain an "@" marker, which is filled with the first star's count.
    /// Exactly one of the reward button, clear text or progress bar groups ends up visible.
    /// </summary>
    public void Init(int _idx)
    {
        item = AchievementData.instance.GetItem(_idx);

        Name.text = LoadTextData.Get_UI(item.titleTextNum).Replace("@", item.achieveStars[0].count.ToString());
        Description.text = LoadTextData.Get_UI(item.descriptionTextNum).Replace("@", item.achieveStars[0].count.ToString());

        // The layout is chosen from the index alone. Indices 0, 3 and 6 get the reward button, 1
        // and 4 get the clear text, and 2 and 5 get the progress bar.
        if (_idx % 3 == 0) // Clear
        {
            RewardImg.gameObject.SetActive(true);
            RewardBtn.SetActive(true);
            ClearText.SetActive(false);
            Bar.SetActive(false);

            // With the Each type, every star carries its own reward, so the icon comes from the
            // first star. Otherwise the item-wide reward type is used. Either enum value is used
            // as an index into AchievementManager.sprites, which must be long enough.
            if (item.rewardType == AchievementRewardType.Each)
                RewardImg.sprite = AchievementManager.instance.sprites[(int)item.achieveStars[0].rewardType];
            else
                RewardImg.sprite = AchievementManager.instance.sprites[(int)item.rewardType];

            Text rewardText = RewardCount;
            string _rewardCount = "x " + item.rewardCount.ToString();
            RewardCount.text = _rewardCount;
            rewardText.text = _rewardCount;
        }
        else if (_idx % 3 == 1) // Cleared
        {
            RewardImg.gameObject.SetActive(false);
            RewardBtn.SetActive(false);
            ClearText.SetActive(true);
            Bar.SetActive(false);
        }
        else // Progress
        {
            RewardImg.gameObject.SetActive(true);
            RewardBtn.SetActive(false);
            ClearText.SetActive(false);
            Bar.SetActive(true);

            if (item.rewardType == AchievementRewardType.Each)
                RewardImg.sprite = AchievementManager.instance.sprites[(int)item.achieveStars[0].rewardType];
            else
                RewardImg.sprite = AchievementManager.instance.sprites[(int)item.rewardType];

            RewardCount.text = "x " + item.rewardCount.ToString();
            NowCount.text = (1) + " / " + item.achieveStars[0].count;
            // Only the right anchor moves, to 1/count of the width scaled by 0.99. For a goal of
            // 10 that gives 0.1 × 0.99 = 0.099. A count of zero divides a float by zero and yields
            // infinity.
            NowCountFilled.anchorMax = new Vector2((float)1 / item.achieveStars[0].count * 0.99f, NowCountFilled.anchorMax.y);
            // Zeroing offsetMax makes the right edge sit exactly on the new anchor, so the fill
            // width follows the ratio alone.
            NowCountFilled.offsetMax = new Vector2(0, 0);
        }

        StarSet(1, item.achieveStars.Length);
    }

    public void Reward()
    {
        AchievementRewardType rewardType;
        int rewardAmount;

        // The Each type takes its type and amount from the first star. Any other type takes the
        // item's own rewardType and rewardCount.
        if (item.rewardType == AchievementRewardType.Each)
        {
            rewardType = item.achieveStars[0].rewardType;
            rewardAmount = item.achieveStars[0].count;
        }
        else
        {
            rewardType = item.rewardType;
            rewardAmount = item.rewardCount;
        }

        switch (rewardType)
        {
            case AchievementRewardType.Gem:
            case AchievementRewardType.Gold:
            case AchievementRewardType.Medal:
            case AchievementRewardType.Shield:
            case AchievementRewardType.Key:
            default:
                break;
        }
    }

    /// <summary>
    /// Lays out _max stars, which must be at most 3 because StarsTrans and StarsImg are indexed up
    /// to 2. The first _now stars are lit.
    /// </summary>
    void StarSet(int _now, int _max)
    {
        // The stars are centred on x = 140 and spaced 80 apart. One star sits at 140, two at 100
        // and 180, three at 60, 140 and 220.
        switch (_max)
        {
            case 1:
                StarsTrans[0].anchoredPosition = new Vector2(140f, 59f);
                break;
            case 2:
                StarsTrans[0].anchoredPosition = new Vector2(100f, 59f);
                StarsTrans[1].anchoredPosition = new Vector2(180f, 59f);
                break;
            case 3:
                StarsTrans[0].anchoredPosition = new Vector2((firstStarX), 59f);
                StarsTrans[1].anchoredPosition = new Vector2(140f, 59f);
                StarsTrans[2].anchoredPosition = new Vector2(220f, 59f);
                break;
        }

        for (int i = 0; i < _max; i++)
        {
            StarsTrans[i].gameObject.SetActive(true);
            // Earned stars get their full colour. The rest are greyed to 30% brightness.
            if (i < _now)
                StarsImg[i].color = Color.white;
            else
                StarsImg[i].color = new Color(0.3f, 0.3f, 0.3f);
        }

        // Hides the unused star slots, so a row reused with fewer stars does not keep stale icons.
        for (int i = _max; i < 3; i++)
            StarsTrans[i].gameObject.SetActive(false);
    }
}
