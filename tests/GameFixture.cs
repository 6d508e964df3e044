/*
 * What every test starts from: a fresh engine with the host's scene table, PlayerPrefs and save
 * files in a folder of the test's own, and the test run one test at a time (the engine is static).
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameFixture : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameFixture()
    {
        Engine.Reset();
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", null);
        PlayerPrefs.Reload();
        UnityEngine.Random.InitState(1);
        Debug.errors.Clear();
        // The run flags a fresh start of the program has: they route scene changes.
        Setting.isDebug = 0;
        GameSetting.isGaming = false;
        GameSetting.gameType = GameType.Base;
        GameSetting.mapXmlData = null;
        Delivery.heroDeliverys = null;
        UData_Info.isDayBonusChecking = false;
        UnbiasedTime.Instance.Offset = TimeSpan.Zero;
        UTNotifications.Manager.Instance.SetNotificationsEnabled(true);
        UTNotifications.Manager.Instance.CancelAllNotifications();
        SceneTable.Install();
    }

    /// <summary>Loads a scene as the game does and lets one frame pass.</summary>
    protected static void Load(string scene, bool additive = false)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene, additive ? UnityEngine.SceneManagement.LoadSceneMode.Additive : UnityEngine.SceneManagement.LoadSceneMode.Single);
        Engine.Frame(Program.FrameTime);
    }

    protected static void Wait(float seconds) { Program.Wait(seconds); }

    /// <summary>The boot of a later launch to the lobby: the title's check, the Resources scene, the
    /// caller's change to the save (if any), then NewLobby and its first second.</summary>
    protected static void Lobby(Action seed = null)
    {
        PlayerPrefs.SetInt("First", 1);
        Load("Intro");
        Program.Call("Intro", "Checking");
        Load("Resources", true);
        if (seed != null) seed();
        Load("NewLobby");
        Wait(1f);
    }

    /// <summary>From the lobby into a stage as its button would.</summary>
    protected static void StartRun(int chapter, int stage, GameType type)
    {
        Lobby();
        LB_GameManager.instance.StartGame(chapter, stage, type);
        Wait(2f);
    }

    /// <summary>A normal stage started from the lobby, the squad out of its start room.</summary>
    protected static void Play(int chapter, int stage)
    {
        StartRun(chapter, stage, GameType.Base);
        Wait(2f);
    }

    /// <summary>The component T of object idx of room map in the running stage.</summary>
    protected static T Obj<T>(int map, int idx) where T : Component { return StageManager.instance.map[map].objItem[idx].GetComponent<T>(); }

    protected static GO_Character[] Squad() { return Enumerable.Range(0, HeroManager.instance.AllCount()).Select(i => HeroManager.instance.GetHero(i)).ToArray(); }

    /// <summary>The host's tap on an object or a spot of the screen, then the given seconds of play.</summary>
    protected static void Tap(string what, float wait) { Program.Run("tap " + what); Wait(wait); }

    /// <summary>The screen point, as the host's taps take it, where a point of the stage is shown.</summary>
    protected static string OnScreen(Vector2 world) { Vector2 p = Camera.main.WorldToScreenPoint(world); return p.x + "," + p.y; }

    public virtual void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
