/*
 * Names for text codes that the scripts look up through LoadTextData. UI and TextData_UI are
 * codes of the UI text file (Get_UI, keyed by "code"); TextData_Common are positions in the
 * Common text file (Get_Common). Each value must exist in those files, and none may fall on a
 * code that the scripts use as a literal for another text.
 */

public enum UI
{
    recommendation_sale_info_133 = 133,
    card_special = 164,
    card_unique = 165,
    recommendation_heart1 = 166,
    recommendation_removeads1 = 167,
    recommendation_sales = 168,
    recommendation_text = 169,
    recommendation_text_1 = 170,
    recommendation_text_2 = 171,
    window_lottery_fail_item = 172,
    window_lottery_get_hero = 173,
}

public enum TextData_UI
{
    UDG_Floor = 174,
}

public enum TextData_Common
{
    UDG_FloorInfo = 102,
    UDG_floor = 106,
}
