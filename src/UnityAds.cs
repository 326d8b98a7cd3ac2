/*
 * Serves as the single persistent ad and analytics hub. The first instance to wake registers with
 * GameController, survives scene loads, starts Unity Ads, Google Analytics and AdMob, and
 * subscribes to AdMob load, open, close and reward events. Those events keep the ready flags
 * current, and the Show methods read these flags to pick AdMob, Unity Ads or custom ads in fixed
 * fallback orders. A rewarded play stores a RewardType that HandleShowResult reads when the play
 * ends to pay out. Banners are cached in a static dictionary keyed by game object name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.SocialPlatforms;

public class UnityAds : MonoBehaviour
{

  StoreController ref_StoreController;

  /// <summary>
  /// Static, so it is shared by every instance and marks that one copy already owns the ad setup.
  /// </summary>
  private static bool isAlReady;

  /// <summary>
  /// Set by the AdMob loaded event and cleared by the opened event; the AdMob-first Show methods
  /// branch on it.
  /// </summary>
  private bool IsInterstisialsAdReady;
  private bool IsRewardedVideoAdReady;

  private GoogleMobileAdBanner banner;

  private string InterstitialUnitId = "ca-app-pub-0000000000000000/0000000001";
  private string BannersUnitId = "ca-app-pub-0000000000000000/0000000002";

  private string RewardedVideoAdUnitID = "ca-app-pub-0000000000000000/0000000003";
  public GADBannerSize size = GADBannerSize.SMART_BANNER;
  public TextAnchor anchor = TextAnchor.LowerCenter;
  /// <summary>
  /// Which reward a Unity rewarded play pays for; read in HandleShowResult and reset to empty after
  /// a finished play.
  /// </summary>
  private string RewardType = string.Empty;


	void Awake () {
		
	  // Later copies are destroyed, so the SDKs are set up and the handlers subscribed only once.
	  if (!isAlReady) {
			
			Singleton<GameController>.Instance.ref_UnityAds = this;
			
			string gameId = "0000000";
			DontDestroyOnLoad(this.gameObject);
			isAlReady = true;
			Advertisement.Initialize(gameId, false);
			//init analytics
			AndroidGoogleAnalytics.Instance.StartTracking();
			AndroidGoogleAnalytics.Instance.SetTrackerID("UA-00000000-0");
			AndroidAdMobController.Instance.Init(BannersUnitId,InterstitialUnitId);
			AndroidAdMobController.Instance.SetInterstisialsUnitID(InterstitialUnitId);
			AndroidAdMobController.Instance.SetBannersUnitID(BannersUnitId);
			AndroidAdMobController.Instance.SetRewardedVideoAdUnitID(RewardedVideoAdUnitID);

			// The handlers are attached before the first loads are requested, so the loaded events
			// that set the ready flags are not missed.
			AndroidAdMob.Client.OnInterstitialLoaded += OnInterstisialsLoaded;
			AndroidAdMob.Client.OnInterstitialOpened += OnInterstisialsOpen;
			AndroidAdMobController.Instance.OnRewardedVideoLoaded += HandleOnRewardedVideoLoaded;
			AndroidAdMobController.Instance.OnRewardedVideoAdClosed += HandleOnRewardedVideoAdClosed;
			AndroidAdMobController.Instance.OnRewarded += RewardOnVideoComplete;
			AndroidAdMobController.Instance.LoadInterstitialAd();
			AndroidAdMobController.Instance.LoadRewardedVideo();
	  }
	  else {
			Destroy(this.gameObject);
	  }
	}

	void Start(){
		ref_StoreController = null;
		if(ref_StoreController)
			ref_StoreController = FindObjectOfType<StoreController>();
	}

	/// <summary>
	/// Tries the AdMob interstitial first, else Unity Ads; ShowUnityAd checks readiness itself, so
	/// nothing shows if neither is ready.
	/// </summary>
	public void ShowAdmob_Unity(){
		if(IsInterstisialsAdReady){
			ShowAdmobAd();
		}else{
				ShowUnityAd();
		}
	}

	public void ShowUnity_Admob(){
		if(Advertisement.IsReady()){
				Advertisement.Show();
		}else{
			ShowAdmobAd();
		}
	}

	public void ShowAdmob_CustomFeatureAd(){
		if(IsInterstisialsAdReady){
			ShowAdmobAd();
		}else{
			CustomDataLoader.Instance.ShowFeatureAd();
		}
	}

	public void ShowAdmob_RandomCustomAd(){
		if(IsInterstisialsAdReady){
			ShowAdmobAd();
		}else{
			CustomDataLoader.Instance.ShowCustomAd();
		}
	}
	/// <summary>
	/// Three tiers: the AdMob interstitial, then Unity Ads, then a custom ad from CustomDataLoader.
	/// </summary>
	public void ShowAdmob_Unity_RandomCustomAd(){
		if(IsInterstisialsAdReady){
			ShowAdmobAd();
		}else{
			if(Advertisement.IsReady()){
				ShowUnityAd();
			}else{
				CustomDataLoader.Instance.ShowCustomAd();
			}
		}
	}

	public void LogScreen(string screenName){
				AndroidGoogleAnalytics.Instance.SendView(screenName);
	}
	public void LogEvent(string Category , string Action , string label){
				AndroidGoogleAnalytics.Instance.SendEvent(Category,Action,label);
	}
	public void LogEventWithValue(string Category,string Action,string label,int value){
				AndroidGoogleAnalytics.Instance.SendEvent(Category,Action,label,value);
	}

	void OnInterstisialsLoaded() {
				IsInterstisialsAdReady = true;
	}
	void OnInterstisialsOpen() {
				IsInterstisialsAdReady = false;
	}
	void HandleOnRewardedVideoAdClosed()
	{
			IsRewardedVideoAdReady = false;

	}

	void HandleOnRewardedVideoLoaded()
	{
			IsRewardedVideoAdReady = true;
	}

	public void ShowUnityAd() {
		if (Advertisement.IsReady()){
					Advertisement.Show();
			}
  }
  public void ShowRewardedAd(){
		this.RewardType = string.Empty;
    // With no Unity video ready, falls back to an AdMob rewarded video, whose payout comes from
    // RewardOnVideoComplete through OnRewarded.
    if(Advertisement.IsReady("rewardedVideo")){
				var options = new ShowOptions { resultCallback = HandleShowResult};
				Advertisement.Show("rewardedVideo", options);
    }else{
			ShowIntertialRewardedVideo();
		}
  }
	/// <summary>
	/// Unlike the parameterless overload, this one has no AdMob fallback, so with no Unity video
	/// ready it shows nothing and leaves RewardType set.
	/// </summary>
	public void ShowRewardedAd(string reward){
		 this.RewardType = reward;
    if(Advertisement.IsReady("rewardedVideo")){
				var options = new ShowOptions { resultCallback = HandleShowResult};
				Advertisement.Show("rewardedVideo", options);
    }
  }
	public bool isRewardedVideoReady(){
					return Advertisement.IsReady("rewardedVideo");
	}

      void HandleShowResult (ShowResult result) {
				switch (result)
				{
						// Example: RewardType "FreeCash" adds 200 coins, "MediKit" gives one kit,
						// and an empty or any other value falls through to RewardOnVideoComplete
						// for 100 coins.
						case ShowResult.Finished:
								Debug.Log("The ad was successfully shown.");
								if(this.RewardType.Equals("MediKit")){
									Singleton<GameController>.Instance.ref_StoreManager.GiveMediKit(1);
									FindObjectOfType<BaseUI>().ShowRewardSecuessPopUp();
								}else if(this.RewardType.Equals("FreeCash")){
									Singleton<GameController>.Instance.ref_StoreManager.addCoins(200);
									FindObjectOfType<MainUIController>().ShowRewardSecuessPopUp();
								}else{
									RewardOnVideoComplete();
								}
								LogEvent("Unity_RewardedVideoComplete","RewardName "+ this.RewardType,"Completed");
								this.RewardType = string.Empty;
								break;
						// Skipped and failed plays pay nothing and leave RewardType as it was.
						case ShowResult.Skipped:
								Debug.Log("The ad was skipped before reaching the end.");
								break;
						case ShowResult.Failed:
								Debug.LogError("The ad failed to be shown.");
								break;
				}
    }

       /// <summary>
       /// Runs both for an unnamed Unity reward and from the AdMob OnRewarded event. It adds 100
       /// coins, finds the StoreController on first use and caches it, then shows its reward panel
       /// and refreshes the coin text.
       /// </summary>
       public void RewardOnVideoComplete()
        {
              	Singleton<GameController>.Instance.ref_StoreManager.addCoins(100);
							  if(ref_StoreController == null)
								{
										ref_StoreController = FindObjectOfType<StoreController>();
										ref_StoreController.rewardedVideoPanel.SetActive(true);
			      				ref_StoreController.updateTotalCoinsText();
								}else{
									ref_StoreController.rewardedVideoPanel.SetActive(true);
			      				ref_StoreController.updateTotalCoinsText();

								}
        }

	 /// <summary>
	 /// Requests the next interstitial right after showing one; the ready flag is cleared by the
	 /// opened event, not here.
	 /// </summary>
	 public void ShowAdmobAd(){
				AndroidAdMobController.Instance.ShowInterstitialAd();
				AndroidAdMobController.Instance.LoadInterstitialAd();
  }
  public void ShowIntertialRewardedVideo(){
  	if(IsRewardedVideoAdReady){
				// The OnRewarded event pays, so a video closed before its end gives nothing.
				AndroidAdMobController.Instance.ShowRewardedVideo();
    }
    // Runs whether or not a video was shown; LoadRewardedVideo returns early while a video is
    // still marked ready, so it only requests one after a close clears the flag or when none has
    // loaded.
    LoadRewardedVideo();
  }

	void LoadInterstitial()
	{
			if(IsInterstisialsAdReady)
				return;
			Debug.Log(" Load if failed ");
			AndroidAdMobController.Instance.LoadInterstitialAd();
	}

	void LoadRewardedVideo()
	{
			if(IsRewardedVideoAdReady)
				return;
			AndroidAdMobController.Instance.LoadRewardedVideo();
	}
	 /// <summary>
	 /// Static and created on first access, so banners outlive this instance and are shared by
	 /// every object with the same name.
	 /// </summary>
	 private static Dictionary<string, GoogleMobileAdBanner> _registeredBanners = null;
	 public static Dictionary<string, GoogleMobileAdBanner> registeredBanners{
			   get {
					   if (_registeredBanners == null) {
							   _registeredBanners = new Dictionary<string, GoogleMobileAdBanner>();
					   }
					   return _registeredBanners;
			   }
	 }

	 public string sceneBannerId {
			get { return "Banner_" + this.gameObject.name; }
		}
		/// <summary>
		/// Creates and registers the banner on the first call for this key; a banner not yet
		/// loaded, or already on screen, is left as it is.
		/// </summary>
		public void ShowBanner()
		{
				GoogleMobileAdBanner banner = null;
				if (registeredBanners.ContainsKey(sceneBannerId)) {
						  banner = registeredBanners[sceneBannerId];
				}else {
						banner = AndroidAdMobController.Instance.CreateAdBanner(anchor, size);
						registeredBanners.Add(sceneBannerId, banner);
			  }
			  if(banner.IsLoaded && !banner.IsOnScreen)
			  {
					banner.Show();
			  }

		}

		/// <summary>
		/// Hides a loaded banner if it is on screen; a banner still loading has its ShowOnLoad flag
		/// cleared instead.
		/// </summary>
		public void HideBanner()
		{
			   if (registeredBanners.ContainsKey(sceneBannerId))
			   {
					 GoogleMobileAdBanner banner = registeredBanners[sceneBannerId];
					 if(banner.IsLoaded)
					 {
						 if(banner.IsOnScreen)
						 {
							 banner.Hide();
						 }
					 }else{
						  banner.ShowOnLoad = false;
					 }
			   }
		}
}
