/*
 * Plays rewarded videos under a cooldown, cycling through the ad media listed in AdMedia.
 * PlayVideo first asks IsRewardReady. IsRewardReady checks the PlayerPrefs time slots and then
 * looks for a ready medium. PlayVideo then records a slot, stores the completion callback and
 * starts a coroutine that waits for the Unity Ads placement. Only a Finished result calls the
 * stored callback. The isChecking flag blocks a second request while the coroutine is still
 * waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class AdVideoManager : MonoBehaviour
{
    public static AdVideoManager instance;
    public const int LimitTimeDelay = 420; // 7분마다 광고 충전
    /// <summary>
    /// Number of PlayerPrefs slots, keyed "AdLastTime0" to "AdLastTime4". Up to five videos can be
    /// watched within any 420-second span.
    /// </summary>
    public const int LimitTimeMaxCount = 5;

    /// <summary>
    /// Number of AdMedia values. NextMedia wraps at it, and IsRewardReady tries each medium once.
    /// </summary>
    private int MediaCount;
    private AdMedia nowMedia;
    /// <summary>
    /// Callback for a finished video. It is replaced on every PlayVideo, so only the latest request
    /// is rewarded.
    /// </summary>
    private EventDelegate CompleteEvent;

    private bool isChecking;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);

        Init();
    }

    private void Init()
    {
        MediaCount = Enum.GetNames(typeof(AdMedia)).Length;

        // The second argument is Unity Ads' test-mode flag.
        Advertisement.Initialize(Advertisement.gameId, false);
    }

    /// <summary>
    /// Runs only after a Finished result. With no callback stored, UI text 2 is shown instead.
    /// </summary>
    void RewardVideoCompletedView()
    {
        if (CompleteEvent != null)
            CompleteEvent.Invoke();
        else
            Alert(LoadTextData.Get_UI(2));
    }

    /// <summary>
    /// Closes the shop first. It then uses the in-game confirm popup while a game is running and
    /// the lobby alert popup otherwise.
    /// </summary>
    void Alert(string _str)
    {
        ShopManager.instance.Close();

        if (GameSetting.isGaming)
            ConfirmPopup.instance.Show(_str, null);
        else
            LB_AlertPopups.instance.GetItem().Show(_str, 42);
    }

    void NextMedia()
    {
        // Round-robin step: the last value wraps back to 0.
        int mediaIdx = (int)nowMedia;
        mediaIdx++;

        if (mediaIdx >= MediaCount)
            mediaIdx = 0;

        nowMedia = (AdMedia)mediaIdx;
    }


    /// <summary>
    /// A slot is usable if it was never written or its stored time is more than 420 s old. If five
    /// ads were watched at 10:00:00, the next is refused until just after 10:07:00.
    /// </summary>
    private bool IsRewardTimeChecking()
    {
        for (int i = 0; i < LimitTimeMaxCount; i++)
        {
            string lastRewardTime = PlayerPrefs.GetString("AdLastTime" + i.ToString(), string.Empty);

            if (lastRewardTime == string.Empty)
                return true;

            else if (DateTime.Parse(lastRewardTime).AddSeconds(LimitTimeDelay) < DateTime.Now)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Writes the current time into the first slot that IsRewardTimeChecking would also accept,
    /// using the same test. With no free slot nothing is written.
    /// </summary>
    void RecodeRewardTime()
    {
        for (int i = 0; i < LimitTimeMaxCount; i++)
        {
            string lastRewardTime = PlayerPrefs.GetString("AdLastTime" + i.ToString(), string.Empty);

            if (lastRewardTime == string.Empty)
            {
                PlayerPrefs.SetString("AdLastTime" + i.ToString(), DateTime.Now.ToString());
                return;
            }
            else if (DateTime.Parse(lastRewardTime).AddSeconds(LimitTimeDelay) < DateTime.Now)
            {
                PlayerPrefs.SetString("AdLastTime" + i.ToString(), DateTime.Now.ToString());
                return;
            }
        }
    }

    /// <summary>
    /// Starting at the current medium, tries each medium once and stops on the first ready one,
    /// which leaves nowMedia pointing at it for PlayVideo.
    /// </summary>
    public bool IsRewardReady()
    {
        if (!IsRewardTimeChecking())
            return false;

        bool isReady = false;

        for (int i = 0; i < MediaCount; i++)
        {
            if (MediaIsReady(nowMedia))
            {
                isReady = true;
                break;
            }

            NextMedia();
        }

        return isReady;
    }

    private bool MediaIsReady(AdMedia _nowMedia)
    {
        switch (_nowMedia)
        {
            case AdMedia.UnityAds:

                // Only UnityAds can report ready. Every other medium falls to the default case and
                // is skipped.
                if (!Advertisement.isSupported)
                    return false;

                if (Advertisement.IsReady("rewardedVideo"))
                    return true;
                else
                    return false;

            default:
                return false;
        }
    }
    /// <summary>
    /// The cooldown slot is recorded before the ad plays, so a skipped or failed video still uses
    /// up a slot. Returns false on a pending check or when nothing is ready. After logging, the
    /// medium advances, so the next request starts from the following one.
    /// </summary>
    public bool PlayVideo(EventDelegate _event, string _playType)
    {
        if (isChecking)
            return false;


        if (!IsRewardReady())
        {
            Alert(LoadTextData.Get_UI(1));
            return false;
        }

        RecodeRewardTime();
        CompleteEvent = _event;

        switch (nowMedia)
        {
            case AdMedia.UnityAds:
                StartCoroutine(CheckingUnityAds());
                break;
            default:
                break;
        }

        // The name is taken before NextMedia runs, so both analytics events log the medium
        // actually used.
        string nowmedia = nowMedia.ToString();

        //유니티 애널리틱스 이벤트기록
        {
            string evName = "adPlay";
            Dictionary<string, object> ev = new Dictionary<string, object>
            {
                { "Media", nowmedia},
                { "Type", _playType }
            };

            Analytics.CustomEvent(evName, ev);
        }
        //파이어베이스 애널리틱스 이벤트 기록
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(
            "adPlay",
            new Firebase.Analytics.Parameter("Media", nowMedia.ToString()),
            new Firebase.Analytics.Parameter("Type", _playType));
        }

        NextMedia();


        return true;
    }

    /// <summary>
    /// Polls every 0.25 s. After the 21st wait, about 5.25 s, it gives up, clears isChecking and
    /// alerts with UI text 2. Loading is hidden on both exits.
    /// </summary>
    IEnumerator CheckingUnityAds()
    {
        isChecking = true;
        int count = 0;

        Loading.instance.Show();

        while (!Advertisement.IsReady("rewardedVideo"))
        {
            yield return new WaitForSeconds(0.25f);
            count++;
            if (count > 20)
            {
                isChecking = false;
                Alert(LoadTextData.Get_UI(2));
                Loading.instance.Hide();
                yield break;
            }
        }

        Loading.instance.Hide();
        isChecking = false;

        // The result arrives later through HandleShowResult.
        var options = new ShowOptions { resultCallback = HandleShowResult };
        Advertisement.Show("rewardedVideo", options);
    }

    /// <summary>
    /// Skipped and Failed give no reward and no message.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                RewardVideoCompletedView();
                break;

            case ShowResult.Skipped:
                break;

            case ShowResult.Failed:
                break;
        }
    }
}
