// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): no ad network is reached. A loaded
// ad is ready at once; showing a loaded rewarded video raises OnAdRewarded, then OnAdClosed, as a
// video watched to its end does.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
        public static void SetiOSAppPauseOnBackground(bool pause) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public readonly int Width, Height;
        AdSize(int width, int height) { Width = width; Height = height; }
        public static readonly AdSize Banner = new AdSize(320, 50);
    }

    public enum AdPosition { Bottom }

    public class BannerView
    {
        readonly AdSize size;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { this.size = size; }
        public void LoadAd(AdRequest request) { }
        public void Show() { }
        public void Hide() { }
        public void Destroy() { }
        /// <summary>
        /// Width and height come back as the AdSize's own figures, 320 by 50 for a banner, while
        /// the real SDK scales them to the screen's pixel density.
        /// </summary>
        public float GetWidthInPixels() => size.Width;
        public float GetHeightInPixels() => size.Height;
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { loaded = true; }
        public bool IsLoaded() => loaded;
        public void Show() { loaded = false; }
        public void Destroy() { loaded = false; }
    }

    public class Reward : EventArgs { }

    public class RewardBasedVideoAd
    {
        bool loaded;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId) { loaded = true; }
        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
