/*
 * What every test starts from: a fresh engine with the host's scene table, PlayerPrefs and save
 * files in a folder of the test's own, and the test run one test at a time (the engine is static).
 */
using System;
using System.IO;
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

    /// <summary>From the title to the lobby, then into a stage as its button would.</summary>
    protected static void StartRun(int chapter, int stage, GameType type)
    {
        Load("Intro");
        Program.Call("Intro", "AnimTitle");
        Program.Call("Intro", "Checking");
        PlayerPrefs.SetInt("First", 1);
        Program.Call("Intro", "GoLobby");
        Wait(2f);
        LB_GameManager.instance.StartGame(chapter, stage, type);
        Wait(2f);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
