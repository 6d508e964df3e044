/*
 * The lobby's hero jobs, reached the way the game boots into NewLobby: browsing chapters, the
 * prison pulls, the battle deck and hero list, the hero info panel (gifts, an option's power,
 * sale) and the hat draw.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyHeroTests : GameFixture
{
    static UData_Info Info { get { return MonoSave<UData_Info>.main; } }
    static UData_Hero Heroes { get { return MonoSave<UData_Hero>.main; } }

    static bool Shown(string text) { return Program.Texts().Any(t => t.EndsWith(": " + text)); }

    static LB_Confirm Confirm() { return Object.FindObjectsOfType<LB_Confirm>().First(c => c.isShow); }

    [Fact]
    public void BrowsingChaptersMovesTheSelectionAndShowsTheChapter()
    {
        Lobby();
        for (int st = 1; st <= 3; st++) MonoSave<UData_Stage>.main.ClearStage(0, st, 1);
        // Its first tutorial done, the lobby takes swipes.
        PlayerPrefs.SetInt("tValue", 1);
        Load("NewLobby");
        // Swipes on the stage view: to the left, the next chapter (not past the last), then back.
        Program.Call("StageComposition", "ShowStageSelect");
        Program.Run("drag 900,360 300,360");
        Assert.Equal(1, UData_Stage.LastSelectedChapter);
        Assert.True(Shown("CHAPTER 2"));
        // At the end of its slide the chapter swiped away from is hidden.
        Wait(0.5f);
        Assert.False(StageComposition.instance.Items[0].gameObject.activeSelf);
        // On to the table's last chapter (3), where a further swipe stays, and back.
        for (int i = 0; i < 3; i++) Program.Run("drag 900,360 300,360");
        Assert.Equal(3, UData_Stage.LastSelectedChapter);
        Assert.True(Shown("CHAPTER 4"));
        for (int i = 0; i < 3; i++) Program.Run("drag 300,360 900,360");
        Assert.Equal(0, UData_Stage.LastSelectedChapter);
        Assert.True(Shown("CHAPTER 1"));

        // A tap on a locked stage only shakes it; one on an open stage shows its description.
        Program.Run("tap LB_StageSelectBtn[4]");
        Assert.False(Shown("1 - 5"));
        Program.Run("tap LB_StageSelectBtn[3]");
        Assert.True(Shown("1 - 4"));
    }

    [Fact]
    public void AFreePullRecruitsOneHeroAndSpendsTheCharge()
    {
        Lobby();
        int count = Heroes.GetCount();
        Program.Call("MainButtons", "ShowPrison");
        Program.Call("PrisonManager", "Btn_PrisonSave_0");
        Program.Call("PrisonBreaken", "Broken");
        Program.Call("PrisonBreaken", "EndBroken");
        Wait(1f);

        Assert.Equal(count + 1, Heroes.GetCount());
        Assert.Equal(0, Info.FreePrison);
        Assert.True(Shown(Heroes.Items[count].GetName()), string.Join("\n", Program.Texts()));
        // The recruit shows a CP in the range the pull's info gives.
        int cp = int.Parse(Program.Texts().First(t => t.StartsWith("Text_Cp: ")).Substring(9));
        Assert.InRange(cp, (int)(LevelDesing.RandomMinCp(1, PrisonPullType.Free) * 0.9f), (int)(LevelDesing.RandomMaxCpPlus(1, PrisonPullType.Free) * 1.1f));
    }

    [Fact]
    public void StartingHeroesKeepTheirPowerAcrossTwoStarts()
    {
        Lobby();
        var first = Heroes.Items.Select(h => h.GetValue() + " Lv." + h.level + " CP " + h.GetCp()).ToList();
        Engine.Reset();
        PlayerPrefs.Reload();
        Lobby();
        Assert.Equal(first, Heroes.Items.Select(h => h.GetValue() + " Lv." + h.level + " CP " + h.GetCp()));
        // At the bottom of the 52-92 range that team level 2 recruits.
        Assert.All(Heroes.Items, h => Assert.InRange(h.GetCp(), 52, 55));
    }

    static void Pull(string button)
    {
        Program.Call("PrisonManager", button);
        Program.Call("PrisonBreaken", "Broken");
        Program.Call("PrisonBreaken", "EndBroken");
    }

    [Fact]
    public void PullsAreChargedInTheirCurrencyAndRefusedWithoutItOrAtTheCap()
    {
        Lobby();
        int count = Heroes.GetCount();
        Program.Call("MainButtons", "ShowPrison");
        Info.FreePrison = 0;
        Info.Gold = Setting_Pull.Prison_1_Price - 1;
        Program.Call("PrisonManager", "Btn_PrisonSave_1");
        Assert.NotEqual(PrisonPullType.Gold, MonoSingleton<PrisonManager>.instance.NowPullType);

        Info.Gold = Setting_Pull.Prison_1_Price;
        Pull("Btn_PrisonSave_1");
        Assert.Equal(0, Info.Gold);
        Assert.Equal(count + 1, Heroes.GetCount());

        // A golden ticket pays the three-hero pull before gems do.
        Info.Gem = 140;
        Info.GPNumber = 1;
        Pull("Btn_PrisonSave_3");
        Assert.Equal(0, Info.GPNumber);
        Assert.Equal(140, Info.Gem);
        Pull("Btn_PrisonSave_3");
        Assert.Equal(0, Info.Gem);
        Assert.Equal(count + 7, Heroes.GetCount());

        while (Heroes.GetCount() < 120) Heroes.AddHero(0, 10000, NewHeroGrade.Normal);
        Info.FreePrison = 1;
        Program.Call("PrisonManager", "Btn_PrisonSave_0");
        Assert.Equal(PrisonPullType.Gem_1, MonoSingleton<PrisonManager>.instance.NowPullType);
        Assert.True(Confirm().isShow);
        Assert.True(Shown("120/120"));
    }

    [Fact]
    public void PullOddsFollowThePullTypeAndTheTeamLevel()
    {
        Lobby();
        var prison = MonoSingleton<PrisonManager>.instance;
        int normal = 0, start = Heroes.GetCount();
        Info.Gold = Setting_Pull.Prison_1_Price * 300;
        prison.NowPullType = PrisonPullType.Gold;
        for (int i = 0; i < 300; i++) prison.GetPull();
        for (int i = start; i < Heroes.GetCount(); i++) if (Heroes.Items[i].grade == NewHeroGrade.Normal) normal++;
        Assert.InRange(normal, 170, 230);
        // Only heroes released at team level 1 come out.
        Assert.All(Heroes.Items.Skip(start), h => Assert.True(HeroBaseInfo.instance.GetInfo(h.GetHeroIdx()).ReleaseTeamLevel <= 1));

        // Three-hero gem pulls: never Normal, and at most 2 of Unique or better.
        Info.Gem = 140 * 50;
        prison.NowPullType = PrisonPullType.Gem_1;
        for (int i = 0; i < 50; i++)
        {
            start = Heroes.GetCount();
            Assert.True(prison.GetPull());
            var got = Heroes.Items.Skip(start).ToList();
            Assert.Equal(3, got.Count);
            Assert.DoesNotContain(got, h => h.grade == NewHeroGrade.Normal);
            Assert.InRange(got.Count(h => h.grade >= NewHeroGrade.Unique), 0, 2);
        }
        Assert.False(prison.GetPull());
    }

    static void OpenHeroList()
    {
        Program.Run("MainButtons.ShowHeroes");
    }

    static string DeckCount() { return Program.Texts().First(t => t.StartsWith("Text_count: ")).Split('\n')[0]; }

    [Fact]
    public void TheHeroListSortsByTheChosenOrderAndKeepsIt()
    {
        Lobby();
        OpenHeroList();
        Assert.Equal("Text_count: 3/3", DeckCount());
        Program.Call("MyDeck", "ToggleChangeOrder");
        Assert.Equal(1, PlayerPrefs.GetInt("OrderType"));
        Assert.True(Shown(LoadTextData.Get_UI(16)));
        Assert.Equal(DeckOrderType.Lv, MyDeck.orderType);
    }

    [Fact]
    public void TheBattleDeckGrowsWithTheTeamLevel()
    {
        Lobby();
        var extra = Heroes.AddHero(3, 10000, NewHeroGrade.Special);
        OpenHeroList();
        var deck = MonoSingleton<BattleDeck>.instance;
        // Team level 1: three heroes fill the deck, so no empty slot takes a fourth.
        Assert.DoesNotContain(deck.Items, i => i.State == BattleDeckItem.BDeckState.Blank);
        MonoSingleton<LUI_HeroList>.instance.Close();

        for (int st = 1; st <= 4; st++) MonoSave<UData_Stage>.main.ClearStage(0, st, 3);
        MonoSave<UData_Stage>.main.SetCheckingNewNOld();
        Assert.Equal(2, Info.GetTeamLevel());
        OpenHeroList();
        Assert.Equal("Text_count: 3/4", DeckCount());
        // Its card, last of the four in the list, dragged onto the empty fourth slot.
        Assert.Same(extra, MonoSingleton<MyDeck>.instance.Items[3].HeroData);
        Program.Run("drag DeckItem[3] BattleDeckItem[3]");
        Assert.True(extra.IsBattleDeck());
        Assert.Equal("Text_count: 4/4", DeckCount());
    }

    [Fact]
    public void TheDeckTutorialTakesTheFreeRecruitOntoTheEmptySlot()
    {
        Lobby(() =>
        {
            for (int st = 1; st <= 4; st++) MonoSave<UData_Stage>.main.ClearStage(0, st, 3);
            MonoSave<UData_Stage>.main.SetCheckingNewNOld();
        });
        Wait(3f);
        // Only a kind new to the deck fits the empty slot, so the prison offers none of the deck's kinds.
        Assert.DoesNotContain(Heroes.Items, h => h.IsBattleDeck() && HeroBaseInfo.instance.GetInfo(h.GetHeroIdx()).ReleaseTeamLevel <= Info.GetTeamLevel());
        // A tap on a lobby button the hand does not point at (disabled) does nothing; then taps on
        // the buttons it points at, each after its own method call.
        Assert.Equal(TutorialType.LB_Btn_Prison, LobbyTutorial.instance.GetNowType());
        Program.Run("tap LB_Button[0]");
        Assert.Equal(0, LobbyTutorial.instance.nowStep);
        foreach (var line in new[] { "MainButtons.ShowPrison", "tap LB_Button[2]", "wait 1", "PrisonManager.Btn_PrisonSave_0",
            "tap LB_Button[9]", "PrisonBreaken.Broken", "PrisonBreaken.EndBroken", "wait 2",
            "MainButtons.ShowHeroes", "tap LB_Button[0]", "wait 1" }) Program.Run(line);
        Assert.Equal(TutorialType.DeckItem_Drag, LobbyTutorial.instance.GetNowType());
        var recruit = Heroes.Items.Last();
        Program.Run("drag DeckItem[" + System.Array.FindIndex(MonoSingleton<MyDeck>.instance.Items, c => c.HeroData == recruit) + "] BattleDeckItem[3]");
        Assert.True(recruit.IsBattleDeck());
        Assert.Equal("Text_count: 4/4", DeckCount());
        Assert.Equal(TutorialType.LB_Btn_Heros_Close, LobbyTutorial.instance.GetNowType());
    }

    static UData_Hero_Item OpenInfo(UData_Hero_Item hero = null)
    {
        OpenHeroList();
        var card = MonoSingleton<MyDeck>.instance.Items.First(c => hero == null || c.HeroData == hero);
        card.OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
        return card.HeroData;
    }

    [Fact]
    public void AGiftRaisesClosenessUpToTheCap()
    {
        Lobby();
        var hero = OpenInfo();
        Assert.True(Shown(hero.GetConceptName()));
        Info.Present_book = 2;
        Program.Call("HeroInfoManager", "Btn_Present");
        Program.Call("HeroInfoManager", "Gift", "0");
        Wait(2f);
        int book = HeroBaseInfo.instance.GetInfo(hero.GetHeroIdx()).present_book;
        Assert.Equal(book, (int)hero.closeness);
        Assert.Equal(1, Info.Present_book);
        Assert.True(Shown(book + "/100"));

        hero.closeness = 100 - 1;
        Assert.Equal(1, hero.Gift(0));
        Assert.Equal(100, hero.closeness);
        Info.Present_doll = 1;
        Assert.Equal(0, hero.Gift(1));
        Assert.Equal(1, Info.Present_doll);
        Assert.Equal(0, hero.Gift(0));
    }

    static float Dps() { return float.Parse(Program.Texts().First(t => t.StartsWith("Text_DPS: ")).Substring(10)); }

    [Fact]
    public void AnAttackOptionRaisesTheDpsTheHeroInfoShows()
    {
        Lobby();
        var plain = Heroes.AddHero(3, 20000, NewHeroGrade.Unique);
        var strong = Heroes.AddHero(3, 20000, NewHeroGrade.Unique, SpecialOption.Att_20);
        OpenInfo(plain);
        float dps = Dps();
        OpenInfo(strong);
        Assert.Equal(dps * 1.2f, Dps(), 1);
    }

    [Fact]
    public void ExperienceRaisesTheLevelAndCombatPower()
    {
        Lobby();
        var hero = Heroes.AddHero(3, 20000, NewHeroGrade.Unique);
        int level = hero.level, cp = hero.GetCp();
        hero.SetExp(UData_Hero_Item.GetMaxExp(level));
        Assert.Equal(level + 1, hero.level);
        Assert.Equal(0, hero.exp);
        Assert.True(hero.GetCp() > cp);
    }

    [Fact]
    public void SellingAHeroPaysItsPriceAndRemovesIt()
    {
        Lobby();
        Heroes.AddHero(4, 30000, NewHeroGrade.Unique);
        var hero = OpenInfo();
        int gold = Info.Gold, count = Heroes.GetCount(), price = hero.GetSellHero_Price();
        Assert.Equal(4, hero.GetHeroIdx());
        Assert.True(price > 0);
        Program.Call("HeroInfoManager", "SellHero");
        Assert.Equal(count, Heroes.GetCount());
        Confirm().Btn_Ok();
        Assert.Equal(gold + price, Info.Gold);
        Assert.Equal(count - 1, Heroes.GetCount());
        Assert.True(Shown((count - 1) + "/120"));
    }

    [Fact]
    public void AHatDrawIsPaidOwnedAndEquipped()
    {
        Lobby();
        var hero = OpenInfo();
        int price = hero.PItem_GoldPrice();
        Info.Gold = price;
        Program.Call("HeroInfoManager", "ShowPickItem");
        Program.Call("HeroSkinSlot", "StartSlot_Gold");
        Program.Call("HeroSkinSlot", "FastSlotResult");
        Wait(2f);
        Assert.Equal(0, Info.Gold);
        Assert.Equal(1, hero.PItem_TotalPick());
        Program.Call("HeroSkinSlot", "Equip");
        Assert.NotEqual(0, hero.GetUsedItemIdx(HeroItemType.Hat));
        Assert.NotNull(hero.GetHItemInfo(HeroItemType.Hat, hero.GetUsedItemIdx(HeroItemType.Hat)));

        // Without the price nothing is drawn: gold shows an alert, gems open the shop.
        Program.Call("HeroSkinSlot", "StartSlot_Gold");
        Info.Gem = 9;
        Program.Call("HeroSkinSlot", "StartSlot_Gem");
        Wait(4f);
        Assert.Equal(1, hero.PItem_TotalPick());
        Assert.Equal(9, Info.Gem);

        // The hat list counts the owned hats and puts the base hat back on.
        Program.Call("HeroSkinSlot", "Close");
        Program.Call("HeroInfoManager", "OpenSkinList");
        Assert.True(Shown("2/19"));
        Program.Call("CollectItem", "Used");
        Assert.Equal(0, hero.GetUsedItemIdx(HeroItemType.Hat));
    }
}
