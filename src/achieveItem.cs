/*
 * One achievement row of AchievementData, set in the inspector: its title and description text
 * codes (LoadTextData.Get_UI), its reward, and its stars. A rewardType of Each takes the reward
 * from the first star.
 */

[System.Serializable]
public struct achieveItem
{
    public int titleTextNum;
    public int descriptionTextNum;
    public AchievementRewardType rewardType;
    public int rewardCount;
    public achieveStar[] achieveStars;
}
