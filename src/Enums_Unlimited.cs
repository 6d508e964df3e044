/*
 * Kinds used by the endless dungeon: the items a level-up slot can offer, the run upgrades, and
 * the currency of a floor reward.
 */

public enum UDG_SlotItemType
{
    None,
    S_ArrowRain,
    S_Bomb,
    S_Heal,
    S_Ice,
    S_Meteo,
    S_Mummy,
    S_Teleport,
    Item_Heart,
    Item_Shield,
    Item_Force,
    Gold,
    Gold_10,
    Gem_3,
    Gem_6,
    Gem_30,
    Soule_50,
    Soul_Plus,
    Soul_Good,
    Soul_Super,
    Hero,
}

public enum UDG_UpgradeType
{
    Up_HeroAtt,
    Up_HeroHp,
    Up_SkillLevel,
    Up_ScoreBonus,
    Up_SoulBonus,
    Up_SkillBlank,
    Up_HeroCount,
}

public enum RewardType
{
    Gem,
    Gold,
}
