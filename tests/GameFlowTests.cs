// One short test for each thing a player does, played through the start's layouts and commands.
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// Each fact starts a new launch through the Game helpers, so statics and PlayerPrefs begin empty.
/// It then drives the game with named commands, where "wait N" advances game time by N seconds, and
/// checks the captured log, PlayerPrefs and component fields.
/// </summary>
public class GameFlowTests
{
    [Fact]
    public void MainMenuOpensWithMusicBannerScreenAndCoins()
    {
        // The setup lambda runs after statics and PlayerPrefs are reset but before MainUI loads.
        // That way the AdMob fill flag and the 450 coins are already in place when the menu first
        // reads them.
        Game.Start(() => { AndroidAdMobController.fill = true; PlayerPrefs.SetInt("TotalCoins", 450); });
        Assert.Contains("Audio: play MainMenuMusic", Game.Log);
        Assert.Contains("AdMob: banner shown", Game.Log);
        Assert.Contains("Analytics: view MainMenu", Game.Log);
        Assert.Equal("450", Game.Top<MainUIController>().TotalCoins.text);
    }

    [Fact]
    public void SettingsToggleMusicAndSoundAndClose()
    {
        // Registers a feed with a featured entry as AdsData before launch, so the settings panel
        // has a custom ad image to load.
        Game.Start(() => Game.Feed(5, Game.Ad("Featured")));
        Game.Do("MainUIController.settingBtnPressed");
        var menu = Game.Top<MainUIController>();
        Assert.True(menu.SoundSettingPanel.activeSelf);
        // The sprite name comes from the featured entry's image file, which has the same 6 by 4
        // size that the cross-promotion test checks on loaded textures.
        Assert.Equal("image 6x4", CustomDataLoader.Instance.adImage.sprite.name);
        // Turning both toggles off sets both icons to "off" and both flags to false. EndsWith
        // shows that stopping the menu music is the last log line, so turning sound off logs
        // nothing after it.
        Game.Do("MainUIController.MusicClicked", "MainUIController.SoundClicked");
        Assert.Equal("off", menu.Music.sprite.name);
        Assert.Equal("off", menu.Sound.sprite.name);
        Assert.False(SoundManager.isMusicOn() || SoundManager.isSoundOn());
        Assert.EndsWith("Audio: stop MainMenuMusic\n", Game.Log);
        // Turning music back on restarts the menu music at volume 0.5, and closing the panel adds
        // no log line after that.
        Game.Do("MainUIController.MusicClicked", "MainUIController.CloseSettingPressed");
        Assert.True(SoundManager.isMusicOn());
        Assert.EndsWith("Audio: play MainMenuMusic at volume 0.5\n", Game.Log);
        Assert.False(menu.SoundSettingPanel.activeSelf);
    }

