/*
 * Progress by play: the earlier stages seeded as cleared, the last stage of chapter 1 (1-3) won
 * with three stars by the squad's own fights and the host's taps, whose stars lift the team to
 * level 3 in the lobby, which shows the endless mode's button; then the first clear of 2-1, the
 * first stage of a later chapter, opens the remove-ads offer.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class ProgressTests : GameFixture
{
    /// <summary>Host commands; a wait lets game time pass and then closes a first-time item popup, as the player would.</summary>
    static void Host(params string[] lines)
    {
        foreach (var line in lines)
        {
            if (!line.StartsWith("wait ")) { Program.Run(line); continue; }
            Wait(float.Parse(line.Substring(5), System.Globalization.CultureInfo.InvariantCulture));
            Program.Run("Description_Item.Close");
            Program.Run("Description_Skill.Close");
        }
    }

    static bool EndlessButtonShown()
    {
        var sub = Object.FindObjectOfType<SetSubBtn>();
        var item = (GameObject)typeof(SetSubBtn).GetField("UDG_Item", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sub);
        return item.activeInHierarchy;
    }

    [Fact]
    public void WinningTheLastStageOfChapterOneWithThreeStarsRaisesTheTeamToLevelThreeWhichShowsTheEndlessButton()
    {
        // The first eight stages cleared with three stars each and their stars seen in the lobby.
        Lobby(() =>
        {
            foreach (var s in new[] { 1, 2, 3, 4, 5, 6, 101, 102 }) UData_Stage.main.ClearStage(s / 100, s % 100, 3);
            UData_Stage.main.SetCheckingNewNOld();
        });
        Assert.Equal(2, UData_Info.main.GetTeamLevel());
        Assert.False(EndlessButtonShown());

        // Stage 1-3: the rune starts the wind that holds the plate down, both runes of the next room
        // lit in turn, and the last room's pattern area beaten.
        Host("StageDescription.PanelOn 1 3", "StageDescription.Btn_Start", "wait 4", "tap OBJ_FloorRune", "wait 6",
            "tap OBJ_Door", "wait 12", "tap OBJ_ERuneInner[0]", "wait 3", "tap OBJ_ERuneInner[1]", "wait 3",
            "tap OBJ_Door[1]", "wait 20");
        Assert.Equal(GameResult.Clear, GameSetting.result);
        Assert.Equal(3, UData_Stage.main.GetStage(1, 3).Star);

        // Back in the lobby, the star flight brings the team to level 3 and the endless button shows.
        Host("VictoryManager.Btn_Next", "wait 6");
        Assert.Equal("NewLobby", Engine.ActiveScene);
        Assert.Equal(27, UData_Stage.main.GetAllStar());
        Assert.Contains("Text_Lv: 3", Program.Texts());
        Assert.True(EndlessButtonShown());
    }

    [Fact]
    public void FirstClearOfChapterTwosFirstStageOpensTheRemoveAdsOffer()
    {
        // Chapters 0 and 1 cleared with three stars a stage (27, level 3) and the lobby tutorials done.
        PlayerPrefs.SetInt("tValue", 4);
        Lobby(() =>
        {
            foreach (var s in new[] { 1, 2, 3, 4, 5, 6, 101, 102, 103 }) UData_Stage.main.ClearStage(s / 100, s % 100, 3);
            UData_Stage.main.SetCheckingNewNOld();
        });

        Host("StageDescription.PanelOn 2 1", "StageDescription.Btn_Start", "wait 20", "tap OBJ_EndPoint", "wait 8");
        Assert.Equal(3, UData_Stage.main.GetStage(2, 1).Star);
        // 30 stars stay short of level 4, so back in the lobby the ad removal is offered.
        Host("VictoryManager.Btn_Next", "wait 6");
        Assert.True(MonoSingleton<RecommendedManager>.instance.isShow);
        Assert.Contains("Text_Item: Remove Ads", Program.Texts());
    }
}
