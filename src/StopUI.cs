/*
 * Pause menu. Showing it refreshes the three mission icons and texts and the sound icon, sets the
 * time scale to zero and shows a bottom banner, and losing app focus opens it automatically.
 * Hiding takes two steps: HideStopUI starts the hide animation and Hide does the actual resume.
 * Retry asks for confirmation, checks hearts, logs the partial result and restarts the current
 * stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class StopUI : MonoSingleton<StopUI> {
	[SerializeField] private GameObject stopUIInner;
	[SerializeField] private Animator thisAnim;

	[SerializeField] private Image[] Image_MissionIcons;
    [SerializeField] private Text[] Image_MissionText;
	[SerializeField] private Sprite sprite_MissionO;
	[SerializeField] private Sprite sprite_MissionX;

	[SerializeField] private Image Image_SoundBtn;
	[SerializeField] private Sprite sprite_SoundOn;
	[SerializeField] private Sprite sprite_SoundOff;
	[SerializeField] private GameObject Gobj_Retry;

	public bool isShow;
	
	/// <summary>
	/// Unity calls this when focus changes; only a loss of focus shows the menu.
	/// </summary>
	void OnApplicationFocus(bool focusStatus) {
		if (!focusStatus) {
			ShowStopUI();
		}
	}


	public void ToggleStopUI() {
		if (isShow)
			HideStopUI();
		else
			ShowStopUI();
	}

	public void SetMission() {
		for (int i = 0; i < 3; i++) {
			// Slots 0-2 of GameSetting.Missions must exist, and each gets a pass or fail icon from
			// VictoryManager.
			if (VictoryManager.CheckMission(GameSetting.Missions[i])) {
				Image_MissionIcons[i].sprite = sprite_MissionO;
			} else {
				Image_MissionIcons[i].sprite = sprite_MissionX;
			}

            Image_MissionText[i].text = GameSetting.Missions[i].GetNowText();
        }

		//미션 정보 갱신
	}
	
	public void SetSoundIcon() {
		if (SoundManager.instance.GetSoundMute()) {
			Image_SoundBtn.sprite = sprite_SoundOff;
		} else {
			Image_SoundBtn.sprite = sprite_SoundOn;
		}
	}


	public void ShowStopUI() {
		if (GameSetting.gameType == GameType.Unlimited)
			Gobj_Retry.SetActive(false);
        
		SetMission();
		SetSoundIcon();

		SoundManager.instance.PlayOneShot(68);
		TestResult.instance.Show();

        // Once the game has ended, the contents are still refreshed, but time keeps running and
        // the panel stays hidden.
        if (GameManager.instance.isEndGame)
            return;

		Time.timeScale = 0;
        isShow = true;
		stopUIInner.SetActive(true);
		thisAnim.Play(AnimHash.Show, 0, 0f);
		AdmobManager.instance.Show_BotBanner();
	}


	public void HideStopUI() {
		TestResult.instance.Hide();
		thisAnim.Play(AnimHash.Hide, 0, 0f);
	}
	
	public void Hide() {
		// Time stays at zero if another pause, such as StopTextUI, is still active.
		if (!GameSetting.IsGameStop)
			Time.timeScale = 1;

		isShow = false;
		stopUIInner.SetActive(false);
		AdmobManager.instance.Hide_BotBanner();
	}


	public void GoHome() {
		ConfirmPopup.instance.Show(LoadTextData.Get_UI(7), new EventDelegate(GameManager.instance.GoHome));
	}

	public void RetryGame() {
        // Hearts matter only when spending is on and hearts are not unlimited; without a playable
        // heart, the heart popup opens instead of the confirm dialog.
        if (UData_Info.main.IsHeartSpend && !UData_Info.main.IsHeartUnlimited())
        {
            if (UData_Info.main.CheckingPlayGamePossible())
                ConfirmPopup.instance.Show(LoadTextData.Get_UI(65), new EventDelegate(RetryStage));
            else
                HeartConfirm.instance.Open();
        }
        else
        {
            ConfirmPopup.instance.Show(LoadTextData.Get_UI(64), new EventDelegate(RetryStage));
        }
	}

	public void RetryStage() {
        // Runs before Hide and the restart, so the log uses the current clear percent and stage.
        SetResult();
        GameManager.instance.SetEndGameAnalytics("sRetry");
		Hide();
        GamePlayLog.Reset();

        UData_Info.main.CheckingHeartSpend();

        // Always restarts in Base mode.
        LB_GameManager.instance.StartGame(GameSetting.Now_ChapterIdx, GameSetting.Now_StageIdx, GameType.Base, false); 
    }

    public void SetResult()
    {
        if (GameSetting.gameType == GameType.Base)
        {
            int p = StageManager.instance.GetClearPercent();
           
            

            // Below 20 percent nothing is logged, and stages above 10 are skipped as well.
            // Example: 35 percent on stage 4, never cleared, logs a Stop result with isFirst true.
            if (p < 20)
                return;

            bool isComplete = false;

            if (GameSetting.Now_StageIdx > 10)
                isComplete = true;

            //스테이지 완료일때
            if (!isComplete)
            {
                bool isFirst = false;

                if (!UData_Stage.main.IsClearStage(GameSetting.Now_ChapterIdx, GameSetting.Now_StageIdx))
                    isFirst = true;
                
                Udata_Log.main.SetResult(StageResult.Stop, GameSetting.Now_ChapterIdx, GameSetting.Now_StageIdx, SavePoint.instance.RelayUse, Delivery.heroDeliverys.Count,0, isFirst, StageManager.instance.GetClearPercent());
            }
        }
    }

	public void SoundToggle() {
		if (SoundManager.instance.GetSoundMute())
			SoundManager.instance.SetSoundMute(false);
		else
			SoundManager.instance.SetSoundMute(true);

		SetSoundIcon();
    }
}
