/*
 * Runs match flow for a stage scene. Awake initializes settings and clears the play log, and
 * Update adds play time and routes Escape. Victory or Defeated shows a result screen only on the
 * first end, because isEndGame blocks later calls. Btn_NextStage and BackLobby leave the scene,
 * and SaveData moves rewards from GamePlayLog into the saved user data. The analytics methods send
 * Firebase events tagged with chapter, stage and room.
 */
using Firebase.Analytics;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoSingleton<GameManager>
{
    bool isGoLobbyBtnPress = false;
    public bool isEndGame = false;

    // Use this for initialization
    void Awake()
    {
        Setting.Init();
        GameSetting.Init();

        GamePlayLog.Reset();
    }

    /// <summary>
    /// Chapter is sent 1-based and stage as stored; any error from LogEvent is swallowed so the end
    /// flow keeps going.
    /// </summary>
    public void SetEndGameAnalytics(string indexName)
    {
        int chapter = GameSetting.Now_ChapterIdx + 1;
        int stage = GameSetting.Now_StageIdx;
        string stageName = StringMaker.Append(indexName, "_", chapter.ToString(), "_", stage.ToString());

        int complet = StageManager.instance.GetClearPercent();
        int time = (int)GamePlayLog.PlayTime;
        int idx = StageManager.instance.NowMap().Index;

        try
        {
            FirebaseAnalytics.LogEvent(indexName,
             new Parameter("Chapter", chapter.ToString()),
             new Parameter("Stage", stage.ToString()),
             new Parameter("Complet", complet),
             new Parameter("Time", time),
             new Parameter("Room", idx));
        }
        catch(Exception ex)
        {
           
        }
    }

    public void SetContinuGameAnalytics(string type)
    {
        string chapter = StringMaker.Append("chapter_", (GameSetting.Now_ChapterIdx + 1).ToString());
        string stage = StringMaker.Append("stage_", (GameSetting.Now_StageIdx).ToString());

        int idx = StageManager.instance.NowMap().Index;
        FirebaseAnalytics.LogEvent("sContinu",
        new Parameter("Chapter", chapter),
        new Parameter("Stage", stage),
        new Parameter("Room", idx));
    }

    #region BackKey
    // Update is called once per frame
    void Update()
    {
        // Time.deltaTime is scaled, so play time stops while timeScale is 0.
        GamePlayLog.PlayTime += Time.deltaTime;

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            BackKey();
        }
    }

    void BackKey()
    {
        // One Escape closes only the topmost layer: the shop first, then the confirm popup, and
        // otherwise it toggles the pause UI.
        if (ShopManager.instance.isShow())
        {
            ShopManager.instance.Close();
        }
        else if (ConfirmPopup.instance.isShow)
        {
            ConfirmPopup.instance.Btn_Cancel();
        }
        else
        {
            StopUI.instance.ToggleStopUI();
        }
    }

    #endregion

    public void Victory()
    {
        if (isEndGame)
            return;
        isEndGame = true;

        ++StageManager.instance.clearTempCount;
        ++StageManager.instance.prevClearStageCount;
        StageManager.instance.GetClearPercent();

        VictoryManager.instance.Show();
    }

    public void Defeated()
    {
        if (isEndGame)
            return;
        isEndGame = true;

        if (GameSetting.gameType == GameType.Unlimited)
        {
            UDG_Result.instance.Show();
        }
        else
        {
            GameOverManager.instance.Show();
        }
    }

    public void Btn_NextStage()
    {
        if (isGoLobbyBtnPress)
            return;
        // The flag is set before branching, so repeated taps in this scene act only once.
        isGoLobbyBtnPress = true;

        // Only chapter 0 stages 0 to 2 go on: stage 2 loads stage 3 through the Loading scene,
        // while stage 3 or any later chapter returns to the lobby.
        if (GameSetting.Now_ChapterIdx == 0 && GameSetting.Now_StageIdx < 3)
        {
            GameSetting.Now_ChapterIdx = 0;
            GameSetting.Now_StageIdx++;

            SceneManager.LoadScene("Loading");
        }
        else
        {
            BackLobby();
        }
    }

    public void GoHome()
    {
        MonoSingleton<GameManager>.instance.SetEndGameAnalytics("sStop");

        BackLobby();
    }

    public void BackLobby()
    {
        if (GameSetting.gameType != GameType.Unlimited)
        {
            StopUI.instance.SetResult();
        }

        AdmobManager.instance.Hide_BotBanner();
        // timeScale survives scene loads, so it is restored to 1 before leaving.
        Time.timeScale = 1;
        GameSetting.isGaming = false;

        // An isDebug of 1 or 2 picks a test lobby; any other value loads NewLobby.
        if (Setting.isDebug == 1)
        {
            SceneManager.LoadScene("LvTestLobby");
        }
        else if (Setting.isDebug == 2)
        {
            SceneManager.LoadScene("TestLobby");
        }
        else
        {
            SceneManager.LoadScene("NewLobby");
        }
    }

    public void SaveData()
    {
        if (GamePlayLog.Gift_0 > 0)
        {
            // Each gift adds at most 5 per result, so 7 books add 5 and 3 books add 3.
            UData_Info.main.Present_book += (GamePlayLog.Gift_0 > 5) ? 5 : GamePlayLog.Gift_0;
        }

        if (GamePlayLog.Gift_1 > 0)
        {
            UData_Info.main.Present_doll += (GamePlayLog.Gift_1 > 5) ? 5 : GamePlayLog.Gift_1;
        }

        if (GamePlayLog.Gift_2 > 0)
        {
            UData_Info.main.Present_ceramics += (GamePlayLog.Gift_2 > 5) ? 5 : GamePlayLog.Gift_2;
        }

        if (GamePlayLog.Gift_3 > 0)
        {
            UData_Info.main.Present_4leaf += (GamePlayLog.Gift_3 > 5) ? 5 : GamePlayLog.Gift_3;
        }

        // Gold and gems are added without a cap, unlike the gifts.
        UData_Info.main.GainGold(GamePlayLog.Gold);

        UData_Info.main.GainGem(GamePlayLog.Gem, GemLogType.Gain_Result);

    }

}
