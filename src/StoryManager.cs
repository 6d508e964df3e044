/*
 * Plays the intro story as a chain of cuts. Next plays one cut and then locks until SetNextPass
 * unlocks it and advances again a second later. After the last cut the prompt buttons appear, and
 * one more Next ends the story. EndStory then loads the lobby, or on first launch sets up the
 * first stage and fetches its map before loading it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class StoryManager : MonoSingleton<StoryManager> {
	private const int maxCount = 6;
	[SerializeField] private IntroStoryScene[] items;
	[SerializeField] private GameObject tapToContinue;
	[SerializeField] private GameObject skipBtn;
	[SerializeField] private GameObject nextBtn;
	
	private int nowScene = 0;
	private bool isEnd = false;
	private bool isNextPass = true;

	void Start() {
		StartCoroutine(IEFrist());
	}
	
	/// <summary>
	/// After the first cut starts, the music on source 0 stops looping and a 30-second camera pan
	/// begins.
	/// </summary>
	IEnumerator IEFrist() {
		yield return new WaitForSeconds(1.5f);
		Next();
		yield return new WaitForSeconds(0.5f);
		SoundManager.instance.source[0].loop = false;
		yield return new WaitForSeconds(1f);
		StoryCamera.instance.SetMove(30, new Vector3(0, -23, 0));
	}

	public void EndStory() {
		// Only the first call counts, until a failed stage download clears isEnd.
		if (isEnd)
			return;

		isEnd = true;

		if (PlayerPrefs.GetInt("First", 0) == 0) {
			SetFirstStage();
		} else {
			SceneManager.LoadScene("NewLobby");
		}
	}

	private void SetFirstStage() {
		SCStruct _sc = LoadSCData.GetItem(0, 1);

		GameSetting.Now_ChapterIdx = 0;
		GameSetting.Now_StageIdx = 1;

		GameSetting.result = GameResult.None;
		GameSetting.returnType = LobbyReturnType.None;
		GameSetting.StageCPR = 1f;

		// Copies the three missions of chapter 0, stage 1 from the SC data.
		for (int i = 0; i < 3; i++) {
			GameSetting.Missions[i] = new StageMission(_sc.missions[i].idx, _sc.missions[i].value);
		}

		GameSetting.StartHeroCount = Delivery.Ready();

        StartCoroutine(IELoadXmlToPHPServer(0, 1));
    }

    private IEnumerator IELoadXmlToPHPServer(int _idx, int _subIdx)
    {
        WWWForm form = new WWWForm();
        form.AddField("stage_idx", _idx.ToString());
        form.AddField("stage_idx_sub", _subIdx.ToString());
        form.AddField("uuid", SystemInfo.deviceUniqueIdentifier);

        form.AddField("stage_db", Server.testStageDB);


        WWW download = new WWW("http://stage-server.example/temp/getStage.php", form);
        yield return download;

        // On error the story stays on screen and the next tap tries again.
        if (!string.IsNullOrEmpty(download.error))
        {
            print("Error downloading: " + download.error);
            isEnd = false;
            isNextPass = true;
        }
        else
        {
            PlayerPrefs.SetInt("First", 1);
            GameSetting.mapXmlData = download.text;
            SceneManager.LoadScene("Stage");
        }

    }

    public void Next() {
		if (!isNextPass)
			return;

		// Example: cuts 0-5 play in turn. At nowScene 6 the buttons appear and nowScene becomes 7
		// while isNextPass stays true, so the next call ends the story.
		if (nowScene == maxCount) {
			nowScene++;
			nextBtn.SetActive(true);
			tapToContinue.SetActive(true);
			skipBtn.SetActive(false);
		} else if (nowScene > maxCount) {
			isNextPass = false;
			EndStory();
		} else {
			isNextPass = false;
			items[nowScene].PlayCut();
			nowScene++;
		}
	}

	private IEnumerator IENext() {
		yield return new WaitForSeconds(1);
		
		if (isNextPass)
			Next();
	}

	public void SetNextPass() {
		isNextPass = true;
		StartCoroutine(IENext());
	}
}
