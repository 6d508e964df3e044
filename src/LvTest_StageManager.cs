/*
 * Holds the chapter and stage inputs for the level tester and launches a test battle. Start
 * restores the last inputs from PlayerPrefs. StartStage copies the slots in use from LvTestChose
 * into the saved hero list and stores the zero-based chapter and the stage in GameSetting. A
 * coroutine then fetches stage CPR, missions and map text in that order before loading the Stage
 * scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Globalization;

public class LvTest_StageManager : MonoSingleton<LvTest_StageManager>
{
	[SerializeField]
	InputField stageInput1, stageInput2;

    void Awake()
    {
        // Loads the Resources scene on top of this one so that its objects exist alongside the
        // tester.
        SceneManager.LoadScene("Resources", LoadSceneMode.Additive);
    }

    // Use this for initialization
    void Start()
	{
        LoadManager.Init();

        Server.testStageDB = "stage";

        // A missing key, or a stored value below zero, falls back to "1".
        if (PlayerPrefs.GetInt("TestStage", -1) >= 0)
			stageInput1.text = PlayerPrefs.GetInt("TestStage").ToString();
		else
			stageInput1.text = "1";

		if (PlayerPrefs.GetInt("TestStage2", -1) >= 0)
			stageInput2.text = PlayerPrefs.GetInt("TestStage2").ToString();
		else
			stageInput2.text = "1";
	}

	/// <summary>
	/// int.Parse throws on empty or non-numeric text. Zero and negative values pass through for
	/// LvTestChose to reject.
	/// </summary>
	public int GetChapter()
	{
		return int.Parse(stageInput1.text);
	}

	public int GetStage()
	{
		return int.Parse(stageInput2.text);
	}

	public void StartStage()
	{
		if (!LvTestChose.instance.CheckingStart())
			return;

		Setting.isDebug = 1;

		// The chapter is stored zero-based and the stage as typed. The saved PlayerPrefs value
		// adds 1 back, so the field shows what was typed.
		GameSetting.Now_ChapterIdx = int.Parse(stageInput1.text) - 1;
		GameSetting.Now_StageIdx = int.Parse(stageInput2.text);

		GameSetting.result = GameResult.None;
		GameSetting.returnType = LobbyReturnType.None;

		if (GameSetting.Now_StageIdx > 10)
		{
			GameSetting.StageCPR = 1f;
		}

		PlayerPrefs.SetInt("TestStage", GameSetting.Now_ChapterIdx + 1);
		PlayerPrefs.SetInt("TestStage2", GameSetting.Now_StageIdx);

		// Replaces the saved hero list with only the slots in use, each marked as in the battle
		// deck, before Delivery.Ready counts the starting heroes.
		MonoSave<UData_Hero>.main.Items = new System.Collections.Generic.List<UData_Hero_Item>();

		for (int i = 0; i < LvTestChose.instance.Items.Length; i++)
		{
			if(LvTestChose.instance.Items[i].isUse)
			{
				MonoSave<UData_Hero>.main.Items.Add(new UData_Hero_Item(LvTestChose.instance.Items[i].Hero.GetHeroIdx(), LvTestChose.instance.Items[i].Hero.GetValue(), LvTestChose.instance.Items[i].Hero.grade, LvTestChose.instance.Items[i].Hero.GetSpecialState()));
				MonoSave<UData_Hero>.main.Items[MonoSave<UData_Hero>.main.Items.Count - 1].SetBattleDeck(true);
			}
		}

		GameSetting.StartHeroCount = Delivery.Ready();

		StartCoroutine(LoadXmlToPHPServer());
	}

	IEnumerator LoadXmlToPHPServer()
	{
		// Substages above 10 skip the CPR request and use 1.
		if (GameSetting.Now_StageIdx > 10)
        {
            GameSetting.StageCPR = 1f;
        }
        else
        {
            WWWForm form3 = new WWWForm();
            form3.AddField("chapter", GameSetting.Now_ChapterIdx.ToString());
            form3.AddField("stage", GameSetting.Now_StageIdx.ToString());

            WWW download3 = new WWW("http://stage-server.example/temp/getStageCPR.php", form3);
            yield return download3;

            // Each request logs a failure and moves on. The exception is the map request, whose
            // failure leaves the scene unloaded.
            if (!string.IsNullOrEmpty(download3.error))
            {
                print("Error downloading: " + download3.error);
            }
            else
            {
                GameSetting.StageCPR = float.Parse(download3.text, CultureInfo.InvariantCulture);
            }
        }
        
        WWWForm form = new WWWForm();
        form.AddField("stage_idx", GameSetting.Now_ChapterIdx.ToString());
        form.AddField("stage_idx_sub", GameSetting.Now_StageIdx.ToString());
        form.AddField("stage_db", Server.testStageDB);

        WWW download = new WWW("http://stage-server.example/temp/getStageMission.php", form);
        yield return download;

        if (!string.IsNullOrEmpty(download.error))
        {
            print("Error downloading: " + download.error);
        }
        else
        {
            // The reply must hold at least three '/'-separated parts of the form a,b with
            // integers; only the first three are read into Missions.
            string[] bb = download.text.Split('/');
            for (int i = 0; i < 3; i++)
            {
                string[] cc = bb[i].Split(',');

                GameSetting.Missions[i] = new StageMission(int.Parse(cc[0]), int.Parse(cc[1]));
            }
        }

        WWWForm form2 = new WWWForm();
        form2.AddField("stage_idx", GameSetting.Now_ChapterIdx.ToString());
        form2.AddField("stage_idx_sub", GameSetting.Now_StageIdx.ToString());
        // The map request also sends the device identifier.
        form2.AddField("uuid", SystemInfo.deviceUniqueIdentifier);
        form2.AddField("stage_db", Server.testStageDB);

        WWW download2 = new WWW("http://stage-server.example/temp/getStage.php", form2);
        yield return download2;
        if (!string.IsNullOrEmpty(download2.error))
        {
            print("Error downloading: " + download2.error);
        }
        else
        {
            GameSetting.mapXmlData = download2.text;

            // Single mode replaces every loaded scene, including the additive Resources scene.
            SceneManager.LoadScene("Stage", LoadSceneMode.Single);
        }
    }
}
