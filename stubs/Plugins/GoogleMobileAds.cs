/*
 * Plain stand-in for the Google Mobile Ads plug-in (banner, interstitial and native-express ads):
 * no ad service is reached and no ad is drawn. Requests are built and kept, and each view only
 * remembers whether it was asked to show; with no ad loaded, an interstitial never closes.
 */
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public enum Gender { Unknown, Male, Female }

    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize(0, 0);
        public int Width { get; private set; }
        public int Height { get; private set; }
        public AdSize(int width, int height) { Width = width; Height = height; }
    }

    public class AdRequest
    {
        public readonly List<string> Keywords = new List<string>();
        public Gender? Gender { get; private set; }
        public bool? ChildDirected { get; private set; }

        public class Builder
        {
            readonly AdRequest m_Request = new AdRequest();
            public Builder AddKeyword(string keyword) { m_Request.Keywords.Add(keyword); return this; }
            public Builder SetGender(Gender gender) { m_Request.Gender = gender; return this; }
            public Builder TagForChildDirectedTreatment(bool tag) { m_Request.ChildDirected = tag; return this; }
            public AdRequest Build() { return m_Request; }
        }
    }

    /// <summary>What the ad views share: the unit id, the last request, and whether the view is asked to show.</summary>
    public abstract class AdView
    {
        public string AdUnitId { get; private set; }
        public AdRequest LastRequest { get; private set; }
        public bool Shown { get; private set; }
        protected AdView(string adUnitId) { AdUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { LastRequest = request; }
        public void Show() { Shown = true; }
        public void Hide() { Shown = false; }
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
