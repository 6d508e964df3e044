/*
 * Kinds of heroes and of what they carry: how a hero joined the party, its grades (in-game and
 * saved), concept, body style, customize items and their grades, its special option, and the
 * lobby's deck orders and prison pulls. Saved or indexed values: CharType is drawn as
 * 0..count-1 (UData_Hero); SpecialOption and OptionType index the Option rows of the hero text,
 * and SpecialOption's Normal is the same "no option" as None (LVTestItem tests Normal where every
 * other reader tests None); DeckOrderType is saved as 0..5 in PlayerPrefs "OrderType";
 * PrisonPullType is the int that PrisonManager.ShowInfo gets from its four pull buttons.
 */

public enum HeroType
{
    Hero,
    HeroPrisoner,
    Prisoner,
}

public enum HeroGrade
{
    Normal,
    Rare,
    Hero,
    Legend,
}

public enum NewHeroGrade
{
    None,
    Normal,
    Special,
    Unique,
    Legend,
}

public enum HeroConcept
{
    Balance,
    Assassin,
    Tanker,
    Wizard,
    Ranger,
}

public enum CharType
{
    Base,
    LStyle,
    JStyle,
}

public enum HeroItemType
{
    None,
    Hat,
    Weapon,
    Etc,
}

public enum CustomizeGrade
{
    Base,
    Spacial,
    Unique,
    Legend,
}

public enum SpecialOption
{
    None,
    Normal = None,
    AttSpeed_50,
    AttSpeed_100,
    Att_15,
    Att_20,
    Att_25,
    Hp_15,
    Hp_20,
    Hp_25,
    DoubleShot,
    TripleShot,
    Splash,
    KnockBack,
    Dead_Heal,
    AssassinDeal,
    Blocking,
    CounterAttack,
    Buff_Trap,
    Buff_Att,
    Buff_Hp,
    MultyShot,
    Skill_Meteo,
    Skill_ArrowRain,
    Skill_Mummy,
    AddRange,
    Slow_5,
    Slow_10,
}

public enum OptionType
{
    A_Range,
    B_MSpd,
    I_Shield,
}

public enum DeckOrderType
{
    Cp = 0,
    Lv = 1,
    Att = 2,
    Hp = 3,
    Time = 4,
    Hero = 5,
}

public enum PrisonPullType
{
    Free = 0,
    Gold = 1,
    Gem_0 = 2,
    Gem_1 = 3,
}
