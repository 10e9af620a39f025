// Stand-in for the Google Mobile Ads plug-in (an ad service, not rebuilt here): no ad is fetched or
// drawn; each call prints "[ads] ...". Only the members that CAdMobManager calls.
using System;

namespace GoogleMobileAds.Api {

    public class AdRequest {
        public const string TestDeviceSimulator = "SIMULATOR";

        public class Builder {
            /// <summary>
            /// Each builder method here ignores its argument, and Build returns an empty request;
            /// the plug-in's builder puts these settings into the request.
            /// </summary>
            public Builder AddTestDevice(string deviceId) { return this; }
            public Builder AddKeyword(string keyword) { return this; }
            public Builder TagForChildDirectedTreatment(bool value) { return this; }
            public Builder AddExtra(string key, string value) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class BannerView {
        readonly string adUnitId;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { Console.WriteLine("[ads] banner loaded " + adUnitId); }
        public void Show() { Console.WriteLine("[ads] banner shown"); }
        public void Hide() { Console.WriteLine("[ads] banner hidden"); }
    }

    /// <summary>Show prints, then raises OnAdClosed as if the player closed the ad.</summary>
    public class InterstitialAd {
        readonly string adUnitId;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { Console.WriteLine("[ads] interstitial loaded " + adUnitId); }
        public void Destroy() { Console.WriteLine("[ads] interstitial destroyed"); }

        public void Show() {
            Console.WriteLine("[ads] interstitial shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd {
        bool loaded;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public void LoadAd(AdRequest request, string adUnitId) {
            // This stub counts the video as loaded at once, whereas the plug-in loads it over the
            // network and reports readiness later.
            loaded = true;
            Console.WriteLine("[ads] rewarded video loaded " + adUnitId);
        }

        public bool IsLoaded() { return loaded; }

        public void Show() {
            loaded = false;
            Console.WriteLine("[ads] rewarded video shown");
        }
    }
}
