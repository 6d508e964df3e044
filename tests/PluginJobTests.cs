/*
 * The jobs that rest on the plug-in stand-ins, through the game's own code: AdVideoManager's
 * rewarded video and its cooldown, and the first-launch story's map from the stage server.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class PluginJobTests : GameFixture
{
    [Fact]
    public void RewardedVideoPaysOnceThenWaitsOutItsCooldown()
    {
        // The loader is initialised before the Resources scene loads, the same order the map test
        // below uses.
        LoadManager.Init();
        Load("Resources");
        int rewards = 0;
        // Each of the LimitTimeMaxCount videos plays and pays its callback within half a second,
        // so the count rises by one per round; once all have played, no slot is ready.
        for (int i = 0; i < AdVideoManager.LimitTimeMaxCount; i++)
        {
            Assert.True(AdVideoManager.instance.PlayVideo(() => rewards++, "test"));
            Wait(0.5f);
            Assert.Equal(i + 1, rewards);
        }
        Assert.False(AdVideoManager.instance.IsRewardReady());

        // Seven minutes after the first one, its slot is free again; a skipped video pays nothing.
        PlayerPrefs.SetString("AdLastTime0", DateTime.Now.AddSeconds(-AdVideoManager.LimitTimeDelay - 1).ToString());
        Assert.True(AdVideoManager.instance.IsRewardReady());
        // A skipped result still lets PlayVideo return true, but the callback never runs, so
        // rewards stays at LimitTimeMaxCount while the freed slot is taken again.
        Advertisement.nextResult = ShowResult.Skipped;
        Assert.True(AdVideoManager.instance.PlayVideo(() => rewards++, "test"));
        Wait(0.5f);
        Assert.Equal(AdVideoManager.LimitTimeMaxCount, rewards);
        Assert.False(AdVideoManager.instance.IsRewardReady());
    }

    [Fact]
    public void FirstLaunchStoryTakesItsMapFromTheStageServer()
    {
        // Binding port 0 has the system pick a free loopback port, which is read and released so
        // StageServer can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var stages = Path.Combine(UnityEngine.Resources.root, "Stage");
        using (var server = new StageServer(stages, port))
        {
            // The variable is cleared in finally so later tests do not reach a server that is
            // already closed.
            Environment.SetEnvironmentVariable("GAME_SERVER", server.Address);
            try
            {
                LoadManager.Init();
                Load("Resources");
                // mapXmlData starts null so the wait loop can tell when the server's map arrives;
                // First set to 0 marks a first launch.
                GameSetting.mapXmlData = null;
                PlayerPrefs.SetInt("First", 0);
                new GameObject("Story").AddComponent<StoryManager>().EndStory();
                // Up to 300 rounds of a 10 ms sleep plus one frame give the reply about three
                // seconds of real time.
                for (int i = 0; i < 300 && GameSetting.mapXmlData == null; i++) { Thread.Sleep(10); Wait(Program.FrameTime); }
            }
            finally { Environment.SetEnvironmentVariable("GAME_SERVER", null); }
        }
        // The map text must match Map_0_1.xml exactly, and First is then set to 1.
        Assert.Equal(File.ReadAllText(Path.Combine(stages, "Map_0_1.xml")), GameSetting.mapXmlData);
        Assert.Equal(1, PlayerPrefs.GetInt("First"));
    }
}
