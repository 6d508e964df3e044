/*
 * Creates and holds the Google Mobile Ads banner, interstitial and native-express views for the
 * whole session as one surviving instance. Awake builds all three ad views, starts loading them
 * and hides those that are visible. The Show and Hide methods toggle them later, skipping players
 * who removed ads. Closing the interstitial triggers a reload so the next show has an ad.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class AdmobManager : MonoBehaviour
{
    public static AdmobManager instance;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        // The bottom banner loads at startup and stays hidden until Show_BotBanner.
        adBannerView = new BannerView("YOUR_BANNER_AD_UNIT_ID", AdSize.SmartBanner, AdPosition.Bottom);
        adBannerView.LoadAd(CreateAdRequest());
        adBannerView.Hide();
        interstitial = new InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");
        // Subscribed before the first load so every close, including the first, requests a new ad.
        interstitial.OnAdClosed += EventAdClose;
        interstitial.LoadAd(CreateAdRequest());



        int width = (int)(Screen.width * 0.35f);
        int height = (int)(width * 0.9f);
        // A 320×280 view centred on screen, kept hidden until ShowEndAd.
        EndAdBannerView = new NativeExpressAdView("YOUR_NATIVE_EXPRESS_AD_UNIT_ID", new AdSize(320, 280), AdPosition.Center);
        EndAdBannerView.LoadAd(new AdRequest.Builder().Build());
        EndAdBannerView.Hide();
    }

    #region BANNER
    BannerView adBannerView;
    InterstitialAd interstitial;
    NativeExpressAdView EndAdBannerView;

    public void SetEndAd(Vector2 _size, Vector2 _pos)
    {
    }

    public void ShowEndAd()
    {
        EndAdBannerView.Show();
    }

    public void HideEndAd()
    {
        EndAdBannerView.Hide();
    }

    /// <summary>
    /// Does nothing if Awake never ran or the player has the remove-ads flag. Hide_BotBanner skips
    /// that flag, so the banner can always be hidden.
    /// </summary>
    public void Show_BotBanner()
    {
        if (adBannerView == null) return;
        if (UData_Info.main.IsRemoveAds()) return;

        adBannerView.Show();
    }

    public void Hide_BotBanner()
    {
        if (adBannerView == null) return;
        adBannerView.Hide();
    }

    /// <summary>
    /// Only for team level 3 and above, shown after a 0.5 s delay.
    /// </summary>
    public void Show_FrontBanner_InLobby()
    {
        if (UData_Info.main.GetTeamLevel(-1) < 3) return;
        Show_FrontBanner(0.5f);
    }

    public void Show_FrontBanner(float _delayTime = 0)
    {
        if (interstitial == null) return;
        if (UData_Info.main.IsRemoveAds()) return;

        if (Time.time < 0f)
        {
            if (UData_Info.main.GetTeamLevel(-1) < 2)
                return;
        }

        // A zero delay shows at once. Any other value waits that many scaled seconds in a
        // coroutine, so it stalls while Time.timeScale is 0.
        if (_delayTime == 0)
            interstitial.Show();
        else
            StartCoroutine(IEShowFrontBanner(_delayTime));
    }

    System.Collections.IEnumerator IEShowFrontBanner(float _delayTime)
    {
        yield return new WaitForSeconds(_delayTime);

        interstitial.Show();
    }


    /// <summary>
    /// Loads the next interstitial into a new object once the current one closes.
    /// </summary>
    public void EventAdClose(object sender, EventArgs args)
    {
        interstitial.OnAdClosed -= EventAdClose;
        interstitial.Destroy();
        interstitial = new InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");
        interstitial.OnAdClosed += EventAdClose;
        interstitial.LoadAd(CreateAdRequest());
    }

    /// <summary>
    /// Every request carries the "game" keyword, an unknown gender and no child-directed tag.
    /// </summary>
    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder().AddKeyword("game").SetGender(Gender.Unknown).TagForChildDirectedTreatment(false).Build();
    }
    #endregion
}
