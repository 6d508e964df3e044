/*
 * The jobs that rest on the plug-in stand-ins, through the game's own code: a shop purchase through
 * GoogleInapp (unpaid, then test-paid), AdVideoManager's rewarded video and its cooldown, a unit
 * walking round an obstacle with PolyNav, and the first-launch story's map from the stage server.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class PluginJobTests : GameFixture
{
    [Fact]
    public void UnpaidOfferLeavesTheGemsAndATestPaidOneIsPaidOut()
    {
        LoadManager.Init();
        Load("Resources");
        Load("NewLobby");
        // The shop's remove-ads offer, as the Resources scene lists it, pays 300 gems.
        int gems = UData_Info.main.Gem;

        GoogleInapp.instance.Buy_Item(ShopItemType.package_remove_ads);
        Assert.Equal(gems, UData_Info.main.Gem);
        Assert.False(UData_Info.main.IsRemoveAds());

        StoreStandIn.PayNextPurchase();
        GoogleInapp.instance.Buy_Item(ShopItemType.package_remove_ads);
        Assert.Equal(gems + 300, UData_Info.main.Gem);
        Assert.True(UData_Info.main.IsRemoveAds());
    }

    [Fact]
    public void RewardedVideoPaysOnceThenWaitsOutItsCooldown()
    {
        LoadManager.Init();
        Load("Resources");
        int rewards = 0;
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
        Advertisement.nextResult = ShowResult.Skipped;
        Assert.True(AdVideoManager.instance.PlayVideo(() => rewards++, "test"));
        Wait(0.5f);
        Assert.Equal(AdVideoManager.LimitTimeMaxCount, rewards);
        Assert.False(AdVideoManager.instance.IsRewardReady());
    }

    [Fact]
    public void UnitOrderedAcrossTheRoomWalksRoundTheObstacleAndStops()
    {
        LoadManager.Init();
        var nav = new GameObject("Room").AddComponent<PolyNav2D>();
        nav.Init(new Polygon(new Vector2(-4, 3), new Vector2(4, 3), new Vector2(4, -3), new Vector2(-4, -3)),
            new[] { new Polygon(new Vector2(-1, 2), new Vector2(1, 2), new Vector2(1, -3), new Vector2(-1, -3)) });

        // A monster as its prefab holds it: body parts under Inner, a rigid body, the effect holder.
        var go = new GameObject("Mons");
        new GameObject("Inner").AddComponent<Animator>().transform.SetParent(go.transform);
        go.AddComponent<Rigidbody2D>();
        var unit = go.AddComponent<GO_Character>();
        unit.go_State = go.GetComponent<GO_State>();
        unit.Patterns = new[] { 0 };
        unit.go_CharEffect = new GameObject("Effect").AddComponent<GO_CharEffect>();
        typeof(GO_CharEffect).GetField("allTrans", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(unit.go_CharEffect, new Transform[0]);
        unit.Init(null, new Vector2(-3, 0), 3, GO_Discern.Enemy, GO_CharType.Mons);

        unit.Move(new Vector2(3, 0));
        Assert.Equal(GO_Condition.Move, unit.condition);
        float walked = 0;
        for (int i = 0; i < 150 && unit.condition == GO_Condition.Move; i++)
        {
            Vector2 before = unit.transform.position;
            Wait(Program.FrameTime);
            walked += Vector2.Distance(before, unit.transform.position);
            Assert.True(nav.PointIsValid(unit.transform.position));
        }
        Assert.Equal(GO_Condition.Idle, unit.condition);
        Assert.True(Vector2.Distance(unit.transform.position, new Vector2(3, 0)) < 0.01f);
        Assert.True(walked > 6.5f);
        Assert.Equal(Vector2.zero, unit.polyNavAgent.velocity);
    }

    [Fact]
    public void FirstLaunchStoryTakesItsMapFromTheStageServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var stages = Path.Combine(UnityEngine.Resources.root, "Stage");
        using (var server = new StageServer(stages, port))
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", server.Address);
            try
            {
                LoadManager.Init();
                Load("Resources");
                GameSetting.mapXmlData = null;
                PlayerPrefs.SetInt("First", 0);
                new GameObject("Story").AddComponent<StoryManager>().EndStory();
                for (int i = 0; i < 300 && GameSetting.mapXmlData == null; i++) { Thread.Sleep(10); Wait(Program.FrameTime); }
            }
            finally { Environment.SetEnvironmentVariable("GAME_SERVER", null); }
        }
        Assert.Equal(File.ReadAllText(Path.Combine(stages, "Map_0_1.xml")), GameSetting.mapXmlData);
        Assert.Equal(1, PlayerPrefs.GetInt("First"));
    }
}
