/*
 * The saves: a record written through MonoSave under the save phrase, read again after a restart,
 * and not found under another phrase; and the cloud copy of the progress brought back.
 */
using System;
using System.Collections.Generic;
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

    [Fact]
    public void CloudSaveThenLoadBringsTheStarsBack()
    {
        Load("Intro");
        Program.Call("Intro", "Checking");
        Load("Resources", true);
        UData_Stage.main.ClearStage(0, 4, 3);
        UData_Stage.main.SetCheckingNewNOld();

        GooglePlayManager.instance.SaveToCloud(false);
        UData_Stage.main.Items = new Dictionary<int, Dictionary<int, Struct_UData_Stage>>();
        UData_Stage.main.Save();
        GooglePlayManager.instance.LoadFromCloud();

        Restart();
        Assert.Equal(3, UData_Stage.main.GetAllStar());
        Assert.NotEqual("", PlayerPrefs.GetString(SettingPopup.LoadCloud));
    }
}
