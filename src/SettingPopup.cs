/*
 * Drives the settings popup. PanelOn rebuilds every toggle label and sprite from the live sound,
 * notification and Google Play login state each time the popup opens. Each button handler flips
 * one setting and redraws only that row. Closing goes through PanelOff, which is also registered
 * with EscapeKey so the back key closes the popup; deactivating the panel object is a separate
 * step in Hide. Cloud load is rate-limited by a timestamp kept in PlayerPrefs, a language change
 * reloads the Intro scene, and the gift button stays hidden until FB_Manager reports a gift
 * through SetPresentShow.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class SettingPopup : MonoBehaviour
{
    [SerializeField] GameObject panel;
    [SerializeField] Animator thisAnim;

    /// <summary>
    /// For both the sound and push buttons, index 0 is the on-state sprite and index 1 the
    /// off-state sprite, so the array needs at least two entries.
    /// </summary>
    [SerializeField] Sprite[] btnSprites;
    [SerializeField] Text soundText;
    [SerializeField] Image soundImage;
    [SerializeField] Text pushText;
    [SerializeField] Image pushImage;
    [SerializeField] GameObject credit;

    [SerializeField] Text Text_Google;
    [SerializeField] Text Text_Id;

    [SerializeField] GameObject mainContent;
    [SerializeField] GameObject langaugeContent;

    [SerializeField] GameObject saveBtn;
    [SerializeField] GameObject loadBtn;
    [SerializeField] GameObject btn_Present;
    /// <summary>
    /// Seconds that must pass after the time stored under LoadCloud before another cloud load is
    /// allowed; 1800 s is 30 minutes.
    /// </summary>
    private const float LoadTimeDelay = 1800f;
    public const string LoadCloud = "LoadCloud";

    /// <summary>
    /// OpenHelp indexes this array by the integer value of Setting.nowLanguage, so its order must
    /// follow the LanguageType enum; index 1 is the fallback.
    /// </summary>
    public string[] HelpUrl = new string[]
    {
        "https://support.example/korean_help",
        "https://support.example/english_help",
        "https://support.example/japanese_help",
        "https://support.example/chinesetw_help",
        "https://support.example/chinese_help",
        "https://support.example/germany_help",
        "https://support.example/french_help",
        "https://support.example/spanish_help",
        "https://support.example/turkish_help"
    };

    public void PanelOn()
    {
        mainContent.SetActive(true);
        langaugeContent.SetActive(false);

        // Cloud save and load need a signed-in Google Play session, so both buttons are shown only
        // while logged in.
        if (GooglePlayManager.instance.isLogin)
        {
            saveBtn.SetActive(true);
            loadBtn.SetActive(true);
        }
        else
        {
            saveBtn.SetActive(false);
            loadBtn.SetActive(false);
        }

        if (SoundManager.instance.GetSoundMute())
        {
            soundText.text = LoadTextData.Get_UI(132);
            soundImage.sprite = btnSprites[1];
        }
        else
        {
            soundText.text = LoadTextData.Get_UI(131);
            soundImage.sprite = btnSprites[0];
        }

        bool isEnabled = UTNotifications.Manager.Instance.NotificationsEnabled();
        if (!isEnabled)
        {
            pushText.text = "PUSH : OFF";
            pushImage.sprite = btnSprites[1];
        }
        else
        {
            pushText.text = "PUSH : ON";
            pushImage.sprite = btnSprites[0];
        }

        Text_Id.text = "ID : " + MonoSave<UData_Info>.main.GetUserId();
        SetGoogle();

        SoundManager.instance.PlayOneShot(28);
        // The action registered here is removed by the RemoveAction call in PanelOff, so each
        // opening should be matched by exactly one PanelOff.
        MonoSingleton<EscapeKey>.instance.AddAction(new EventDelegate(PanelOff));
        panel.SetActive(true);
        // The gift button is hidden first and shown again only if the asynchronous gift check
        // calls SetPresentShow, so a button left over from an earlier opening never lingers.
        btn_Present.SetActive(false);
        FB_Manager.instance.IsPresentChecking(new EventDelegate(SetPresentShow));
        thisAnim.Play(AnimHash.Show, 0, 0);
    }

    public void SetGoogle()
    {
        if(GooglePlayManager.instance.isLogin)
        {
            Text_Google.text = "Google Play Logout";
        }
        else
        {
            Text_Google.text = "Google Play";
        }
    }

    public void PanelOff()
    {
        // This only starts the hide animation; the panel object stays active until Hide runs.
        thisAnim.Play(AnimHash.Hide, 0, 0);
        MonoSingleton<EscapeKey>.instance.RemoveAction();
    }

    public void Hide()
    {
        panel.SetActive(false);
    }

    public void Btn_Credit()
    {
        PanelOff();
        credit.SetActive(true);
    }

    public void Btn_Sound()
    {
        bool isMute = SoundManager.instance.GetSoundMute();
        isMute = !isMute;
        SoundManager.instance.SetSoundMute(isMute);
        if (isMute)
        {
            soundText.text = LoadTextData.Get_UI(132);
            soundImage.sprite = btnSprites[1];
        }
        else
        {
            soundText.text = LoadTextData.Get_UI(131);
            soundImage.sprite = btnSprites[0];
        }
    }

    public void Btn_Push()
    {
        bool isEnabled = UTNotifications.Manager.Instance.NotificationsEnabled();
        isEnabled = !isEnabled;
        UTNotifications.Manager.Instance.SetNotificationsEnabled(isEnabled);
        if (!isEnabled)
        {
            pushText.text = "Push : OFF";
            pushImage.sprite = btnSprites[1];
        }
        else
        {
            pushText.text = "Push : ON";
            pushImage.sprite = btnSprites[0];
        }
    }

    public void Btn_Language()
    {
        mainContent.SetActive(false);
        langaugeContent.SetActive(true);
    }

    public void Btn_GooglePlay()
    {
        // The popup closes right after login or logout, so the Google label is refreshed by
        // SetGoogle on the next PanelOn rather than here.
        if (GooglePlayManager.instance.isLogin)
        {
            GooglePlayManager.instance.Logout();
        }
        else
        {
            GooglePlayManager.instance.Login();
        }
        PanelOff();
    }

    public void Btn_SaveCloud()
    {
        GooglePlayManager.instance.SaveToCloud(true);
    }

    public void Btn_LoadCloud()
    {
        string lastTimeStr = PlayerPrefs.GetString(LoadCloud, string.Empty);

        // An empty string means no load has been recorded, so the cooldown check is skipped.
        if (lastTimeStr != string.Empty)
        {
            var lastTime = DateTime.Parse(lastTimeStr);

            if (lastTime.AddSeconds(LoadTimeDelay) > UnbiasedTime.Instance.Now())
            {
                // The remaining minutes get one added so a partial minute never shows as zero. For
                // example, a load 12.5 minutes ago leaves 17.5, plus 1 gives 18.5, shown as 18.
                var diff = (lastTime.AddSeconds(LoadTimeDelay) - UnbiasedTime.Instance.Now()).TotalMinutes + 1;
                MonoSingleton<LB_AlertPopups>.instance.GetItem()
                    .Show("After a while it's possible.", ((int) diff) + " minute.", 42);

                return;
            }
        }

        GooglePlayManager.instance.LoadFromCloud();
    }

    /// <summary>
    /// Any string that does not match a LanguageType name falls back to en. The game then reloads
    /// from the Intro scene so every text is rebuilt in the new language.
    /// </summary>
    public void SetLanguage(string _type)
    {
        try
        {
            Setting.nowLanguage = (LanguageType)Enum.Parse(typeof(LanguageType), _type);
        }
        catch
        {
            Setting.nowLanguage = LanguageType.en;
        }

        LoadTextData.SetLanguage(Setting.nowLanguage);
        SoundManager.instance.BGMStop();
        SceneManager.LoadScene("Intro");
    }

    public void OpenPrivacy()
    {
        Application.OpenURL("https://support.example/privacy-policy");
    }

    public void OpenHelp()
    {
        // An out-of-range language index throws, and the catch opens HelpUrl[1] instead.
        try
        {
            Application.OpenURL(HelpUrl[(int) Setting.nowLanguage]);
        }
        catch
        {
            Application.OpenURL(HelpUrl[1]);
        }
        
    }

    public void Btn_Present()
    {
        // Once FB_Manager has handled the gift, SetPresentHide hides the button again.
        FB_Manager.instance.GetPresent(new EventDelegate(SetPresentHide));
    }

    public void SetPresentShow() { btn_Present.SetActive(true); }
    public void SetPresentHide() { btn_Present.SetActive(false); }
}
