// Stand-in for the Google Mobile Ads SDK (ad service), written for this project: every ad loads at
// once, and showing or hiding one prints a line.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }

            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        /// <summary>
        /// Raises OnAdLoaded at once inside LoadAd and never raises OnAdFailedToLoad, whereas the
        /// real SDK loads asynchronously and can fail.
        /// </summary>
        public void LoadAd(AdRequest request) { OnAdLoaded?.Invoke(this, EventArgs.Empty); }

        public void Show() { Console.WriteLine("banner shown"); }

        public void Hide() { Console.WriteLine("banner hidden"); }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { OnAdLoaded?.Invoke(this, EventArgs.Empty); }

        public void Show()
        {
            Console.WriteLine("interstitial shown");
            // The real ad raises OnAdClosed only when the user dismisses it.
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
