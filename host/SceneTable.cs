/*
 * The engine's part that scenes would hold: each scene name the game loads, with the root
 * components that scene carries, in the order they wake, and the input panels under the screen. Types are named, so that a class not
 * yet in the build is left out with a note instead of breaking the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class SceneTable
{
    public static readonly Dictionary<string, string[]> Roots = new Dictionary<string, string[]>
    {
        { "Intro", new[] { "GooglePlayManager", "Intro" } },
        { "Resources", new[] { "LB_GameManager", "SoundManager", "Loading", "ShopManager", "GoogleInapp", "AdmobManager",
            "AdVideoManager", "GetCharData", "GetMonsData", "GetObjData", "HeroBaseInfo", "CustomizeData", "AchievementData",
            "OptionData", "SkillData", "SaveNLoad", "FontManager", "FB_Manager" } },
        { "IntroAnim", new[] { "AnimScence" } },
        { "Loading", new[] { "LoadingScence" } },
        { "NewLobby", new[] { "LUI_Initialization", "LobbyManager", "LB_Camera", "StageComposition", "LB_StageSelectUI",
            "LB_StageSelectPanel", "LB_StageChagePanel", "LB_Mountains", "LB_SkyColor", "LB_SkyMeteor", "LB_FieldChars",
            "LB_FieldObj", "LUI_TopInfo", "StarActionManager", "TeamLevelInfo", "SetSubBtn", "MainButtons", "SurvivalModeUI",
            "Checking_Hide", "LUI_HeroList", "BattleDeck", "MyDeck", "DragDeck", "HeroInfoManager", "HeroInnerManager",
            "HeroSkinManager", "HeroSkinSlot", "LUI_Effects", "PrisonManager", "PrisonCanvas", "RandomPan", "RecommendedManager",
            "HeartConfirm", "AchievementManager", "LB_AlertPopups", "LB_ConfirmPopup", "LobbyTutorial", "SettingPopup", "Credit",
            "GooglePlayBtn", "EscapeKey", "StageDescription", "Endpopup", "Unlimited_Reward" } },
        { "Stage", new[] { "GameManager", "CameraManager", "EffectManager", "SmudgeManager", "Director", "ImageResource",
            "TempResManager", "SecretPlace", "ActionManager", "ActionTouch", "AuraManager", "DropDustManager", "DropShadowManager",
            "GameItemManager", "HeroDieManager", "HpBarManager", "IronBulletManager", "NumberManager", "OnParticleManager",
            "SkillArea", "TouchDotPooling", "WarningManager", "WordManager", "ShotAlertManager", "InGameUI", "SkillsManager",
            "HeroGroup", "StopUI", "ConfirmPopup", "HeartConfirm", "StopTextUI", "TutorialHand", "Description_Item",
            "Description_Skill", "BloodUI", "BlackBG", "VictoryManager", "GameOverManager", "UDG_UI", "UDG_Levelup", "UDG_Slots",
            "UDG_Result", "TestResult", "UDG_UInfo", "UnlimitedData", "StageManager", "GestureManager", "HeroManager" } },
        { "LvTestLobby", new[] { "LvTest_StageManager", "LvTestChose" } },
        { "TestLobby", new[] { "Test_LobbyManager", "Lb_ListContent", "Lb_List", "Lb_TitleHeight", "Lb_BaseFont" } },
    };

    /// <summary>
    /// The input panels that lie under everything on screen, back to front: a touch on what takes
    /// no pointer event itself (a field object, a stage button) reaches the frontmost live one.
    /// </summary>
    public static readonly string[] Panels = { "LB_StageChagePanel", "LB_StageSelectPanel", "GestureManager", "TutorialActionArea" };

    /// <summary>Fills the engine's scene table from the game's classes, returning the names not found.</summary>
    public static List<string> Install()
    {
        var game = typeof(MonoSingleton<>).Assembly;
        var missing = new List<string>();
        Engine.Scenes.Clear();
        foreach (var scene in Roots)
        {
            var types = new List<Type>();
            foreach (var n in scene.Value)
            {
                var t = game.GetType(n);
                if (t != null && typeof(Component).IsAssignableFrom(t)) types.Add(t); else missing.Add(scene.Key + "." + n);
            }
            Engine.Scenes[scene.Key] = types.ToArray();
        }
        Engine.SceneComponentCreated = Settings.Apply;
        return missing;
    }
}
