/*
 * Runs the intro screen. AnimTitle plays title audio and the illustration, and Checking starts a
 * Google Play login check, showing the lobby button when that check completes or after 15 seconds.
 * GoLobby schedules two reminders and loads the Resources scene additively with percent progress.
 * It then sends first-time players to the story and everyone else to NewLobby.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour {
    [SerializeField]
    Animator thisAnim;

    /// <summary>
    /// 로딩바 이미지 및 텍스트 UI
    /// </summary>
    [SerializeField]
    Image uiImage_Loading;
    [SerializeField]
    Text uiText_Loading;
    [SerializeField]
    GameObject btn_GoLobby;
    [SerializeField]
    Animator IntroIllerstAnim;
    public AudioSource introAudio;

    public delegate void ProgressDelegate(float progress);

    bool isShowBtn;
    private void Awake()
    {
        LoadTextData.SetLanguage();
        thisAnim.enabled = true;
    }
    bool isTouch;
    public void AnimTitle()
    {
        // Audio plays when the Sound preference is 0 or unset.
        if (PlayerPrefs.GetInt("Sound", 0) == 0)
            introAudio.Play();
        IntroIllerstAnim.Play("Show", 0, 0);
    }
    public void Checking()
    {
        LoadManager.Init();
        // On first run GLogin is set and the login check runs; on later runs it runs only while
        // GLoginTrue is 1 (the default), otherwise the button shows at once.
        if (PlayerPrefs.GetInt("GLogin", 0) == 0)
        {
            PlayerPrefs.SetInt("GLogin", 1);
            GooglePlayManager.instance.CheckingLogin(
                new EventDelegate(ShowBtn)
                );
        }
        else if (PlayerPrefs.GetInt("GLoginTrue", 1) == 1)
        {
            GooglePlayManager.instance.CheckingLogin(
                new EventDelegate(ShowBtn)
                );
        }
        else
        {
            ShowBtn();
        }
        // Fallback that shows the button after 15 seconds even if the login callback never fires.
        StartCoroutine(IEShowBtn());
    }
    public void ShowBtn()
    {
        // The callback and the timer can both arrive, so only the first call acts.
        if (isShowBtn)
            return;
        isShowBtn = true;
        uiImage_Loading.gameObject.SetActive(true);
        btn_GoLobby.SetActive(true);
    }
    IEnumerator IEShowBtn()
    {
        yield return new WaitForSeconds(15);
        ShowBtn();
    }

    /// <summary>
    /// Intro에서 Lobby로 이동합니다.
    /// </summary>
    public void GoLobby()
    {
        // Ignores repeat taps so scheduling and loading start only once.
        if (isTouch)
            return;

        isTouch = true;
        // Notification failures are swallowed so loading still starts.
        try
        {
            UTNotifications.Manager.Instance.Initialize(false, 0, false);
            UTNotifications.Manager.Instance.CancelAllNotifications();
            if (UTNotifications.Manager.Instance.NotificationsEnabled())
            {
                // After the cancel above, this leaves two reminders: 86400 seconds (one day) and
                // 604800 seconds (seven days) after UnbiasedTime's now.
                UTNotifications.Manager.Instance.ScheduleNotification(UnbiasedTime.Instance.Now().AddSeconds(86400), LoadTextData.Get_UI(140), LoadTextData.Get_UI(159), 999);
                UTNotifications.Manager.Instance.ScheduleNotification(UnbiasedTime.Instance.Now().AddSeconds(604800), LoadTextData.Get_UI(159), LoadTextData.Get_UI(138), 777);
            }
        }
        catch
        {

        }
        StartCoroutine(LoadSceneAsyncByName("Resources",
            (float progress) =>
            {
                OnLoadLevelProgressUpdate(progress);
            }));
    }
    public IEnumerator LoadSceneAsyncByName(string nextLevel, ProgressDelegate progressDelegate)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(nextLevel, LoadSceneMode.Additive); // load async
        while (!async.isDone)
        {
            progressDelegate(async.progress);
            // Unity holds progress at 0.9 until activation is allowed, so allowing it past 0.8
            // lets isDone turn true and the loop end.
            async.allowSceneActivation = async.progress > 0.8f;
            yield return null;
        }

        EndLoad();
    }
    void OnLoadLevelProgressUpdate(float progress)
    {
        // A progress of 0.457 shows as 45, since the int cast truncates.
        uiText_Loading.text = StringMaker.Append("DalnoZo.Pro : ", ((int)(progress * 100)).ToString(), "%..");
    }
    void EndLoad()
    {
        // First stays 0 until GoStory sets it, so only the first completed load goes to the story.
        if (PlayerPrefs.GetInt("First", 0) == 0)
        {
            GoStory();
        }
        else
        {
            btn_GoLobby.SetActive(false);
            uiText_Loading.text = LoadTextData.Get_UI(108);
            SceneManager.LoadScene("NewLobby");
        }
    }
    public void GoStory()
    {
        PlayerPrefs.SetInt("First", 1);
        btn_GoLobby.SetActive(false);
        uiText_Loading.text = LoadTextData.Get_UI(108);
        GameSetting.Now_ChapterIdx = 0;
        GameSetting.Now_StageIdx = 1;
        SceneManager.LoadScene("IntroAnim");
    }
}
