// Stand-ins for the ad and analytics services that UnityAds.cs calls: Unity Ads
// (UnityEngine.Advertisements), the AdMob plug-in (AndroidAdMobController, AndroidAdMob.Client,
// GoogleMobileAdBanner, GADBannerSize) and Google Analytics (AndroidGoogleAnalytics). Nothing is
// shown or sent: each prints what it does. The static switches are for tests and typed commands.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    /// <summary>
    /// Imitates the Unity Ads, AdMob and Google Analytics calls by logging messages, with no
    /// network work. Static switches decide the outcomes: Advertisement.available and result for
    /// videos, AndroidAdMobController.fill for whether loads succeed, and rewarded for whether a
    /// rewarded video pays out. An AdMob interstitial or rewarded video is shown and fires its
    /// events only after a filled load.
    /// </summary>
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>Switches: whether a video is available, and how a shown video ends.</summary>
        public static bool available = true;
        public static ShowResult result = ShowResult.Finished;
        static bool initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
            Debug.Log("Unity Ads: initialised for game " + gameId);
        }

        public static bool IsReady(string placementId = null) => initialized && available;

        public static void Show(string placementId = null, ShowOptions options = null)
        {
            Debug.Log("Unity Ads: " + (placementId ?? "video") + " played, " + result);
            // Calls the callback at once, before Show returns; real Unity Ads plays the video
            // first and reports the result later.
            options?.resultCallback?.Invoke(result);
        }
    }
}

public enum GADBannerSize { SMART_BANNER }

public class GoogleMobileAdBanner
{
    public bool IsLoaded { get; internal set; }
    public bool IsOnScreen { get; private set; }
    public bool ShowOnLoad { get; set; } = true;

    public void Show()
    {
        IsOnScreen = true;
        Debug.Log("AdMob: banner shown");
    }

    public void Hide()
    {
        IsOnScreen = false;
        Debug.Log("AdMob: banner hidden");
    }
}

public class AndroidAdMobController
{
    /// <summary>Switches: whether the ad network fills a load (no fill by default), and whether a
    /// shown rewarded video is watched to its end and so earns the reward.</summary>
    public static bool fill;
    public static bool rewarded = true;
    static AndroidAdMobController instance;
    public static AndroidAdMobController Instance => instance ??= new AndroidAdMobController();

    bool interstitialLoaded, rewardedLoaded;
    public event Action OnInterstitialLoaded, OnInterstitialOpened, OnRewardedVideoLoaded, OnRewardedVideoAdClosed, OnRewarded;

    public void Init(string bannersUnitId, string interstitialUnitId) => Debug.Log("AdMob: initialised");
    public void SetInterstisialsUnitID(string id) { }
    public void SetBannersUnitID(string id) { }
    public void SetRewardedVideoAdUnitID(string id) { }

    public void LoadInterstitialAd()
    {
        if (!fill) return;
        interstitialLoaded = true;
        OnInterstitialLoaded?.Invoke();
    }

    public void LoadRewardedVideo()
    {
        if (!fill) return;
        rewardedLoaded = true;
        OnRewardedVideoLoaded?.Invoke();
    }

    public void ShowInterstitialAd()
    {
        if (!interstitialLoaded) return;
        interstitialLoaded = false;
        Debug.Log("AdMob: interstitial shown");
        OnInterstitialOpened?.Invoke();
    }

    public void ShowRewardedVideo()
    {
        if (!rewardedLoaded) return;
        rewardedLoaded = false;
        Debug.Log("AdMob: rewarded video shown" + (rewarded ? "" : ", closed before its end"));
        if (rewarded) OnRewarded?.Invoke();
        OnRewardedVideoAdClosed?.Invoke();
    }

    public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        Debug.Log("AdMob: banner requested at " + anchor + (fill ? ", loaded" : ", no fill"));
        return new GoogleMobileAdBanner { IsLoaded = fill };
    }
}

public static class AndroidAdMob
{
    public static AndroidAdMobController Client => AndroidAdMobController.Instance;
}

public class AndroidGoogleAnalytics
{
    static AndroidGoogleAnalytics instance;
    public static AndroidGoogleAnalytics Instance => instance ??= new AndroidGoogleAnalytics();

    public void StartTracking() => Debug.Log("Analytics: tracking started");
    public void SetTrackerID(string id) => Debug.Log("Analytics: tracker " + id);
    public void SendView(string screen) => Debug.Log("Analytics: view " + screen);
    public void SendEvent(string category, string action, string label) => Debug.Log("Analytics: event " + category + " / " + action + " / " + label);
    public void SendEvent(string category, string action, string label, int value) => Debug.Log("Analytics: event " + category + " / " + action + " / " + label + " = " + value);
}
