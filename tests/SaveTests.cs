/*
 * The saves: a record written through MonoSave under the save phrase, read again after a restart,
 * and not found under another phrase.
 */
using System;
using UnityEngine;
using Xunit;

public class SaveTests : GameFixture
{
    static void Restart()
    {
        Engine.Reset();
        PlayerPrefs.Reload();
        Load("Resources");
    }

    [Fact]
    public void RecordReadsBackOnlyUnderItsPhrase()
    {
        Load("Resources");
        UData_Info.main.Gold = 1234;
        UData_Info.main.Save();

        Restart();
        Assert.Equal(1234, UData_Info.main.Gold);

        try
        {
            Environment.SetEnvironmentVariable("GAME_SAVE_KEY", "another phrase");
            Restart();
            Assert.Equal(0, UData_Info.main.Gold);
        }
        finally { Environment.SetEnvironmentVariable("GAME_SAVE_KEY", null); }
    }
}