    [Fact]
    public void ExitPanelNoClosesYesQuits()
    {
        Game.Start();
        // No hides the exit panel without asking to quit. Only Yes sets Application.quitRequested.
        Game.Do("MainUIController.ExitButton");
        var exit = Game.Top<MainUIController>().ExitPanel;
        Assert.True(exit.activeSelf);
        Game.Do("MainUIController.NoBtnPressed");
        Assert.False(exit.activeSelf);
        Assert.False(Application.quitRequested);
        Game.Do("MainUIController.ExitButton", "MainUIController.YesBtnPressed");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void RateAndMoreGamesOpenTheStore()
    {
        Game.Start();
        // Each press is followed by a 0.2-second wait before the log is read for the two opened
        // store addresses.
        Game.Do("MainUIController.rateBtnPressed", "wait 0.2", "MainUIController.MoreGamesClicked", "wait 0.2");
        Assert.Contains("Open URL: " + Game.OwnApp, Game.Log);
        Assert.Contains("Open URL: https://play.google.com/store/apps/developer?id=Example+Studio", Game.Log);
    }

    [Fact]
    public void FreeCashVideoPaysOrShowsFailure()
    {
        // From a fresh zero balance, one finished video pays 200 coins, updates the label and
        // shows the reward popup.
        Game.Start();
        Game.Do("MainUIController.ShowRewardVideos");
        var menu = Game.Top<MainUIController>();
        Assert.Equal(200, Game.Coins);
        Assert.Equal("200", menu.TotalCoins.text);
        Assert.True(menu.ShowRewardPopUp.activeInHierarchy);

        // Once Advertisement reports nothing available, a second request pays nothing, shows the
        // failure popup and logs the FreeCashFailed event.
        Game.Do("MainUIController.DisablFreeCashPopUp", "Advertisement.available false", "MainUIController.ShowRewardVideos");
        Assert.Equal(200, Game.Coins);
        Assert.True(menu.ShowVideoFailedPopUp.activeInHierarchy);
        Assert.Contains("Analytics: event FreeCashFailed", Game.Log);
    }

    [Fact]
    public void StoreBuysWithEnoughCoinsOnlyAndPaysForVideo()
    {
        Game.Start();
        // The coins are written after Start but before the store opens, so the store reads 300.
        PlayerPrefs.SetInt("TotalCoins", 300);
        Game.Do("MainUIController.StoreButton");
        var store = Game.Top<StoreController>();
        // Pack counts come first and prices second: 1, 3 and 5 kits for 300, 500 and 800 coins.
        Assert.Equal(new[] { "1", "3", "5", "300", "500", "800" }, store.mediKitPackCount.Concat(store.mediKitPackPrice).Select(t => t.text));
        // Pack 0 costs 300, so the balance goes from 300 to 0 and kits go from the starting 1 to
        // 2.
        Game.Do("StoreController.MediKitClicked 0");
        Assert.Equal((0, 2), (Game.Coins, Game.MediKits));
        Assert.Equal("2", store.mediKitTotal.text);
        Assert.False(store.NotEnoughCoins.activeSelf);
        // With 0 coins, buying the same pack changes neither value and shows NotEnoughCoins
        // instead.
        Game.Do("StoreController.MediKitClicked 0");
        Assert.Equal((0, 2), (Game.Coins, Game.MediKits));
        Assert.True(store.NotEnoughCoins.activeSelf);

        // The store video adds 100 coins, from 0 to 100, and the label follows. BackPressed
        // deactivates the store's own object.
        Game.Do("StoreController.notEnoughCoinsExit", "StoreController.watchVideoClicked");
        Assert.Equal(100, Game.Coins);
        Assert.Equal("100", store.TotalCoins.text);
        Assert.True(store.rewardedVideoPanel.activeSelf);
        Game.Do("StoreController.RewardVideoPanelExit", "StoreController.BackPressed");
        Assert.False(store.gameObject.activeSelf);
    }

    [Fact]
    public void MissionSelectionLoadsSurvivalOrLevelsOrGoesBack()
    {
        Game.Start();
        // PlayBtn reaches MissionSelection after a short wait. LoadLevelMode switches to
        // LevelSelection and sets the mode at once.
        Game.Do("MainUIController.PlayBtn", "wait 0.2");
        Assert.Equal("MissionSelection", Engine.scene);
        Game.Do("MissionSelection.LoadLevelMode");
        Assert.Equal(("LevelSelection", "LevelMode"), (Engine.scene, Singleton<GameController>.Instance.SelectedMissionMode));
        // Back from LevelSelection and then back from MissionSelection returns to MainUI.
        Game.Do("LevelSelectionUI.BackClicked", "wait 0.2", "MissionSelection.BackClicked");
        Assert.Equal("MainUI", Engine.scene);

        // Survival first shows the loading panel. The scene changes only after another 0.1
        // seconds, with the SurvivalMode object active.
        Game.Do("MainUIController.PlayBtn", "wait 0.2", "MissionSelection.LoadSurvivalMode");
        Assert.True(Game.Top<MissionSelection>().loadingPanel.activeSelf);
        Game.Do("wait 0.1");
        Assert.Equal("MainSceneNew", Engine.scene);
        Assert.True(Game.Named("SurvivalMode").activeSelf);
    }

    [Fact]
    public void LevelSelectionFollowsTheUnlockedLevel()
    {
        // With UnlockedLevel 2, entries 0 to 2 of allLevels are inactive and their parent buttons
        // can be pressed. Entries 3 and 4 are active and their buttons cannot be pressed.
        Game.Start(() => PlayerPrefs.SetInt("UnlockedLevel", 2));
        Game.Do("MainUIController.PlayBtn", "wait 0.2", "MissionSelection.LoadLevelMode");
        var levels = Game.Top<LevelSelectionUI>().allLevels;
        Assert.Equal(new[] { false, false, false, true, true }, levels.Take(5).Select(l => l.activeSelf));
        Assert.Equal(new[] { true, true, true, false, false }, levels.Take(5).Select(l => l.transform.parent.GetComponent<UnityEngine.UI.Button>().interactable));

        // Clicking level 3 leaves the scene unchanged even after 2 seconds. Level 2 loads
        // MainSceneNew within 1.2 seconds with levelNo 2.
        Game.Do("LevelSelectionUI.LevelClicked 3", "wait 2");
        Assert.Equal("LevelSelection", Engine.scene);
        Game.Do("LevelSelectionUI.LevelClicked 2", "wait 1.2");
        Assert.Equal("MainSceneNew", Engine.scene);
        Assert.Equal(2, Game.Top<InGameController>().levelNo);
    }

    [Fact]
    public void MissionStartsFrozenWithItsStoryOrSurvival()
    {
        // Single requires exactly one active story entry for level index 2, and the player stands
        // at that entry's spawn point.
        Game.Mission("LevelMode", 2);
        var game = Game.Top<InGameController>();
        var story = game.StoryMode.Single(s => s.StoryModeGameObject.activeSelf);
        Assert.Equal(story.PlayerSpawn.position, game.PlayerRef.position);
        Assert.False(game.SurvivalMode.activeSelf);
        var ui = Game.Top<InGameUIController>();
        // The title shows the index plus one, so index 2 reads "MISSION NO 3". Time stays frozen
        // at scale 0 until TAPTOPlay.
        Assert.Equal("MISSION NO 3", ui.Title.text);
        Assert.StartsWith("KILL 15 ZOOMBIES", ui.Msg.text);
        Assert.Equal(0f, Time.timeScale);
        Game.Do("InGameUIController.TAPTOPlay");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(ui.tapToPlay.activeSelf);

        // A second Mission call is a whole new launch. Survival activates only the survival object
        // and still waits for the tap.
        Game.Mission("SurvivalMode");
        Assert.True(Game.Top<InGameController>().SurvivalMode.activeSelf);
        Assert.DoesNotContain(Game.Top<InGameController>().StoryMode, s => s.StoryModeGameObject.activeSelf);
        Assert.True(Game.Top<InGameUIController>().tapToPlay.activeSelf);
    }

    [Fact]
    public void SurvivalTimerCountsWhilePlayingOnly()
    {
        Game.Mission("SurvivalMode");
        var clock = Game.Top<InGameUIController>().TotalSurvivalTime;
        // Before the tap, a second of game time leaves the clock at 0:00.
        Game.Do("wait 1");
        Assert.Equal("Survival Time:0:00", clock.text);
        // After the tap, 119.58 seconds shows as 1:59, so the display drops the fraction. Six more
        // seconds give 125.58, shown as 2:05.
        Game.Do("InGameUIController.TAPTOPlay", "wait 119.58");
        Assert.Equal("Survival Time:1:59", clock.text);
        Game.Do("wait 6");
        Assert.Equal("Survival Time:2:05", clock.text);

        // While paused, two seconds leave the clock unchanged. After resuming, MissionComplete
        // also stops it, so one more second changes nothing.
        Game.Do("BaseUI.PauseClicked", "wait 0.2");
        string paused = clock.text;
        Game.Do("wait 2");
        Assert.Equal(paused, clock.text);
        Game.Do("BaseUI.Resume", "InGameController.MissionComplete", "wait 1");
        Assert.Equal(paused, clock.text);
    }

    [Fact]
    public void PauseResumeAndHome()
    {
        Game.Mission("SurvivalMode");
        // The pause panel exists as an object named PausePanel only while paused. Named returns
        // null once Resume removes it.
        Game.Do("InGameUIController.TAPTOPlay", "BaseUI.PauseClicked", "wait 0.2");
        Assert.NotNull(Game.Named("PausePanel"));
        Assert.Equal(0f, Time.timeScale);
        Game.Do("BaseUI.Resume");
        Assert.Null(Game.Named("PausePanel"));
        Assert.Equal(1f, Time.timeScale);
        // Home from the pause panel lands in MainUI with the time scale put back to 1.
        Game.Do("BaseUI.PauseClicked", "wait 0.2", "BaseUI.Home");
        Assert.Equal(("MainUI", 1f), (Engine.scene, Time.timeScale));
    }

    [Fact]
    public void MediKitHealsUntilNoneAreLeft()
    {
        Game.Mission("SurvivalMode");
        // Restoring health from 30 fills both hitPoints and the slider to 100. It spends the one
        // starting kit, so the count and its label reach 0.
        Game.Do("InGameUIController.TAPTOPlay", "FPSPlayer.hitPoints 30", "InGameUIController.RestorePlayerHealth");
        var player = Game.Top<FPSPlayer>();
        Assert.Equal((100f, 100f), (player.hitPoints, player.PlayerHealthSlider.value));
        var ui = Game.Top<InGameUIController>();
        Assert.Equal(("0", 0), (ui.MediKitText.text, Game.MediKits));

        // With no kits, health stays at 30, the NotEnoughMedikit panel shows and time freezes.
        // BackPressed hides the panel and sets the time scale back to 1.
        Game.Do("FPSPlayer.hitPoints 30", "InGameUIController.RestorePlayerHealth");
        Assert.Equal(30f, player.hitPoints);
        Assert.True(ui.NotEnoughMedikit.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Game.Do("InGameUIController.BackPressed");
        Assert.False(ui.NotEnoughMedikit.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void InGameStoreAndSensitivity()
    {
        Game.Mission("SurvivalMode");
        // The 500 coins are set after the mission loads, ahead of the in-game store. A fresh
        // sensitivity bar starts at 0.7.
        PlayerPrefs.SetInt("TotalCoins", 500);
        var ui = Game.Top<InGameUIController>();
        Assert.Equal(0.7f, ui.sensBar.value);
        // Pack 1 gives 3 kits for 500 coins, so the starting 1 becomes 4 on the HUD after leaving
        // the store.
        Game.Do("InGameUIController.StorePressed", "StoreController.MediKitClicked 1", "InGameUIController.BackFromStore");
        Assert.False(ui.StorePanel.activeSelf);
        Assert.Equal("4", ui.MediKitText.text);

        // The bar is set to 0.9 first. CHANGESensitivity then saves that value to PlayerPrefs and
        // to the mouse look.
        Game.Do("InGameUIController.sensBar 0.9", "InGameUIController.CHANGESensitivity");
        Assert.Equal(0.9f, PlayerPrefs.GetFloat("Sensitivity"));
        Assert.Equal(0.9f, Game.Top<SmoothMouseLook>().sensitivity);
    }

    [Fact]
    public void MissionCompletePaysUnlocksAndGoesToTheNextLevel()
    {
        Game.Mission("LevelMode");
        // NPCRegistry.count 5 sets the kill count to 5 before completion. The 2.1-second wait lets
        // the result panel appear.
        Game.Do("InGameUIController.TAPTOPlay", "wait 2", "NPCRegistry.count 5", "InGameController.MissionComplete", "wait 2.1");
        var panel = Game.Top<BaseUI>();
        Assert.Equal("MissionCompleted", panel.name);
        // The panel shows score 10, 5 kills and reward 75. The reward is banked, so coins go from
        // 0 to 75, and the unlocked level goes from 0 to 1 while time stays frozen.
        Assert.Equal(("10", "5", "75"), (panel.CurrentScore.text, panel.TotalKill.text, panel.TotalReward.text));
        Assert.Equal((75, 1), (Game.Coins, Singleton<GameController>.Instance.getUnlockedLevels()));
        Assert.Equal(0f, Time.timeScale);

        // LoadNextLevel moves from index 0 to 1, so the title reads "MISSION NO 2".
        Game.Do("BaseUI.LoadNextLevel", "wait 0.1");
        Assert.Equal(1, Game.Top<InGameController>().levelNo);
        Assert.Equal("MISSION NO 2", Game.Top<InGameUIController>().Title.text);
    }

    [Fact]
    public void FailureShowsItsPanelAndSurvivalKeepsTheBestScore()
    {
        Game.Mission("LevelMode");
        // A failed level mission shows the MissionFailed panel and logs the level index in the
        // analytics event.
        Game.Do("InGameUIController.TAPTOPlay", "InGameController.LevelFailed", "wait 1.6");
        Assert.Equal("MissionFailed", Game.Top<BaseUI>().name);
        Assert.Contains("Analytics: event LevelFailed / LevelNo0 / Failed", Game.Log);

        Game.Mission("SurvivalMode");
        // In survival the score is four kills times the time. With no earlier best, that score
        // also becomes the best.
        Game.Do("InGameUIController.TAPTOPlay", "wait 2", "NPCRegistry.count 4", "InGameController.LevelFailed", "wait 1.6");
        var over = Game.Top<BaseUI>();
        string best = Mathf.Floor(4 * Game.Top<InGameUIController>().time).ToString();
        Assert.Equal(("GameOver", best, best), (over.name, over.CurrentScore.text, over.LastBestScore.text));

        // The replay scores one kill times its time. That stays below the first run's four-kill
        // score, so the best shown and the saved TotalScore keep the earlier value.
        Game.Do("BaseUI.Replay", "wait 0.1", "InGameUIController.TAPTOPlay", "wait 2", "NPCRegistry.count 1", "InGameController.LevelFailed", "wait 1.6");
        over = Game.Top<BaseUI>();
        Assert.Equal((Mathf.Floor(Game.Top<InGameUIController>().time).ToString(), best), (over.CurrentScore.text, over.LastBestScore.text));
        Assert.Equal(best, Mathf.Floor(PlayerPrefs.GetFloat("TotalScore")).ToString());
    }

    [Fact]
    public void MediKitVideoInGameGivesOneKit()
    {
        Game.Mission("SurvivalMode");
        // In a mission, one finished video adds a single kit, from 1 to 2, and updates the HUD
        // label.
        Game.Do("BaseUI.ShowRewardVideos");
        var hud = Game.Top<BaseUI>();
        Assert.Equal(2, Game.MediKits);
        Assert.True(hud.ShowRewardPopUp.activeSelf);
        Assert.Equal("2", Game.Top<InGameUIController>().MediKitText.text);
    }

    [Fact]
    public void AdsAreSetUpOnceAndShowBannersAndInterstitials()
    {
        // With AdMob filled, the exit button shows an AdMob interstitial and plays no Unity Ads
        // video.
        Game.Start(() => AndroidAdMobController.fill = true);
        Game.Do("MainUIController.ExitButton");
        Assert.Contains("AdMob: interstitial shown", Game.Log);
        Assert.DoesNotContain("Unity Ads: video played", Game.Log);
        // Leaving the menu and coming back logs Unity Ads setup only once and keeps a single
        // UnityAds object.
        Game.Do("MainUIController.PlayBtn", "wait 0.2", "MissionSelection.BackClicked");
        Assert.Single(Game.Log.Split('\n'), l => l.StartsWith("Unity Ads: initialised"));
        Assert.Single(Engine.Objects, o => o.name == "UnityAds");

        // With Unity Ads unavailable, the store video falls back to an AdMob rewarded video and
        // still pays 100 coins.
        Game.Do("MainUIController.StoreButton", "Advertisement.available false", "StoreController.watchVideoClicked");
        Assert.Contains("AdMob: rewarded video shown", Game.Log);
        Assert.Equal(100, Game.Coins);

        // Entering a mission shows a banner, but the last log line is the banner being hidden.
        Game.Do("MainUIController.PlayBtn", "wait 0.2", "MissionSelection.LoadSurvivalMode", "wait 0.2");
        Assert.Equal("MainSceneNew", Engine.scene);
        Assert.Contains("AdMob: banner shown", Game.Log);
        Assert.EndsWith("AdMob: banner hidden", Game.Log.Trim());
    }

    [Fact]
    public void CrossPromotionShowsFeedGamesAndOpensTheirStoreLinks()
    {
        // ListLimit 2 with four listed games, one of them pointing at this game's own store page.
        Game.Start(() => Game.Feed(2, Game.Ad("Featured"), Game.Ad("Own", bundle: Game.OwnApp), Game.Ad("A"), Game.Ad("B"), Game.Ad("C")));
        var loader = CustomDataLoader.Instance;
        // Only two games load, the game's own bundle is left out, and every texture is decoded at
        // 6 by 4.
        Assert.Equal(2, loader.LoadedData.Count);
        Assert.DoesNotContain(loader.LoadedData, d => d.Bundle == Game.OwnApp);
        Assert.All(loader.LoadedData, d => Assert.Equal((6, 4), (d.Texture.width, d.Texture.height)));

        // Closing the store brings up the custom ad. OpenURL opens the selected bundle, which is
        // one of the loaded games, and logs a click event.
        Game.Do("MainUIController.StoreButton", "StoreController.BackPressed");
        Assert.True(loader.adImage.gameObject.activeSelf);
        Game.Do("CustomDataLoader.OpenURL");
        Assert.Contains("Open URL: " + loader.SelectedBundle, Game.Log);
        Assert.Contains(loader.LoadedData, d => d.Bundle == loader.SelectedBundle);
        Assert.Contains("Analytics: event CustomAdShow / RandomCustom / Clicked", Game.Log);
        Game.Do("CustomDataLoader.DisableAd");
        Assert.False(loader.adImage.gameObject.activeSelf);
    }

    [Fact]
    public void SoundFlagsDefaultOnAreSavedAndFollowed()
    {
        // Sound and music both start on. The store button plays a ButtonClick one-shot as the last
        // log line.
        Game.Start();
        Assert.True(SoundManager.isSoundOn() && SoundManager.isMusicOn());
        Game.Do("MainUIController.StoreButton");
        Assert.EndsWith("Audio: one shot ButtonClick\n", Game.Log);
        // After sound is switched off, the "sound" key holds 1, and no one-shot follows the last
        // ButtonClick.
        Game.Do("StoreController.BackPressed", "MainUIController.settingBtnPressed", "MainUIController.SoundClicked", "MainUIController.CloseSettingPressed", "MainUIController.StoreButton");
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        Assert.DoesNotContain("one shot", Game.Log.Split("Audio: one shot ButtonClick").Last());

        // Setting the music flag to 1 before launch means nothing plays at the menu. A trip back
        // to the menu keeps a single SoundController.
        Game.Start(() => SoundManager.setMusic(1));
        Assert.DoesNotContain("Audio: play", Game.Log);
        Game.Do("MainUIController.PlayBtn", "wait 0.2", "MissionSelection.BackClicked");
        Assert.Single(Engine.Objects, o => o.name == "SoundController");
    }

    [Fact]
    public void GameControllerIsMadeOnFirstUseAndRunsActionsAfterCoroutines()
    {
        // No scene is loaded here. The first Instance access builds the controller and later
        // accesses return the same object.
        Game.Launch();
        var controller = Singleton<GameController>.Instance;
        Assert.Same(controller, Singleton<GameController>.Instance);
        Assert.Equal("-SingletonManager", controller.name);
        // The default of -1 is not returned, so the controller has already written UnlockedLevel
        // as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("UnlockedLevel", -1));

        bool done = false;
        // The action runs only after the 0.5-second coroutine ends. At 0.4 seconds it has not run,
        // and at 0.6 seconds it has.
        controller.ExecuteAfterCoroutine(Seconds(0.5f), () => done = true);
        Engine.Run(0.4f);
        Assert.False(done);
        Engine.Run(0.2f);
        Assert.True(done);

        // Loads a scene that sets nothing up. The implicit bool check shows the controller's
        // object survives the scene change and stays the instance.
        Engine.Register("Empty", () => { });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Empty");
        Engine.Frame();
        Assert.True(controller.gameObject);
        Assert.Same(controller, Singleton<GameController>.Instance);
    }

    /// <summary>
    /// A coroutine that only waits the given seconds, used to time ExecuteAfterCoroutine.
    /// </summary>
    static IEnumerator Seconds(float seconds)
    {
        yield return new WaitForSeconds(seconds);
    }
}
