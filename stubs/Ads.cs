// Stand-ins for the ad services, which are not rebuilt here: Unity Ads (UnityEngine.Advertisements)
// and the Api types of the Google Mobile Ads plugin that src/GoogleMobileAds lacks. An ad that
// would show is printed.
using System;
using UnityEngine.Advertisements;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static string gameId;

        public static void Initialize(string gameId) => Advertisement.gameId = gameId;

        public static bool IsReady(string placementId = null) => gameId != null;

        public static void Show(string placementId = "video", ShowOptions showOptions = null)
        {
            if (IsReady()) Console.WriteLine("[ad] unity " + placementId);
            showOptions?.resultCallback(IsReady() ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddExtra(string key, string value) => this;

            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        // An interstitial shows once per load.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("[ad] admob interstitial " + adUnitId);
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }
}
