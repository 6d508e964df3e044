/*
 * Kinds used by the lobby: tutorial steps, the lucky wheel's sectors, shop products and offers,
 * gem log reasons, achievement rewards, the rewarded-ad medium and the text language. Fixed
 * values: TutorialType values below 18, and 23, index LobbyTutorial.Tutorial_LB_Btns, so the
 * button steps sit there and the other steps at 18..22 and from 24 (LobbyTutorial.PlayAction);
 * RandomPanType is the wheel's sector index (eight sectors); AchievementRewardType indexes
 * AchievementManager.sprites; AdMedia is cycled by value; LanguageType indexes
 * SettingPopup.HelpUrl and its names are the text folders and the saved "language".
 */

public enum TutorialType
{
    LB_Btn_Heros = 0,
    LB_Btn_Heros_Close = 1,
    LB_Btn_Prison = 2,
    LB_Btn_Prison_Close = 3,
    LB_Btn_HeroInfo_Close = 4,
    LB_Btn_HeroInfo_Gifts_0 = 5,
    LB_Btn_HeroInfo_Pick_Start = 6,
    LB_Btn_HeroInfo_Pick_Close = 7,
    LB_Btn_HeroInfo_Pick_List_Close = 8,

    Hero_BattleDeck_FirstSelect = 18,
    HeroInfo_Pick_Delay = 19,
    Gift_Delay = 20,
    Description_Gift = 21,
    HeroInfo_Pick_Skin_Equip = 22,
    Stage_1_4 = 24,
    Stage_1_5 = 25,
    DeckItem_Drag = 26,
}

public enum RandomPanType
{
    Hero_Rare = 0,
    Hero_Special = 1,
    Gem = 2,
    Gem2 = 3,
    Gold = 4,
    Gold2 = 5,
    GoldenPrison = 6,
    Present = 7,
}

public enum RecommendeType
{
    None,
    RemoveAds,
    UnlimitedHeart,
    BoostPack,
}

public enum ShopItemType
{
    none,
    gem_0,
    gem_1,
    gem_2,
    gem_3,
    gem_4,
    gem_5,
    gem_6,
    package_remove_ads,
    package_heart,
    package_boost,
    Facebook,
    Twitter,
}

public enum GemLogType
{
    Buy_Shop,
    Gain_DayBonus,
    Gain_FaceBook,
    Gain_Result,
    Gain_Twitter,
    RandomPan,
    Unlimited_Reward,
    Using_Continu,
    Using_Heart,
    Using_PickItem,
    Using_Prsion_3,
    Using_Prsion_4,
}

public enum AchievementRewardType
{
    Gem = 0,
    Gold = 1,
    Medal = 2,
    Shield = 3,
    Key = 4,
    Each = 5,
}

public enum AchievementType
{
}

public enum AdMedia
{
    UnityAds = 0,
}

public enum LanguageType
{
    ko = 0,
    en = 1,
    jp = 2,
    caa = 3,
    cab = 4,
    de = 5,
    fr = 6,
    es = 7,
    tr = 8,
    ru = 9,
    ct = 10,
}
