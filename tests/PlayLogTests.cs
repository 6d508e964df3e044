/*
 * A stage run's statistics: kills counted up to the stage's kill mission, which is announced
 * once, and the log cleared by the next start.
 */
using UnityEngine;
using Xunit;

public class PlayLogTests : GameFixture
{
    [Fact]
    public void KillsMeetTheMissionWhichIsAnnouncedOnceAndTheNextStartClearsTheLog()
    {
        StartRun(0, 4, GameType.Base);

        for (int i = 0; i < 4; i++) GamePlayLog.AddKillMonser();
        // Four kills leave the five-kill mission unmet, and no "4/5" progress text shows while it
        // is short.
        Assert.False(VictoryManager.CheckMission(GameSetting.Missions[1]));
        Assert.DoesNotContain("Value: 4/5", Program.Texts());

        // The fifth kill meets the mission, so its title and the "5/5" value appear together.
        GamePlayLog.AddKillMonser();
        Assert.Equal(5, GamePlayLog.KillMonster);
        Assert.True(VictoryManager.CheckMission(GameSetting.Missions[1]));
        Assert.Contains("Title: Defeat 5 monsters", Program.Texts());
        Assert.Contains("Value: 5/5", Program.Texts());

        // A sixth kill posts no "6/5", since the met mission is announced only once.
        GamePlayLog.AddKillMonser();
        Assert.DoesNotContain("Value: 6/5", Program.Texts());
        GamePlayLog.AddDeadHero();
        Assert.False(VictoryManager.CheckMission(GameSetting.Missions[2]));

        // Starting the same stage again zeroes kills and deaths and clears the mission's check
        // flag.
        LB_GameManager.instance.StartGame(0, 4);
        Wait(2f);
        Assert.Equal(0, GamePlayLog.KillMonster);
        Assert.Equal(0, GamePlayLog.DeadHero);
        Assert.False(GameSetting.Missions[1].check);
        // After two seconds PlayTime is under 2.5, so the string is "00:0" plus its whole seconds;
        // 2.01 s gives "00:02".
        Assert.True(GamePlayLog.PlayTime < 2.5f);
        Assert.Equal("00:0" + (int)GamePlayLog.PlayTime, GamePlayLog.GetStringTime());
    }
}
