/*
 * Plain stand-in for the Google Mobile Ads plug-in (banner, interstitial and native-express ads):
 * no ad service is reached and no ad is drawn. Requests are built, loading and showing do
 * nothing; with no ad loaded, an interstitial never closes.
 */
using System;

namespace GoogleMobileAds.Api
{
    public enum Gender { Unknown, Male, Female }

    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize(0, 0);
        public AdSize(int width, int height) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            readonly AdRequest m_Request = new AdRequest();
            public Builder AddKeyword(string keyword) { return this; }
            public Builder SetGender(Gender gender) { return this; }
            public Builder TagForChildDirectedTreatment(bool tag) { return this; }
            public AdRequest Build() { return m_Request; }
        }
    }

    /// <summary>What the ad views share: loading and showing, which draw nothing here.</summary>
    public abstract class AdView
    {
        protected AdView(string adUnitId) { }
        public void LoadAd(AdRequest request) { }
        public void Show() { }
        public void Hide() { }
        public void Destroy() { }
    }

    public class BannerView : AdView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base(adUnitId) { }
    }

    public class NativeExpressAdView : AdView
    {
        public NativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position) : base(adUnitId) { }
    }

    public class InterstitialAd : AdView
    {
        /// <summary>Raised when a shown ad is closed; the stand-in shows none, so it is never raised.</summary>
        public event EventHandler<EventArgs> OnAdClosed { add { } remove { } }
        public InterstitialAd(string adUnitId) : base(adUnitId) { }
    }
}
