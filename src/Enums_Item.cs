/*
 * Kinds of the things a run hands out: pick-up items and skills, coins, and the stage's bonus
 * reward. ItemType's value indexes TempResManager.itemSprites and itemAuraaColor and
 * ContinuBtn.itemSprite, and its name is a PlayerPrefs key of the item and skill descriptions;
 * the order is that of the item codes (OBJ_BronzeItem 3..6, 10..16), with None, "no item", last.
 */

public enum ItemType
{
    Heart,
    Force,
    MoveSpeed,
    Shield,
    Skill_Meteor,
    Skill_ArrowRain,
    Skill_Heal,
    Skill_Summon,
    Skill_Teleporting,
    Skill_Ice,
    Skill_Bomb,
    None,
}

public enum SkillName
{
    None,
    Meteor,
    ArrowRain,
    Heal,
    Summon,
    Teleporting,
    Ice,
    Bomb,
}

public enum SkillType
{
    Attack,
    Functional,
    Heal,
}

public enum CoinType
{
    One,
    Five,
    Ten,
}

public enum Bonus
{
    Gold,
    Gem,
}
