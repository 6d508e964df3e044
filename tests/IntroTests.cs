/*
 * The boot: Intro loaded through the host's scene table, its title animation events delivered,
 * and what LoadManager.Init leaves behind for every later scene.
 */
using UnityEngine;
using Xunit;

public class IntroTests : GameFixture
{
    [Fact]
    public void TitleEventsRunTheStartupTables()
    {
        Load("Intro");
        Program.Call("Intro", "AnimTitle");
        Program.Call("Intro", "Checking");
        Wait(0.5f);

        Assert.True(LoadManager.isLoad);
        Assert.NotNull(LoadSCData.GetItem(0, 1));
        Assert.False(string.IsNullOrEmpty(LoadTextData.Get_UI(42)));
        Assert.Equal(1, PlayerPrefs.GetInt("GLogin", 0));
    }
}
