/*
 * The lobby's shop, offers, hearts, rewarded video, free wheel, achievements and social rewards,
 * the economy rules they rest on (gold, gems, hearts and their refill clock), and the two debug
 * lobbies that ask the stage server (level test, server stage list).
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests here move the unbiased clock's offset and may change Setting.isDebug; Dispose puts both
/// back before the base cleanup.
/// </summary>
public class ShopAndDebugTests : GameFixture
{
    /// <summary>
    /// The panel is a named child of the singleton's transform, and only its own active flag is
    /// read, not whether its parents are active.
    /// </summary>
    static bool PanelOpen<T>(string panel) where T : MonoSingleton<T>
    {
        return MonoSingleton<T>.instance.transform.Find(panel).gameObject.activeSelf;
    }

    /// <summary>Runs frames, with real time passing, until a server's reply has been used.</summary>
    static void WaitFor(Func<bool> done)
    {
        // Up to 500 rounds of a 10 ms sleep plus a frame, about five seconds of real time; on
        // timeout it returns quietly and the asserts that follow report the failure.
        for (int i = 0; i < 500 && !done(); i++) { Thread.Sleep(10); Wait(Program.FrameTime); }
    }

    /// <summary>
    /// The same folder is served by StageServer and read again to compare the map each debug lobby
    /// received.
    /// </summary>
    static readonly string Stages = Path.Combine(UnityEngine.Resources.root, "Stage");

    static void WithStageServer(Action run)
    {
        // Port 0 has the system choose a free loopback port, which is released again before the
        // server binds it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using (var server = new StageServer(Stages, port))
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", server.Address);
            // The server address stays set only while run executes, and finally clears it even
            // when an assert inside run fails.
            try { run(); }
            finally { Environment.SetEnvironmentVariable("GAME_SERVER", null); }
        }
    }

    public override void Dispose()
    {
        UnbiasedTime.Instance.Offset = TimeSpan.Zero;
        Setting.isDebug = 0;
        base.Dispose();
    }

    [Fact]
    public void GemPackFromTheShopIsPaidOnlyWhenTheStorePays()
    {
        Lobby();
        Program.Call("MainButtons", "ShowShop");
        Assert.True(ShopManager.instance.isShow());
        var pack = ShopManager.instance.GetShopItem(ShopItemType.gem_2);
        Assert.True(pack.thisGobj.activeSelf);

        // With no PayNextPurchase the store does not pay, so the first tap adds no gems.
        pack.BuyitnowBtn();
        Assert.Equal(0, UData_Info.main.Gem);

        StoreStandIn.PayNextPurchase();
        pack.BuyitnowBtn();
        // A paid purchase adds exactly the pack's intValue gems, starting from zero.
        Assert.Equal(pack.Info.intValue, UData_Info.main.Gem);
        // Both the top bar and the open shop show the new count.
        Assert.Equal(2, Program.Texts().Count(t => t == "Text_Gem: " + pack.Info.intValue));
    }

    [Fact]
    public void HeartOfferLeadsToTheHeartPopupUnlessItIsBought()
    {
        Lobby();
        var offer = MonoSingleton<RecommendedManager>.instance;
        Assert.True(offer.Open(RecommendeType.UnlimitedHeart));
        Wait(0.5f);
        // Escape closes the heart offer, and the heart popup opens in its place.
        Engine.PressKey(KeyCode.Escape);
        Wait(0.1f);
        Assert.False(offer.isShow);
        Assert.True(PanelOpen<HeartConfirm>("Panel"));
        // Close and then Hide clear the heart popup before the offer is opened a second time.
        Program.Call("HeartConfirm", "Close");
        Program.Call("HeartConfirm", "Hide");

        Assert.True(offer.Open(RecommendeType.UnlimitedHeart));
        Wait(0.5f);
        StoreStandIn.PayNextPurchase();
        Program.Call("RecommendedManager", "BuyBtn");

        // Once bought, hearts are unlimited, the package's intValue gems are added, both panels
        // are closed, and the offer refuses to open again.
        Assert.True(UData_Info.main.IsHeartUnlimited());
        Assert.Equal(ShopManager.instance.GetTypeToInfo(ShopItemType.package_heart).intValue, UData_Info.main.Gem);
        Assert.False(offer.isShow);
        Assert.False(PanelOpen<HeartConfirm>("Panel"));
        Assert.False(offer.Open(RecommendeType.UnlimitedHeart));
    }

    [Fact]
    public void BoostPackGivesAGoldenTicketOnceADayAndOpensThePrison()
    {
        Lobby();
        Program.Call("MainButtons", "ShowShop");
        var boost = ShopManager.instance.GetShopItem(ShopItemType.package_boost);
        StoreStandIn.PayNextPurchase();
        boost.BuyitnowBtn();

        // One paid boost pack gives one golden ticket and its gems, opens the prison, and makes a
        // second boost pack unavailable.
        Assert.Equal(1, UData_Info.main.GPNumber);
        Assert.Equal(boost.Info.intValue, UData_Info.main.Gem);
        Assert.True(MonoSingleton<PrisonManager>.instance.isOpen);
        Assert.False(UData_Info.main.IsPossibleBoostPack());
    }

    [Fact]
    public void HeartsAreBoughtWithGemsOrTheShopOpensForGems()
    {
        Lobby();
        UData_Info.main.Heart = 0;
        // -1 serves as a marker, so that it is still -1 at the assert below shows no stage was
        // started.
        GameSetting.Now_StageIdx = -1;
        // 30 gems: a gem charge costs 25 and gives 3 hearts, leaving 30 - 25 = 5.
        UData_Info.main.GainGem(30, GemLogType.Buy_Shop);
        Program.Call("StageDescription", "PanelOn", "0", "4");
        Program.Call("StageDescription", "Btn_Start");
        // With no heart the stage does not start: the heart popup opens instead.
        Assert.True(PanelOpen<HeartConfirm>("Panel"));
        Assert.Equal(-1, GameSetting.Now_StageIdx);
        // A second later the scene is still NewLobby, so the start did not go through.
        Wait(1f);
        Assert.Equal("NewLobby", Engine.ActiveScene);

        Program.Call("HeartConfirm", "Charge_Gem");
        Assert.Equal(3, UData_Info.main.Heart);
        Assert.Equal(5, UData_Info.main.Gem);
        Assert.Contains("Text_Gem: 5", Program.Texts());

        // Short of gems: no heart, and the shop opens with its gem packs only.
        UData_Info.main.Heart = 0;
        // With 5 gems, short of the 25 needed, the charge is refused and the shop opens on gem
        // packs.
        Program.Call("HeartConfirm", "Charge_Gem");
        Assert.Equal(0, UData_Info.main.Heart);
        Assert.Equal(5, UData_Info.main.Gem);
        Assert.True(ShopManager.instance.isShow());
        Assert.True(ShopManager.instance.GetShopItem(ShopItemType.gem_0).thisGobj.activeSelf);
        Assert.False(ShopManager.instance.GetShopItem(ShopItemType.package_heart).thisGobj.activeSelf);
    }

    [Fact]
    public void WatchedVideoGivesAHeart()
    {
        Lobby();
        // One watched video adds one heart, taking 1 to 2.
        UData_Info.main.Heart = 1;
        Program.Call("HeartConfirm", "Charge_Ad");
        Wait(0.5f);
        Assert.Equal(2, UData_Info.main.Heart);

        // Opened over the stage panel for want of a heart, the popup closes once, so the back key
        // then closes the stage panel instead of offering to quit.
        UData_Info.main.Heart = 0;
        Program.Call("StageDescription", "PanelOn", "0", "4");
        Program.Call("StageDescription", "Btn_Start");
        Program.Call("HeartConfirm", "Charge_Ad");
        Wait(0.5f);
        Assert.Equal(1, UData_Info.main.Heart);
        Engine.PressKey(KeyCode.Escape);
        Wait(0.1f);
        // The Endpopup (the quit offer) stays closed, because the back key went to the stage
        // panel.
        Assert.False(PanelOpen<Endpopup>("Panel"));
    }

    [Fact]
    public void FreeWheelPaysOneSectorThenWaitsThreeHours()
    {
        Lobby();
        var info = UData_Info.main;
        // A week away: the wheel holds only a rare hero, 100 gems or gifts.
        info.FreeRewardTime = UnbiasedTime.Instance.Now().AddHours(-170);
        // Heroes, gold and the gift sum are captured before the spin so the reward can be told
        // apart.
        int heroes = UData_Hero.main.Items.Count, gold = info.Gold;
        Func<int> gifts = () => info.Present_book + info.Present_doll + info.Present_ceramics + info.Present_4leaf;

        Program.Call("RandomPan", "Open");
        Program.Call("RandomPan", "Btn_Spin");
        Wait(15f);
        // Exactly one of three outcomes holds: one new hero, exactly 100 gems, or gifts summing to
        // 10; gold and tickets stay unchanged.
        int paid = (UData_Hero.main.Items.Count == heroes + 1 ? 1 : 0) + (info.Gem == 100 ? 1 : 0) + (gifts() == 10 ? 1 : 0);
        Assert.Equal(1, paid);
        Assert.Equal(gold, info.Gold);
        Assert.Equal(0, info.GPNumber);
        // The texts are joined with "|" so a substring search can find the countdown, which sits
        // just under three hours.
        Assert.Contains("Text_FreeReward: 02:59:", string.Join("|", Program.Texts()));

        Program.Call("RandomPan", "Btn_ResultReward");
        Program.Call("RandomPan", "Open");
        Program.Call("RandomPan", "Btn_Spin");
        Wait(15f);
        // A second spin right after collecting pays nothing, so the rewards from both spins still
        // sum to one.
        Assert.Equal(1, (UData_Hero.main.Items.Count - heroes) + info.Gem / 100 + gifts() / 10);

        // Moving the clock three hours ahead makes the free reward available again.
        UnbiasedTime.Instance.Offset = TimeSpan.FromHours(3);
        Assert.True(info.CheckingFreeReward());
    }

    [Fact]
    public void AchievementsListEveryEntryAndTheLikeIsPaidOnce()
    {
        Lobby();
        Program.Call("AchievementManager", "PanelOn");
        // Every achievement shows its title with "@" replaced by the count of its first star tier.
        foreach (var item in AchievementData.instance.Item)
            Assert.Contains("Name: " + LoadTextData.Get_UI(item.titleTextNum).Replace("@", item.achieveStars[0].count.ToString()), Program.Texts());

        // Two taps on the like reward pay its gems only once; afterwards the shop hides it, while
        // the Twitter reward still shows.
        var like = ShopManager.instance.GetShopItem(ShopItemType.Facebook);
        like.BuyitnowBtn();
        like.BuyitnowBtn();
        Assert.Equal(like.Info.intValue, UData_Info.main.Gem);
        Program.Call("MainButtons", "ShowShop");
        Assert.False(like.thisGobj.activeSelf);
        Assert.True(ShopManager.instance.GetShopItem(ShopItemType.Twitter).thisGobj.activeSelf);
    }

    [Fact]
    public void HeartRefillCountsWholePeriodsAndKeepsTheRest()
    {
        Lobby();
        var info = UData_Info.main;
        // -1 with full hearts: no refill clock is running.
        Assert.Equal(-1, info.GetHeartRemainingSec());

        info.SpendHeart(3);
        // From the 3-heart cap, spending 3 leaves 0. After 3000 s one 2700 s period is done, so 1
        // heart is back and 2700 - 300 = 2400 s remain.
        UnbiasedTime.Instance.Offset = TimeSpan.FromSeconds(3000);
        info.CheckingHeartTime();
        Assert.Equal(1, info.Heart);
        Assert.InRange(info.GetHeartRemainingSec(), 2398, 2400);

        // The 2400 s left plus one more 2700 s period adds two hearts, capping at 3; the extra 10
        // s is spare.
        UnbiasedTime.Instance.Offset = TimeSpan.FromSeconds(3000 + 2400 + 2700 + 10);
        info.CheckingHeartTime();
        Assert.Equal(3, info.Heart);
        // GainHeart does not push hearts past the cap of 3.
        info.GainHeart(2);
        Assert.Equal(3, info.Heart);

        // Spent from full, the clock starts; set back, the wait is never longer than one period.
        info.SpendHeart(1);
        // With the clock moved back to zero, the remaining wait is held at one period, 2700 s,
        // rather than growing.
        UnbiasedTime.Instance.Offset = TimeSpan.Zero;
        info.CheckingHeartTime();
        Assert.InRange(info.GetHeartRemainingSec(), 2698, 2700);
        // Load reads back the saved count, so the spent heart was written: 3 - 1 = 2.
        info.Load();
        Assert.Equal(2, info.Heart);
    }

    [Fact]
    public void GemsAndGoldAreSpentOnlyWhenCoveredAndSaved()
    {
        Lobby();
        var info = UData_Info.main;
        info.GainGem(20, GemLogType.Buy_Shop);
        info.GainGold(40);
        // 25 gems against 20, and 41 gold against 40, are refused; the exact 40 gold is accepted.
        Assert.False(info.SpendGem(25, GemLogType.Using_Heart));
        Assert.False(info.SpendGold(41));
        Assert.True(info.SpendGold(40));
        info.GainGem(10, GemLogType.Buy_Shop);
        // After 10 more gems, 30 covers 25, leaving 5; Load shows the 5 gems and 0 gold were
        // saved.
        Assert.True(info.SpendGem(25, GemLogType.Using_Heart));

        info.Load();
        Assert.Equal(5, info.Gem);
        Assert.Equal(0, info.Gold);
    }

    [Fact]
    public void UnlimitedHeartsAreNeverSpent()
    {
        Lobby();
        var info = UData_Info.main;
        // With unlimited hearts, zero hearts still leaves the spend flag set and play allowed.
        info.SetOnHeartUnlimited();
        info.Heart = 0;
        info.SetHeartSpend(true);
        info.CheckingHeartSpend();
        Assert.True(info.IsHeartSpend);
        Assert.True(info.CheckingPlayGamePossible());
    }

    [Fact]
    public void LevelTestPlaysTheStageWithItsGeneratedSquadAndComesBack()
    {
        string map = null;
        WithStageServer(() =>
        {
            Load("LvTestLobby");
            // The lobby is ready once the server's reply has marked at least one hero item as in
            // use.
            WaitFor(() => LvTestChose.instance.Items.Any(i => i.isUse));
            // The squad's total power ("합계 전투력") as the lobby shows it.
            Assert.Matches("합계 전투력 : [1-9]", Program.Texts().First(t => t.StartsWith("Text_Desc: ")));
            Program.Run("InputField[1].set_text 4"); // stage 4 typed in; 0-4 takes the deck
            Program.Call("LvTest_StageManager", "StartStage");
            WaitFor(() => Engine.ActiveScene == "Stage");
            // The map is captured while the server is still running; it is checked after the
            // server has closed.
            map = GameSetting.mapXmlData;
        });
        Assert.Equal("Stage", Engine.ActiveScene);
        Assert.Equal(File.ReadAllText(Path.Combine(Stages, "Map_0_4.xml")), map);
        // Team level 1: three heroes replace the saved list, all in the battle deck, with their levels.
        Assert.Equal(3, UData_Hero.main.Items.Count);
        Assert.All(UData_Hero.main.Items, h => Assert.True(h.IsBattleDeck() && h.level > 0));
        Assert.Equal(3, MonoSingleton<HeroManager>.instance.AllCount());

        // GoHome from the test stage returns to LvTestLobby, not the normal lobby.
        Program.Call("GameManager", "GoHome");
        Wait(0.5f);
        Assert.Equal("LvTestLobby", Engine.ActiveScene);
    }

    [Fact]
    public void ServerStageListPlaysTheChosenStageAndComesBack()
    {
        string map = null;
        WithStageServer(() =>
        {
            Load("TestLobby");
            // The list fills from the server's reply; the row whose "No" text is "2" is clicked.
            WaitFor(() => UnityEngine.Object.FindObjectsOfType<Lb_ListItem>().Length > 0);
            UnityEngine.Object.FindObjectsOfType<Lb_ListItem>().First(r => r.transform.Find("No").GetComponent<Text>().text == "2").Click();
            Program.Call("Test_LobbyManager", "EnterStage");
            WaitFor(() => Engine.ActiveScene == "Stage");
            map = GameSetting.mapXmlData;
        });
        Assert.Equal("Stage", Engine.ActiveScene);
        // That row loads Map_0_3 and sets the chapter index to 2, with a squad of three.
        Assert.Equal(File.ReadAllText(Path.Combine(Stages, "Map_0_3.xml")), map);
        Assert.Equal(2, GameSetting.Now_ChapterIdx);
        Assert.Equal(3, MonoSingleton<HeroManager>.instance.AllCount());

        Program.Call("GameManager", "GoHome");
        Wait(0.5f);
        // GoHome goes back to TestLobby, the lobby the stage was entered from.
        Assert.Equal("TestLobby", Engine.ActiveScene);
    }
}
