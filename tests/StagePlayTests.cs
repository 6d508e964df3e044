/*
 * Playing a stage, from the lobby's start button to the victory screen: the squad coming out of
 * the start room, taps that move it, a skill dragged onto the field, doors, boxes and prison cages,
 * the end gate with its stars and first-clear bonus, the tutorial chain 0-1 to 0-3 with its
 * hands, and the first-time item popup. Attack hits come from animation clips that no prefab here
 * holds, so a blow is dealt through the unit's own ReceiveDamage, as the hit frame would.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class StagePlayTests : GameFixture
{
    static void Play(int chapter, int stage)
    {
        StartRun(chapter, stage, GameType.Base);
        Wait(2f);
    }

    static Map Room { get { return StageManager.instance.NowMap(); } }

    static T Obj<T>(int map, int idx) where T : Component { return StageManager.instance.map[map].objItem[idx].GetComponent<T>(); }

    static void Hit(GO target) { target.go_State.ReceiveDamage(HeroManager.instance.GetHero(0), 100000); }

    static void ClearRoom()
    {
        foreach (var g in Room.monsGroupItem.Values)
            foreach (var m in g.GetComponentsInChildren<GO_Character>().Where(c => c.Discern == GO_Discern.Enemy)) Hit(m);
        Wait(1f);
    }

    static PointerEventData At(Vector2 world) { return new PointerEventData { position = Camera.main.WorldToScreenPoint(world), pointerId = -1 }; }

    static void Tap(Vector2 world)
    {
        ((IPointerDownHandler)GestureManager.instance).OnPointerDown(At(world));
        GestureManager.instance.OnPointerUp(At(world));
    }

    /// <summary>Taps a map cage (a plain one, as its prefab is) and breaks it.</summary>
    static void Free(OBJ_Prison cage)
    {
        cage.pType = PrisonType.Bonus;
        cage.Interaction(GO_InteractionType.TouchUse, null);
        Hit(cage);
        Wait(1f);
    }

    /// <summary>The host's tap on an object or a spot of the field, where the screen shows it.</summary>
    static void TapScreen(string what) { Program.Run("tap " + what); Wait(1f); }

    static string OnScreen(Vector2 world) { Vector2 p = Camera.main.WorldToScreenPoint(world); return p.x + "," + p.y; }

    /// <summary>The tap on a gate's touch area, which no prefab here carries, reaches it as this call.</summary>
    static void Enter(GO_EventObj gate) { gate.Interaction(GO_InteractionType.TouchUse, null); Wait(5f); }

    [Fact]
    public void NormalStageBringsTheDeckOutOfTheStartRoomAndRecordsTheTry()
    {
        Play(0, 4);
        var hm = HeroManager.instance;
        Assert.Equal(Delivery.heroDeliverys.Count, hm.AllCount());
        Assert.True(hm.AllCount() > 0);
        for (int i = 0; i < hm.AllCount(); i++)
        {
            Assert.True(hm.GetHero(i).isShow);
            Assert.True(Vector2.Distance(hm.GetHeroPosition(i), Obj<Transform>(0, 0).position) < 4f);
        }
        Assert.Equal(0, GameSetting.nowMap);
        Assert.True(StageManager.instance.map[0].gameObject.activeSelf);
        Assert.False(StageManager.instance.map[1].gameObject.activeSelf);
        Assert.Equal(1, UData_Stage.main.GetStage(0, 4).TryCount);
    }

    [Fact]
    public void TapOnTheFloorWalksTheSelectedSquadThere()
    {
        Play(0, 4);
        ClearRoom();
        Tap(new Vector2(0, -1.5f));
        Wait(3f);
        var hm = HeroManager.instance;
        for (int i = 0; i < hm.AllCount(); i++)
            Assert.True(Vector2.Distance(hm.GetHeroPosition(i), new Vector2(0, -1.5f)) < 1.5f);
    }

    [Fact]
    public void SkillDraggedOntoMonstersIsCastAndEmptiesItsSlot()
    {
        Play(0, 4);
        SkillsManager.instance.AddSkill(SkillName.Meteor);
        var btn = SkillsManager.instance.skillBtns[0];
        Assert.True(btn.isSeamSkill(SkillName.Meteor));
        var target = (Vector2)Room.monsGroupItem.Values.SelectMany(g => g.GetComponentsInChildren<GO_Character>()).First().transform.position;
        btn.OnPointerDown(At(target));
        btn.OnPointerExit(At(target));
        btn.OnPointerUp(At(target));
        Assert.False(btn.isExist());
        Wait(2f);
        Assert.Equal(1f, Time.timeScale);
        // The meteor lands where the slot was released and kills what stands there.
        Assert.True(Vector2.Distance(target, MonoSingleton<Director>.instance.GetMeteor().transform.position) < 0.01f);
        Assert.True(GamePlayLog.KillMonster > 0);
    }

    [Fact]
    public void ClearedRoomOpensItsDoorWhichLeadsIntoTheNextRoomAndSavesThere()
    {
        Play(0, 4);
        var door = Obj<OBJ_Door>(0, 1);
        Assert.Equal(EventObjState.Off, door.eState);
        ClearRoom();
        Assert.Equal(EventObjState.On, door.eState);

        Enter(door);
        Assert.Equal(1, GameSetting.nowMap);
        Assert.False(StageManager.instance.map[0].gameObject.activeSelf);
        Assert.True(SavePoint.instance.isSaved);
        Assert.Same(Obj<OBJ_Door>(1, 0), SavePoint.instance.OutDoor);
        Assert.All(Enumerable.Range(0, HeroManager.instance.AllCount()), i => Assert.True(HeroManager.instance.GetHero(i).isShow));

        // A box broken open counts toward the box mission (the squad breaks others on its own).
        var box = Obj<OBJ_ItemBox>(1, 2);
        Hit(box);
        Wait(3f);
        Assert.Equal(EventObjState.Destroy, box.eState);
        Assert.True(GamePlayLog.BreakBox >= 1);
    }

    [Fact]
    public void BrokenCageFreesItsPrisonersIntoTheSquad()
    {
        Play(0, 1);
        TapScreen("OBJ_UI_Touch");
        ClearRoom();
        Enter(Obj<OBJ_Door>(0, 1));
        int squad = HeroManager.instance.AllCount();
        Free(Obj<OBJ_Prison>(1, 1));
        Assert.Equal(squad + 1, HeroManager.instance.AllCount());
        Assert.Equal(1, GamePlayLog.SavePrisoner);
    }

    /// <summary>Stage 0-1 through both rooms and out of the end gate.</summary>
    static void ClearStage01(bool freePrisoner)
    {
        Play(0, 1);
        TapScreen("OBJ_UI_Touch");
        ClearRoom();
        Enter(Obj<OBJ_Door>(0, 1));
        if (freePrisoner) Free(Obj<OBJ_Prison>(1, 1));
        ClearRoom();
        Enter(Obj<OBJ_EndPoint>(1, 2));
        Wait(3f);
    }

    [Fact]
    public void EndGateWinsWithAStarPerMissionMetAndTheBonusOnlyOnTheFirstClear()
    {
        ClearStage01(true);
        Assert.True(GameManager.instance.isEndGame);
        Assert.Equal(GameResult.Clear, GameSetting.result);
        // Escape, free one prisoner, nobody dies: three stars.
        Assert.Equal(3, UData_Stage.main.GetStage(0, 1).Star);
        int bonus = LoadSCData.GetItem(0, 1).bonusInt;
        Assert.Equal(100, bonus);
        int first = UData_Info.main.Gold;
        Assert.True(GamePlayLog.Gold >= bonus);
        Assert.Contains("BonusText: X " + bonus, Program.Texts());

        // A second clear, freeing nobody, earns two stars: the best three stay, and no bonus is paid.
        ClearStage01(false);
        Assert.Equal(3, UData_Stage.main.GetStage(0, 1).Star);
        Assert.Contains("ResultScore_Gold: " + (UData_Info.main.Gold - first), Program.Texts());
        Assert.DoesNotContain("BonusText: X " + bonus, Program.Texts());
    }

    [Fact]
    public void AStageStartedFromTheLobbyAndWonCostsNoHeart()
    {
        PlayerPrefs.SetInt("First", 1);
        Load("Intro");
        Program.Call("Intro", "Checking");
        Program.Call("Intro", "GoLobby");
        Wait(2f);
        int hearts = UData_Info.main.Heart;
        Program.Call("StageDescription", "PanelOn", "0", "1");
        Program.Call("StageDescription", "Btn_Start");
        // The lobby's one-second heart refresh, falling while the Stage loads.
        Program.Call("LUI_TopInfo", "Refresh_Heart");
        Wait(2f);
        TapScreen("OBJ_UI_Touch");
        ClearRoom();
        Enter(Obj<OBJ_Door>(0, 1));
        ClearRoom();
        Enter(Obj<OBJ_EndPoint>(1, 2));
        Assert.Equal(GameResult.Clear, GameSetting.result);
        Assert.Equal(hearts, UData_Info.main.Heart);
    }

    [Fact]
    public void TutorialChainGoesFromStageTwoToThreeThroughLoadingAndThenToTheLobby()
    {
        Play(0, 2);
        // Its tutorial: the message closed, then the squad dragged along the hand's path.
        Program.Call("StopTextUI", "Hide");
        Program.Run("drag OBJ_UI_Drag " + OnScreen(new Vector2(1, -0.5f)));
        Assert.Equal(1f, Time.timeScale);
        Program.Call("VictoryManager", "Btn_Next");
        Wait(0.1f);
        Assert.Contains("Loading", Engine.LoadedScenes);
        Wait(5f);
        Assert.Contains("Stage", Engine.LoadedScenes);
        Assert.Equal(3, GameSetting.Now_StageIdx);
        Assert.Equal(3, HeroManager.instance.AllCount());
        // Its tutorial hand holds the game until the meteor it hands over is dragged onto the field.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(SkillsManager.instance.skillBtns[0].isSeamSkill(SkillName.Meteor));
        Program.Run("drag SkillDragBtn[0] OBJ_UI_Skill");
        Assert.Equal(1f, Time.timeScale);

        Program.Call("VictoryManager", "Btn_Next");
        Wait(1f);
        Assert.Contains("NewLobby", Engine.LoadedScenes);
    }

    [Fact]
    public void TutorialHandHoldsTheFirstStageUntilItsSpotIsTapped()
    {
        Play(0, 1);
        var hand = Obj<OBJ_UI_Touch>(0, 3);
        Vector2 spot = hand.transform.position, hero = HeroManager.instance.GetHeroPosition(0);
        Assert.Equal(0f, Time.timeScale);
        TapScreen(OnScreen(new Vector2(-2, -2)));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(hand.gameObject.activeSelf);

        TapScreen("OBJ_UI_Touch");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(hand.gameObject.activeSelf);
        Assert.True(Vector2.Distance(HeroManager.instance.GetHeroPosition(0), spot) < Vector2.Distance(hero, spot) - 1f);
    }

    [Fact]
    public void FirstPickupOfAnItemFreezesTheGameUnderItsPopupOnce()
    {
        Play(0, 4);
        MagentItem.SetItem(ItemType.Shield);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("Shield"));
        Program.Call("Description_Item", "Close");
        Assert.Equal(1f, Time.timeScale);
        MagentItem.SetItem(ItemType.Shield);
        Assert.Equal(1f, Time.timeScale);
    }
}
