/*
 * The ids of the game's achievements and leaderboards on the game services, as GooglePlayManager
 * names them: one achievement for the first clear of stage 6 in each of chapters 1 to 15, the
 * team's total stars board and the endless dungeon's best score board. The ids registered with the
 * real services are not in this copy; these are the ids the services stand-in keeps records under.
 */

public static class GPGSIds
{
    public const string achievement___3 = "achievement___3";
    public const string achievement_5 = "achievement_5";
    public const string achievement_6 = "achievement_6";
    public const string achievement_7 = "achievement_7";
    public const string achievement_8 = "achievement_8";
    public const string achievement_9 = "achievement_9";
    public const string achievement_10 = "achievement_10";
    public const string achievement_11 = "achievement_11";
    public const string achievement_12 = "achievement_12";
    public const string achievement_13 = "achievement_13";
    public const string achievement_14 = "achievement_14";
    public const string achievement_15 = "achievement_15";
    public const string achievement_16 = "achievement_16";
    public const string achievement_17 = "achievement_17";
    public const string achievement_18 = "achievement_18";

    public const string leaderboard_stars = "leaderboard_stars";
    public const string leaderboard_unlimited = "leaderboard_unlimited";
}
