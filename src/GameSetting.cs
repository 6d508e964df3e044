/*
 * The run's shared state. The lobby fills the stage, mode, missions, map XML and difficulty before
 * the Stage scene loads, and GameManager's Awake then calls Init, which marks the game as running
 * and builds the list of heroes a prison can free from the team level. StageManager sets the gold
 * range of one monster share, which GetDropGold rolls in, and the Set_ alerts of ShotAlertManager
 * report every counter to CheckShotAlertMission, which announces a mission the first time its
 * counter reaches the target.
 */
using UnityEngine;

public static class GameSetting
{
    /// <summary>
    /// True from Init in the Stage scene until GameManager.BackLobby; lobby refreshes are skipped
    /// while it is set.
    /// </summary>
    public static bool isGaming = false;
    /// <summary>
    /// Set while a tutorial or stop text holds the game.
    /// </summary>
    public static bool IsGameStop = false;

    public static GameType gameType = GameType.Base;
    public static GameResult result = GameResult.None;
    public static LobbyReturnType returnType = LobbyReturnType.None;

    /// <summary>
    /// Zero-based chapter; a stage above 10 is the chapter's boss room.
    /// </summary>
    public static int Now_ChapterIdx;
    public static int Now_StageIdx;
    /// <summary>
    /// Floors cleared in the endless dungeon; the floor being played is one more.
    /// </summary>
    public static int Now_UDG_Floor;
    /// <summary>
    /// Map concept 0 to 4, from the level XML.
    /// </summary>
    public static int Now_Concept;

    public static int HeroTeamLevel = 1;
    public static int StartHeroCount;

    /// <summary>
    /// Room index of the room shown, set by Map.Show.
    /// </summary>
    public static int nowMap;
    public static int startMap;
    public static int startPoint;

    /// <summary>
    /// Monster power scale of the stage or floor.
    /// </summary>
    public static float StageCPR = 1f;
    /// <summary>
    /// Number of gold shares in the stage: the monsters of gold groups and the boxes weighted by
    /// what they drop. The stage's drop gold is spread over them.
    /// </summary>
    public static float SumGold;
    public static int MinMonsGetGold;
    public static int MaxMonsGetGold;

    /// <summary>
    /// The stage's own level factors: monster hp and the damage heroes take, the monsters' added
    /// attack speed, and their attack range.
    /// </summary>
    public static float CustomLvD_Cpr = 1f;
    public static float CustomLvD_AttSpeed = 0f;
    public static float CustomLvD_Range = 1f;

    /// <summary>
    /// Three slots from the start, since the lobby fills them before Init runs.
    /// </summary>
    public static StageMission[] Missions = new StageMission[3];

    public static string mapXmlData;

    /// <summary>
    /// One entry per hero of HeroBaseInfo: its hero index when the team level releases it, else -1.
    /// SaveHeroListCount is the last index, so a prison draws from 0 to SaveHeroListCount.
    /// </summary>
    public static int[] SaveHeroList = new int[0];
    public static int SaveHeroListCount = -1;

    public static void Init()
    {
        isGaming = true;
        IsGameStop = false;

        int count = HeroBaseInfo.instance.count;
        SaveHeroList = new int[count];
        for (int i = 0; i < count; i++)
        {
            HInfo info = HeroBaseInfo.instance.Items[i];
            SaveHeroList[i] = info.ReleaseTeamLevel <= HeroTeamLevel ? info.HeroIdx : -1;
        }
        SaveHeroListCount = count - 1;
    }

    /// <summary>
    /// The stage data carries no level factors of its own, so each stage starts from the plain
    /// ones.
    /// </summary>
    public static void SetCustomLvd()
    {
        CustomLvD_Cpr = 1f;
        CustomLvD_AttSpeed = 0f;
        CustomLvD_Range = 1f;
    }

    /// <summary>
    /// Gold of one share, between MinMonsGetGold and MaxMonsGetGold inclusive. A monster and a box
    /// each count as one share in SumGold, so every kind gets the same roll.
    /// </summary>
    public static int GetDropGold(GO_CharType _type)
    {
        return Random.Range(MinMonsGetGold, MaxMonsGetGold + 1);
    }

    /// <summary>
    /// Each mission of this type whose target the value reaches is flagged and announced once,
    /// with its text and the count over the target.
    /// </summary>
    public static void CheckShotAlertMission(MissionType _type, int _value)
    {
        for (int i = 0; i < Missions.Length; i++)
        {
            if (Missions[i].check || Missions[i].GetType() != _type || _value < Missions[i].value)
                continue;

            Missions[i].check = true;
            MonoSingleton<ShotAlertManager>.instance.GetItem().Show(Missions[i].GetText(),
                StringMaker.Append(_value.ToString(), "/", Missions[i].value.ToString()));
        }
    }
}
