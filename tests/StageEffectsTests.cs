/*
 * The camera tour that stops the game when the last room is first shown: the squad comes out of
 * the door into the room of the end gate, the camera shows the gate and comes back, then the game
 * resumes.
 */
using UnityEngine;
using Xunit;

public class StageEffectsTests : GameFixture
{
    [Fact]
    public void EnteringTheLastRoomToursItsGateWithTheGameStopped()
    {
        StartRun(0, 1, GameType.Base);
        var cam = MonoSingleton<CameraManager>.instance;
        // The first room falls to the squad after the tutorial's tap; a tap on its door leads on.
        Program.Run("tap OBJ_UI_Touch");
        Wait(20f);
        Program.Run("tap OBJ_Door");
        for (int i = 0; i < 300 && GameSetting.nowMap != 1; i++) Wait(Program.FrameTime);
        Wait(0.1f);
        Assert.Equal(1, GameSetting.nowMap);
        Assert.True(cam.isStopCamera && GameSetting.IsGameStop);
        Assert.Equal(0f, Time.timeScale);

        Wait(1.5f);
        Assert.Equal((Vector2)Object.FindObjectOfType<OBJ_EndPoint>().transform.position, (Vector2)cam.thisTrans.position);
        Wait(2.5f);
        Assert.False(cam.isStopCamera || GameSetting.IsGameStop);
        Assert.Equal(1f, Time.timeScale);
    }
}
