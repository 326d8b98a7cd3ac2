// The rules and branches that the game flow rests on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class RuleTests
{
    [Fact]
    public void SavedProgressIsReadUnderTheKeyItIsWrittenUnder()
    {
        // A saved UnlockedLevel of 3 becomes the selected level at the menu, so reading and
        // writing use the same key.
        Game.Start(() => PlayerPrefs.SetInt("UnlockedLevel", 3));
        Assert.Equal(3, Singleton<GameController>.Instance.SelectedLevel);
    }

    [Fact]
    public void NextStageUnlocksOnlyFromTheHighestLevelAndNeverPast19()
    {
        // Completing level 1 below the highest unlocked 2 changes nothing. Completing 2 raises it
        // to 3, and at 19 it stays 19.
        Game.Start(() => PlayerPrefs.SetInt("UnlockedLevel", 2));
        var controller = Singleton<GameController>.Instance;
        controller.SelectedLevel = 1;
        controller.UnlockNextStage();
        Assert.Equal(2, controller.getUnlockedLevels());
        controller.SelectedLevel = 2;
        controller.UnlockNextStage();
        Assert.Equal(3, controller.getUnlockedLevels());
        PlayerPrefs.SetInt("UnlockedLevel", 19);
        controller.SelectedLevel = 19;
        controller.UnlockNextStage();
        Assert.Equal(19, controller.getUnlockedLevels());

        // Finishing index 19 and loading the next level still shows "MISSION NO 20", so the level
        // stays at 19.
        Game.Mission("LevelMode", 19);
        Game.Do("InGameUIController.TAPTOPlay", "InGameController.MissionComplete", "wait 2.1", "BaseUI.LoadNextLevel", "wait 0.1");
        Assert.Equal("MISSION NO 20", Game.Top<InGameUIController>().Title.text);
    }

    [Fact]
    public void StoreVideoAfterFreeCashPaysItsOwnReward()
    {
        // The menu's 200 free-cash coins plus the in-game store video's 100 give 300.
        Game.Start();
        Game.Do("MainUIController.ShowRewardVideos", "MainUIController.PlayBtn", "wait 0.2", "MissionSelection.LoadSurvivalMode", "wait 0.2");
        Game.Do("InGameUIController.StorePressed", "StoreController.watchVideoClicked");
        Assert.Equal(300, Game.Coins);
        Assert.True(Game.Top<StoreController>().rewardedVideoPanel.activeSelf);
    }

    [Fact]
    public void MenuMusicFollowsTheMusicFlagOnReturnFromAMission()
    {
        // With only sound off, returning home from a paused mission plays menu music after the
        // MainUI load, following the music flag.
        Game.Start(() => SoundManager.setSound(1));
        Game.Do("MainUIController.PlayBtn", "wait 0.2", "MissionSelection.LoadSurvivalMode", "wait 0.2", "BaseUI.PauseClicked", "InGameUIController.Home");
        Assert.EndsWith("Audio: play MainMenuMusic at volume 0.5", Game.Log.Split("Scene loaded: MainUI").Last().Trim());
    }

    [Fact]
    public void VideosThatDoNotFinishOrAreNotReadyPayNothing()
    {
        Game.Mission("SurvivalMode");
        // Skipped and Failed results pay nothing: kits stay at the starting 1 and no reward popup
        // shows.
        Game.Do("Advertisement.result Skipped", "BaseUI.ShowRewardVideos", "Advertisement.result Failed", "BaseUI.ShowRewardVideos");
        var hud = Game.Top<BaseUI>();
        Assert.Equal(1, Game.MediKits);
        Assert.False(hud.ShowRewardPopUp.activeSelf);

        // An unavailable video shows the failure popup and logs WatchVideoFailed. The store video
        // then pays nothing either.
        Game.Do("Advertisement.available false", "BaseUI.ShowRewardVideos");
        Assert.True(hud.ShowVideoFailedPopUp.activeSelf);
        Assert.Contains("Analytics: event WatchVideoFailed", Game.Log);
        Game.Do("InGameUIController.StorePressed", "StoreController.watchVideoClicked");
        Assert.Equal(0, Game.Coins);

        // An AdMob rewarded video closed before its end also leaves coins at 0.
        Game.Do("AndroidAdMobController.fill true", "AndroidAdMobController.rewarded false");
        AndroidAdMobController.Instance.LoadRewardedVideo();
        Game.Do("StoreController.watchVideoClicked");
        Assert.Contains("AdMob: rewarded video shown, closed before its end", Game.Log);
        Assert.Equal(0, Game.Coins);
    }

    [Fact]
    public void InterstitialsTryTheirNetworksInOrder()
    {
        // The feed has no featured entry and one game, A. AdMob is not filled at first, so the
        // first chain plays a Unity Ads video.
        Game.Start(() => Game.Feed(5, "", Game.Ad("A")));
        var ads = Singleton<GameController>.Instance.ref_UnityAds;
        var adImage = CustomDataLoader.Instance.adImage.gameObject;
        ads.ShowAdmob_Unity_RandomCustomAd();
        Assert.EndsWith("Unity Ads: video played, Finished", Game.Log.Trim());
        // With Unity Ads unavailable, the Unity-then-AdMob chain shows nothing. The three-network
        // chain falls through to the custom ad.
        Game.Do("Advertisement.available false");
        ads.ShowUnity_Admob();
        Assert.False(adImage.activeSelf);
        ads.ShowAdmob_Unity_RandomCustomAd();
        Assert.True(adImage.activeSelf);

        // Once AdMob is filled and loaded, the Unity-then-AdMob chain uses it. With Unity back,
        // the AdMob-first chain still stops at AdMob and leaves the custom ad hidden.
        Game.Do("CustomDataLoader.DisableAd", "AndroidAdMobController.fill true");
        AndroidAdMobController.Instance.LoadInterstitialAd();
        ads.ShowUnity_Admob();
        Assert.EndsWith("AdMob: interstitial shown", Game.Log.Trim());
        Game.Do("Advertisement.available true");
        ads.ShowAdmob_RandomCustomAd();
        Assert.EndsWith("AdMob: interstitial shown", Game.Log.Trim());
        Assert.False(adImage.activeSelf);
    }

    [Fact]
    public void BannerIsReusedByObjectNameAndStaysHiddenWhileLoading()
    {
        // The banner is kept under its object's name and does not show on load. Going home neither
        // requests it again nor adds a second entry.
        Game.Mission("SurvivalMode");
        var banner = UnityAds.registeredBanners["Banner_UnityAds"];
        Assert.False(banner.ShowOnLoad);
        Game.Do("InGameUIController.Home", "wait 0.1");
        Assert.Single(Game.Log.Split('\n'), l => l.StartsWith("AdMob: banner requested"));
        Assert.Same(banner, UnityAds.registeredBanners.Values.Single());
    }

    [Fact]
    public void FeedEndsWithFewGamesAndLeavesOutFeaturedGamesWithoutImages()
    {
        // The featured entries are a broken image and this game's own app. The listed games are
        // the own app and A twice.
        Game.Start(() => Game.Feed(5, Game.Ad("Broken", "file:///missing.png") + Game.Ad("Own", bundle: Game.OwnApp),
            Game.Ad("Own", bundle: Game.OwnApp), Game.Ad("A"), Game.Ad("A")));
        var loader = CustomDataLoader.Instance;
        // Only one A remains: the own app and the repeat are dropped, and both featured entries
        // are left out. With no featured entry, the settings ad stays hidden.
        Assert.Equal(new[] { "A" }, loader.LoadedData.Select(d => d.Name));
        Assert.Empty(loader.FeatureData);
        Game.Do("MainUIController.settingBtnPressed");
        Assert.False(loader.adImage.gameObject.activeSelf);
    }

    [Fact]
    public void RemoteFeedThatFailsIsTriedOnceAtTheBackupAddress()
    {
        // A bare loader with an empty list fails at both addresses, logging two errors and the
        // backup failure message once, and never reports loaded.
        Game.Launch();
        var loader = new GameObject("CustomDataLoader").AddComponent<CustomDataLoader>();
        loader.LoadedData = new List<CustomDataLoader.Data>();
        Engine.Run(0.2f);
        Assert.Equal(2, Game.Log.Split('\n').Count(l => l.StartsWith("ERROR: ")));
        Assert.Single(Game.Log.Split('\n'), l => l == "DropBox Link Not Working");
        Assert.False(loader.isURLLoaded());
    }
}
