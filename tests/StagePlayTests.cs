/*
 * Playing a stage through the host's taps, drags and waits, from the lobby's start button to the
 * victory screen: the squad coming out of the start room, a tap on the floor that moves it, a
 * skill dragged onto the field, stage 0-1 fought by the squad itself after its tutorial hand and
 * left through its door (the last room's gate toured with the game stopped), its cage and its
 * gate (stars per mission, the first clear's bonus, the heart kept), the tutorial chain 0-1 to
 * 0-3 with its hands, each stage won, and the first-time popup of an item from a box.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StagePlayTests : GameFixture
{
    static Map Room { get { return StageManager.instance.NowMap(); } }

    [Fact]
    public void NormalStageBringsTheDeckOutOfTheStartRoomAndRecordsTheTry()
    {
        Lobby();
        Program.Call("StageDescription", "PanelOn", "0", "4");
        Program.Call("StageDescription", "Btn_Start");
        Assert.Equal(GameType.Base, GameSetting.gameType);
        Assert.Equal(4, GameSetting.Now_StageIdx);
        Assert.Equal(LoadSCData.GetItem(0, 4).missions[1].idx, GameSetting.Missions[1].idx);
        Wait(4f);
        Assert.Equal("Stage", Engine.ActiveScene);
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
    public void AStageIsPlacedAsItsMapIsWrittenUnderALocaleWithDecimalCommas()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { Play(0, 4); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        // Map_0_4's door stands at (2, 2.5), and its monsters inside the room's -3.5..3.5 by -2.5..2.5.
        Assert.Equal(new Vector3(2f, 2.5f, 0f), Obj<Transform>(0, 1).position);
        var monsters = StageManager.instance.map[0].monsTrans.GetComponentsInChildren<GO_Character>();
        Assert.NotEmpty(monsters);
        Assert.All(monsters, m => Assert.True(Mathf.Abs(m.thisTrans.position.x) <= 3.5f && Mathf.Abs(m.thisTrans.position.y) <= 2.5f));
    }

    [Fact]
    public void TapOnTheFloorWalksTheSquadThere()
    {
        Play(0, 5);
        var spot = new Vector2(0, 1);
        Tap(OnScreen(spot), 3f);
        Assert.All(Squad(), h => Assert.True(Vector2.Distance(h.thisTrans.position, spot) < 1.5f));
    }

    [Fact]
    public void SkillDraggedOntoMonstersIsCastAndEmptiesItsSlot()
    {
        Play(0, 4);
        SkillsManager.instance.AddSkill(SkillName.Meteor);
        var btn = SkillsManager.instance.skillBtns[0];
        Assert.True(btn.isSeamSkill(SkillName.Meteor));
        var target = (Vector2)Room.monsGroupItem.Values.SelectMany(g => g.GetComponentsInChildren<GO_Character>()).First().transform.position;
        Program.Run("drag SkillDragBtn[0] " + OnScreen(target));
        Assert.False(btn.isExist());
        Wait(2f);
        Assert.Equal(1f, Time.timeScale);
        // The meteor lands where the slot was released (the camera zooms a little while a skill is
        // dragged) and kills what stands there.
        Assert.True(Vector2.Distance(target, MonoSingleton<Director>.instance.GetMeteor().transform.position) < 0.5f);
        Assert.True(GamePlayLog.KillMonster > 0);
    }

    /// <summary>The door of a cleared first room, the last room's cage, the squad's fight there, and its gate.</summary>
    static void WinToTheGate()
    {
        Tap("OBJ_Door", 5f);
        Tap("OBJ_Prison", 25f);
        Tap("OBJ_EndPoint", 8f);
        Assert.Equal(GameResult.Clear, GameSetting.result);
    }

    [Fact]
    public void StageZeroOneIsWonByTheSquadsFightsAndTapsOnItsDoorCageAndGate()
    {
        Lobby();
        int hearts = UData_Info.main.Heart, gold = UData_Info.main.Gold;
        Program.Call("StageDescription", "PanelOn", "0", "1");
        Program.Call("StageDescription", "Btn_Start");
        // The lobby's one-second heart refresh, falling while the Stage loads.
        Program.Call("LUI_TopInfo", "Refresh_Heart");
        Wait(2f);

        // The tutorial hand holds the game: a tap beside its spot does nothing, one on it walks the
        // squad there and lets the game run.
        var hand = Obj<OBJ_UI_Touch>(0, 3);
        Vector2 spot = hand.transform.position, hero = HeroManager.instance.GetHeroPosition(0);
        Assert.Equal(0f, Time.timeScale);
        Tap(OnScreen(new Vector2(-2, -2)), 1f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(hand.gameObject.activeSelf);
        Tap("OBJ_UI_Touch", 1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(hand.gameObject.activeSelf);
        Assert.True(Vector2.Distance(HeroManager.instance.GetHeroPosition(0), spot) < Vector2.Distance(hero, spot) - 1f);

        // The first room falls to the squad's own blows, which cost it health, and its door opens.
        Wait(19f);
        Assert.Equal(2, GamePlayLog.KillMonster);
        Assert.Contains(Squad(), h => h.isActive && h.go_State.Hp < h.go_State.MaxHp);
        Assert.Equal(EventObjState.On, Obj<OBJ_Door>(0, 1).eState);

        // Through the door, the last room's first sight stops the game while the camera tours its
        // gate and comes back.
        Program.Run("tap OBJ_Door");
        for (int i = 0; i < 300 && GameSetting.nowMap != 1; i++) Wait(Program.FrameTime);
        Wait(0.1f);
        Assert.Equal(1, GameSetting.nowMap);
        var cam = MonoSingleton<CameraManager>.instance;
        Assert.True(cam.isStopCamera && GameSetting.IsGameStop);
        Assert.Equal(0f, Time.timeScale);
        Wait(1.5f);
        Assert.Equal((Vector2)Object.FindObjectOfType<OBJ_EndPoint>().transform.position, (Vector2)cam.thisTrans.position);
        Wait(2.5f);
        Assert.False(cam.isStopCamera || GameSetting.IsGameStop);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(SavePoint.instance.isSaved);
        Assert.Same(Obj<OBJ_Door>(1, 0), SavePoint.instance.OutDoor);
        Assert.All(Squad(), h => Assert.True(h.isShow));

        // The prisoner left caged, the last room won and the gate tapped: two missions met, two
        // stars, the first clear's bonus, and the heart the start staked given back.
        Wait(20f);
        Tap("OBJ_EndPoint", 8f);
        Assert.Equal(GameResult.Clear, GameSetting.result);
        Assert.Equal(2, UData_Stage.main.GetStage(0, 1).Star);
        int bonus = LoadSCData.GetItem(0, 1).bonusInt;
        Assert.Contains("BonusText: X " + bonus, Program.Texts());
        Assert.Contains("ResultScore_Gold: " + (UData_Info.main.Gold - gold - bonus), Program.Texts());
        gold = UData_Info.main.Gold;
        Assert.Equal(hearts, UData_Info.main.Heart);

        // Again with the cage tapped: it breaks, its prisoner joins the squad, and the third star
        // is saved, with no bonus this time.
        Play(0, 1);
        Tap("OBJ_UI_Touch", 20f);
        int squad = HeroManager.instance.AllCount();
        WinToTheGate();
        Assert.Equal(squad + 1, HeroManager.instance.AllCount());
        Assert.Equal(1, GamePlayLog.SavePrisoner);
        Assert.Equal(3, UData_Stage.main.GetStage(0, 1).Star);
        Assert.Contains("ResultScore_Gold: " + (UData_Info.main.Gold - gold), Program.Texts());
        Assert.DoesNotContain("BonusText: X " + bonus, Program.Texts());
    }

    [Fact]
    public void TutorialChainGoesFromStageTwoToThreeThroughLoadingAndThenToTheLobby()
    {
        Play(0, 2);
        // Its tutorial: the message closed, then the squad dragged along the hand's path.
        Program.Call("StopTextUI", "Hide");
        Program.Run("drag OBJ_UI_Drag " + OnScreen(new Vector2(1, -0.5f)));
        Assert.Equal(1f, Time.timeScale);
        // The squad wins both rooms (the first heart's popup closed on the way), freeing a prisoner.
        Wait(20f);
        Program.Call("Description_Item", "Close");
        WinToTheGate();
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

        Wait(20f);
        WinToTheGate();
        Program.Call("VictoryManager", "Btn_Next");
        Wait(1f);
        Assert.Contains("NewLobby", Engine.LoadedScenes);
    }

    [Fact]
    public void FirstPickupOfAnItemFreezesTheGameUnderItsPopupOnce()
    {
        Play(0, 2);
        Program.Call("StopTextUI", "Hide");
        Program.Run("drag OBJ_UI_Drag " + OnScreen(new Vector2(1, -0.5f)));
        // The box the squad breaks drops a heart, which flies to the squad.
        Tap("OBJ_ItemBox", 5f);
        Assert.Equal(1, GamePlayLog.BreakBox);
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("Name: " + LoadTextData.Get_Common(26), Program.Texts());
        Program.Call("Description_Item", "Close");
        Assert.Equal(1f, Time.timeScale);

        // The stage retried, the same box's heart is taken with its alert and no popup.
        Program.Run("key Escape");
        Program.Call("StopUI", "RetryGame");
        Program.Call("ConfirmPopup", "Btn_Ok");
        Wait(3f);
        Program.Call("StopTextUI", "Hide");
        Program.Run("drag OBJ_UI_Drag " + OnScreen(new Vector2(1, -0.5f)));
        Tap("OBJ_ItemBox", 3f);
        Assert.Contains("text: " + LoadTextData.Get_Common(1), Program.Texts());
        Assert.Equal(1, GamePlayLog.BreakBox);
        Assert.Equal(1f, Time.timeScale);
    }
}
