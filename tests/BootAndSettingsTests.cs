/*
 * The boot from Intro into the lobby or, on a first launch, through IntroAnim into stage 0-1; the
 * lobby's star flight and team levels, its tutorials, the settings popup (language, sound, push,
 * sign-in, credits, cloud save) and the back key.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class BootAndSettingsTests : GameFixture
{
    /// <summary>
    /// Set by each Boot to the Intro of the scene it loads, and kept so that a later assert can
    /// still read its introAudio once the lobby is active.
    /// </summary>
    static Intro title;

    /// <summary>The boot as the player sees it: the title's animation events, then the lobby button.</summary>
    static void Boot()
    {
        Load("Intro");
        title = Object.FindObjectOfType<Intro>();
        Program.Call("Intro", "AnimTitle");
        Program.Call("Intro", "Checking");
        Wait(0.5f);
        Program.Call("Intro", "GoLobby");
        Wait(1f);
    }

    /// <summary>
    /// Finds the field on the object's runtime type, public or not, but not a private field
    /// declared on a base class. An unknown name makes GetField return null and the call throw
    /// NullReferenceException, and a wrong T throws InvalidCastException.
    /// </summary>
    static T F<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    /// <summary>
    /// True only if the named GameObject field of the scene's first T is active in the hierarchy,
    /// so a panel under an inactive parent counts as hidden. With no T in the scene, F throws.
    /// </summary>
    static bool PanelShown<T>(string field) where T : Component
    {
        return F<GameObject>(Object.FindObjectOfType<T>(), field).activeInHierarchy;
    }

    [Fact]
    public void ALaterLaunchReachesTheLobbyWithMusicAndReminders()
    {
        // The first-launch test shows that Boot writes First as 1; setting it beforehand makes
        // this boot a later launch, which goes to NewLobby instead of IntroAnim.
        PlayerPrefs.SetInt("First", 1);
        Boot();

        Assert.Equal("NewLobby", Engine.ActiveScene);
        Assert.Equal(1, PlayerPrefs.GetInt("GLogin", 0));
        Assert.Contains("Text_Lv: 1", Program.Texts());
        Assert.True(title.introAudio.isPlaying);
        Assert.True(SoundManager.instance.source[0].isPlaying);
        var reminders = UTNotifications.Manager.Instance.Scheduled;
        Assert.Equal(new[] { 999, 777 }, reminders.ConvertAll(n => n.Id).ToArray());
        // The precision of 3 compares the gap between the two reminders in days, rounded to three
        // decimal places.
        Assert.Equal(6, (reminders[1].Trigger - reminders[0].Trigger).TotalDays, 3);

        // The next launch, 164 h on, pays the return bonus once; the launch's second lobby does not.
        Assert.DoesNotContain("Daily bonus gems : 100", string.Join("|", Program.Texts()));
        Engine.Reset();
        UData_Info.isDayBonusChecking = false;
        // 164 hours is 6 days and 20 hours, so this second Boot runs as a launch that much later;
        // isDayBonusChecking is a static, so it is cleared by hand first.
        UnbiasedTime.Instance.Offset = System.TimeSpan.FromHours(164);
        Boot();
        Assert.Contains("Daily bonus gems : 100", string.Join("|", Program.Texts()));
        Assert.Equal(100, UData_Info.main.Gem);
        Load("NewLobby");
        Wait(1f);
        Assert.Equal(100, UData_Info.main.Gem);
    }

    [Fact]
    public void TheFirstLaunchPlaysTheIntroAnimationIntoStageOneOne()
    {
        Boot();
        Assert.Equal("IntroAnim", Engine.ActiveScene);
        Assert.Equal(1, PlayerPrefs.GetInt("First", 0));

        Wait(6f);
        Assert.Equal("Stage", Engine.ActiveScene);
        Assert.Equal(0, GameSetting.Now_ChapterIdx);
        Assert.Equal(1, GameSetting.Now_StageIdx);
        Assert.Equal(GameType.Base, GameSetting.gameType);
        Assert.Equal(1, UData_Stage.main.lastStageInfo.TryCount);
        // Assert.Single fails on an empty or longer list, so exactly one hero is delivered, and it
        // is hero 0.
        Assert.Equal(0, Assert.Single(Delivery.heroDeliverys).Item.GetHeroIdx());
    }

    [Fact]
    public void NewStarsFlyToTheTopBarAndRaiseTheTeamLevel()
    {
        // Stages 0-1 to 0-3 get three stars each and 0-4 gets two, 11 stars in all, still unseen.
        Lobby(() => { for (int st = 1; st <= 4; st++) UData_Stage.main.ClearStage(0, st, st < 4 ? 3 : 2); });
        Wait(0.1f);
        Assert.Contains("Text_Lv: 1", Program.Texts());
        Assert.False(PanelShown<TeamLevelInfo>("Panel"));

        Wait(4f);
        Assert.Equal(0, UData_Stage.main.GetCheckingNew());
        Assert.Contains("Text_Lv: 2", Program.Texts());
        Assert.True(PanelShown<TeamLevelInfo>("Panel"));
        Assert.Contains("Text_Level: 2", Program.Texts());
        // Level 2 starts at exactly 10 stars (9 gives level 1), so 11 stars shows 1 exp into level
        // 2: 11 - 10 = 1.
        Assert.Contains("Text_Exp: 1/17", Program.Texts());
        Assert.Contains("Text_HeroCount: x 4", Program.Texts());
    }

    [Fact]
    public void StarsCountOnlyOnceSeenAndTeamLevelsFollowTheThresholds()
    {
        Lobby();
        var stage = UData_Stage.main;
        var info = UData_Info.main;
        stage.ClearStage(0, 1, 2);
        // The lower second clear does not lower the first: two stars stay pending and none are yet
        // counted by GetAllStar.
        stage.ClearStage(0, 1, 1);
        Assert.Equal(2, stage.GetCheckingNew());
        Assert.Equal(0, stage.GetAllStar());
        // The better clear moves the two pending stars into the total and leaves only the added
        // third pending.
        stage.ClearStage(0, 1, 3);
        Assert.Equal(1, stage.GetCheckingNew());
        Assert.Equal(2, stage.GetAllStar());
        // Marking pending stars as seen gives 2 + 1 = 3 counted and none new.
        stage.SetCheckingNewNOld();
        Assert.Equal(3, stage.GetAllStar());
        Assert.Equal(0, stage.GetCheckingNew());

        // The pairs pin the table's edges: level 2 starts at exactly 10 stars, and 452 is the last
        // count at level 20, with 453 reaching maxLevel. Past the table, GetLevelExp gives
        // int.MaxValue.
        Assert.Equal(1, info.GetTeamLevel(9));
        Assert.Equal(2, info.GetTeamLevel(10));
        Assert.Equal(3, info.GetTeamLevel(41));
        Assert.Equal(20, info.GetTeamLevel(452));
        Assert.Equal(UData_Info.maxLevel, info.GetTeamLevel(453));
        Assert.Equal(int.MaxValue, info.GetLevelExp(21));
        Assert.Equal(3, info.GetMaxBattleDeck(1));
        Assert.Equal(8, info.GetMaxBattleDeck(6));
    }

    [Fact]
    public void LobbyTutorialsMoveOnOnlyByTapsWhereTheirHandPoints()
    {
        // Three stars on each of 0-1 to 0-3, marked as seen, make 1-4's tutorial the next one.
        Lobby(() => { for (int st = 1; st <= 3; st++) UData_Stage.main.ClearStage(0, st, 3); UData_Stage.main.SetCheckingNewNOld(); });
        Wait(1f);
        Assert.Equal(TutorialType.Stage_1_4, LobbyTutorial.instance.GetNowType());
        Assert.True(EscapeKey.instance.isStop);

        // Of the stage buttons only 0-4's, where the hand points, takes a tap: its panel opens.
        Program.Run("StageComposition.ShowStageSelect");
        // Button index 1 is stage 0-2, away from the hand, so tValue stays 0; index 3 is 0-4.
        Program.Run("tap LB_StageSelectBtn[1]");
        Assert.Equal(0, PlayerPrefs.GetInt("tValue", 0));
        Program.Run("tap LB_StageSelectBtn[3]");
        Assert.Contains("Text_Title: 1 - 4", Program.Texts());
        Assert.Equal(1, PlayerPrefs.GetInt("tValue", 0));
        Assert.False(LobbyTutorial.instance.isTutorialOn);
        Assert.False(EscapeKey.instance.isStop);
    }

    [Fact]
    public void ChangingTheLanguageReplaysTheBootInThatLanguage()
    {
        Lobby();
        Program.Call("SettingPopup", "PanelOn");
        Program.Call("SettingPopup", "Btn_Language");
        Program.Call("SettingPopup", "SetLanguage", "ko");
        Wait(0.1f);

        Assert.Equal("Intro", Engine.ActiveScene);
        Assert.Equal("ko", PlayerPrefs.GetString("language", ""));
        Assert.False(SoundManager.instance.source[0].isPlaying);
        // The replayed boot is driven without AnimTitle and without the half-second wait that Boot
        // has.
        Program.Call("Intro", "Checking");
        Program.Call("Intro", "GoLobby");
        Wait(1f);
        Assert.Equal("NewLobby", Engine.ActiveScene);
        // Returning to the lobby through Intro a second time still leaves a single SoundManager.
        Assert.Single(Object.FindObjectsOfType<SoundManager>());
        Program.Call("SettingPopup", "PanelOn");
        Assert.Contains("soundText: 켜짐", Program.Texts());

        // A name the game does not know falls back to English.
        Program.Call("SettingPopup", "SetLanguage", "xx");
        Assert.Equal("en", PlayerPrefs.GetString("language", ""));
        Assert.Equal("Loading...", LoadTextData.Get_UI(108));
    }

    [Fact]
    public void SoundPushAndSignInSettingsAreKept()
    {
        Lobby();
        Program.Call("SettingPopup", "PanelOn");
        Assert.Contains("soundText: On", Program.Texts());
        Assert.Contains("Text_Google: Google Play Logout", Program.Texts());

        Program.Call("SettingPopup", "Btn_Sound");
        // Sound is stored as 1 when off; the label and the muted music source follow it.
        Assert.Equal(1, PlayerPrefs.GetInt("Sound", 0));
        Assert.Contains("soundText: Off", Program.Texts());
        Assert.True(SoundManager.instance.source[0].mute);

        // Push is checked as a toggle from whatever state it starts in: one tap flips it and a
        // second restores it.
        bool push = UTNotifications.Manager.Instance.NotificationsEnabled();
        Program.Call("SettingPopup", "Btn_Push");
        Assert.NotEqual(push, UTNotifications.Manager.Instance.NotificationsEnabled());
        Program.Call("SettingPopup", "Btn_Push");
        Assert.Equal(push, UTNotifications.Manager.Instance.NotificationsEnabled());

        Program.Call("SettingPopup", "Btn_GooglePlay");
        Assert.False(GooglePlayManager.instance.isLogin);
        // The default of 1 makes this check fail if signing out never wrote the key.
        Assert.Equal(0, PlayerPrefs.GetInt("GLoginTrue", 1));
        Program.Call("SettingPopup", "PanelOn");
        Assert.Contains("Text_Google: Google Play", Program.Texts());
        Program.Call("SettingPopup", "Btn_GooglePlay");
        Assert.True(GooglePlayManager.instance.isLogin);

        Program.Call("SettingPopup", "PanelOn");
        Program.Call("SettingPopup", "Btn_Credit");
        Assert.True(PanelShown<SettingPopup>("credit"));
        Assert.True(Object.FindObjectOfType<Credit>().isActiveAndEnabled);
        // Closed, the credits open again.
        Program.Call("Credit", "Hide");
        Assert.False(PanelShown<SettingPopup>("credit"));
        Program.Call("SettingPopup", "Btn_Credit");
        Assert.True(Object.FindObjectOfType<Credit>().isActiveAndEnabled);
        Program.Call("SettingPopup", "OpenHelp");
        // Only the last URL opened is checked.
        Assert.EndsWith("english_help", Application.openedUrls[Application.openedUrls.Count - 1]);
    }

    [Fact]
    public void TheCloudKeepsASnapshotAndLoadsItOncePerHalfHour()
    {
        Lobby(() => UData_Stage.main.ClearStage(0, 1, 3));
        UData_Info.main.Gem = 40;
        Program.Call("SettingPopup", "Btn_SaveCloud");
        // Gems and the stage clears are both changed after the save, so the load must bring both
        // back.
        UData_Info.main.Gem = 5;
        UData_Stage.main.Items.Clear();

        Program.Call("SettingPopup", "Btn_LoadCloud");
        Wait(0.1f);
        Assert.Equal(40, UData_Info.main.Gem);
        Assert.True(UData_Stage.main.IsClearStage(0, 1));
        Assert.Contains("Text_Gem: 40", Program.Texts());
        Assert.NotEqual("", PlayerPrefs.GetString(SettingPopup.LoadCloud, ""));

        // A second load at once is refused with the wait message, and gems stay at 5.
        UData_Info.main.Gem = 5;
        Program.Call("SettingPopup", "Btn_LoadCloud");
        Assert.Equal(5, UData_Info.main.Gem);
        Assert.Contains(Program.Texts(), t => t.EndsWith("After a while it's possible."));
    }

    static void Escape()
    {
        // The tenth of a second lets the press be handled before the caller checks its effect.
        Engine.PressKey(KeyCode.Escape);
        Wait(0.1f);
    }

    static string Anim<T>() where T : Component
    {
        // The state name last set on the Animator in the thisAnim field of the scene's first T.
        return F<Animator>(Object.FindObjectOfType<T>(), "thisAnim").stateName;
    }

    [Fact]
    public void TheBackKeyClosesTheTopPanelThenOffersToQuit()
    {
        Lobby();
        Wait(1f);
        Program.Call("SettingPopup", "PanelOn");
        Assert.True(PanelShown<SettingPopup>("panel"));
        Escape();
        // The first press hides the open settings popup instead of offering to quit.
        Assert.Equal("Hide", Anim<SettingPopup>());
        Assert.False(PanelShown<Endpopup>("Panel"));

        EscapeKey.instance.isStop = true; // as while a tutorial or a spin runs
        Escape();
        Assert.False(PanelShown<Endpopup>("Panel"));
        EscapeKey.instance.isStop = false;
        Escape();
        Assert.True(PanelShown<Endpopup>("Panel"));
        Escape();
        Assert.Equal("Hide", Anim<Endpopup>());

        // Without ads, the quit offer is a plain confirm, and the back key cancels it.
        UData_Info.main.SetOnRemoveAds();
        Escape();
        Assert.Contains(Program.Texts(), t => t.EndsWith("Quit the game?"));
        // The end popup's animation is not set to Show, so only the plain confirm appears.
        Assert.NotEqual("Show", Anim<Endpopup>());
        Escape();
        // Count on EscapeKey, read by reflection, returns to 0 once the confirm is cancelled.
        Assert.Equal(0, F<int>(EscapeKey.instance, "Count"));
    }
}
