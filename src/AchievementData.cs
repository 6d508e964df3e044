/*
 * Holds the list of achievement entries as a single shared instance that survives scene loads, and
 * hands out entries by index. It also defines the per-star record of a count, a reward type and a
 * reward amount.
 */
using UnityEngine;

public class AchievementData : MonoBehaviour
{
    [SerializeField]
    public achieveItem[] Item;
    public int count;

    #region Singleton
    public static AchievementData instance;

    /// <summary>
    /// The first instance wins. Later copies destroy this component and return before overwriting
    /// instance.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(this);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this);

        // Cached once at startup. Code that lays out rows uses it, so later changes to Item will
        // not update it.
        count = Item.Length;
    }
    #endregion

    /// <summary>
    /// Does no bounds check. An index outside 0..count-1 throws IndexOutOfRangeException.
    /// </summary>
    public achieveItem GetItem(int _idx)
    {
        return Item[_idx];
    }
}

[System.Serializable]
public struct achieveStar
{
    public int count;
    public AchievementRewardType rewardType;
    public int rewardCount;

    public achieveStar(int _count, AchievementRewardType _rewardType, int _rewardCount)
    {
        count = _count;
        rewardType = _rewardType;
        rewardCount = _rewardCount;
    }
}
