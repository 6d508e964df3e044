/*
 * Social button panel. Awake keeps it active only on Android and shows the Twitter button for
 * Japanese and the Facebook button otherwise. The handlers open the Google Play achievement or
 * leaderboard views, or the chosen social page in a browser.
 */
using UnityEngine;

public class GooglePlayBtn : MonoBehaviour
{
    [SerializeField] private GameObject Btn_Twitter;
    [SerializeField] private GameObject Btn_Facebook;
    
    void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Do Nothing
        }
        else
        {
            gameObject.SetActive(false);
        }

        // Runs even when the panel was just deactivated, so the right button is already set if the
        // panel is turned on later.
        if (Setting.nowLanguage == LanguageType.jp) {
            Btn_Twitter.SetActive(true);
            Btn_Facebook.SetActive(false);
        } else {
            Btn_Twitter.SetActive(false);
            Btn_Facebook.SetActive(true);
        }
    }

    public void ShowAchievement()
    {
        GooglePlayManager.instance.ShowAchievement();  
    }

    public void ShowLeaderboard()
    {
        GooglePlayManager.instance.ShowLeaderboard();
    }

    public void GO_FaceBook()
    {
        Application.OpenURL("https://www.facebook.com/SampleStudio.mobile");
    }

    public void GO_Twitter()
    {
        Application.OpenURL("https://twitter.com/samplestudio_ja");
    }

}
