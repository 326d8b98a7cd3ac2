// The start's scene and prefab layouts: what Unity's scene and prefab files would hold, with only the
// objects and fields that the scripts use, wired as they expect. Art and sound are blank placeholders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Layouts
{
    /// <summary>
    /// Only the builders are stored here: a scene method runs each time that scene loads, and each
    /// prefab lambda runs again on every Instantiate, so every copy gets its own objects. The two
    /// flags pick labels in Panel: PausePanel and MissionFailed get none, GameOver only the score
    /// pair, MissionCompleted both pairs.
    /// </summary>
    public static void Register()
    {
        Engine.Register("MainUI", MainUI);
        Engine.Register("MissionSelection", MissionSelectionScene);
        Engine.Register("LevelSelection", LevelSelection);
        Engine.Register("MainSceneNew", MainSceneNew);
        Resources.Register("PrefabUI/PausePanel", new Prefab(() => Panel("PausePanel", false, false)));
        Resources.Register("PrefabUI/MissionFailed", new Prefab(() => Panel("MissionFailed", false, false)));
        Resources.Register("PrefabUI/GameOver", new Prefab(() => Panel("GameOver", true, false)));
        Resources.Register("PrefabUI/MissionCompleted", new Prefab(() => Panel("MissionCompleted", true, true)));
    }

    /// <summary>
    /// The new object joins the engine's object list in its constructor, so the order of Go calls
    /// is the order Show prints and Newest searches. Parenting comes before deactivation, and an
    /// object made inactive hides itself and all its children from activeInHierarchy until it is
    /// turned on.
    /// </summary>
    static GameObject Go(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Each component gets its own named object under parent, so a label, image, slider or button
    /// shows in Show under its own name.
    /// </summary>
    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component => Go(name, parent, active).AddComponent<T>();

    static Text Label(string name, GameObject parent, string text = "")
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// A placeholder with only a name, which the audio stub prints when it plays.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>The kept managers come first, as their duplicate checks expect, then the menu.</summary>
    static void MainUI()
    {
        // The AudioSource is added before SoundController on the same object; no behaviour wakes
        // until the whole layout is built, so both are in place by then.
        var sound = Go("SoundController");
        sound.AddComponent<AudioSource>();
        var soundController = sound.AddComponent<SoundController>();
        soundController.buttonClickClip = Clip("ButtonClick");
        soundController.mainMenuBg = Clip("MainMenuMusic");
        soundController.inGameBg = Clip("InGameMusic");
        soundController.GameStartBG = Clip("GameStart");
        soundController.playerHitByEnemy = Clip("PlayerHit");
        Go("StoreManager").AddComponent<StoreManager>();
        Go("UnityAds").AddComponent<UnityAds>();
        var loader = Go("CustomDataLoader").AddComponent<CustomDataLoader>();
        loader.isLocal = true;
        // Both lists start empty rather than null.
        loader.LoadedData = new List<CustomDataLoader.Data>();
        loader.FeatureData = new List<CustomDataLoader.Data>();
        // The ad image starts hidden under the loader object.
        loader.adImage = Add<Image>("AdImage", loader.gameObject, false);

        var canvas = Go("Canvas");
        var menu = canvas.AddComponent<MainUIController>();
        menu.TotalCoins = Label("TotalCoins", canvas);
        menu.ExitPanel = Go("ExitPanel", canvas, false);
        menu.SoundSettingPanel = Go("SettingsPanel", canvas, false);
        // Index 0 is the "on" sprite and index 1 the "off" one; Music and Sound both start showing
        // index 0.
        menu.onOffSprite = new[] { new Sprite { name = "on" }, new Sprite { name = "off" } };
        menu.Music = Add<Image>("Music", menu.SoundSettingPanel);
        menu.Music.sprite = menu.onOffSprite[0];
        menu.Sound = Add<Image>("Sound", menu.SoundSettingPanel);
        menu.Sound.sprite = menu.onOffSprite[0];
        menu.FreeVideoPopUp = Go("FreeVideoPopUp", canvas, false);
        // These popups are children of FreeVideoPopUp, so they count as active only while both
        // they and that popup are switched on.
        menu.ShowRewardPopUp = Go("RewardPopUp", menu.FreeVideoPopUp, false);
        menu.ShowVideoFailedPopUp = Go("VideoFailedPopUp", menu.FreeVideoPopUp, false);
        menu.StorePanel = Store(canvas);
    }

    /// <summary>
    /// Used by both the menu and the game scene, so each scene gets its own store. The panel starts
    /// hidden while its children stay active, so they appear as soon as it is turned on. Range(1,
    /// 3) yields 1, 2, 3, so Pack1Count sits at index 0 and Pack3Count at index 2.
    /// </summary>
    static GameObject Store(GameObject parent)
    {
        var store = Add<StoreController>("StorePanel", parent, false);
        store.TotalCoins = Label("Coins", store.gameObject);
        store.mediKitTotal = Label("MediKits", store.gameObject);
        store.mediKitPackCount = Enumerable.Range(1, 3).Select(i => Label("Pack" + i + "Count", store.gameObject)).ToArray();
        store.mediKitPackPrice = Enumerable.Range(1, 3).Select(i => Label("Pack" + i + "Price", store.gameObject)).ToArray();
        store.NotEnoughCoins = Go("NotEnoughCoins", store.gameObject);
        store.rewardedVideoPanel = Go("RewardedVideoPanel", store.gameObject);
        return store.gameObject;
    }

    static void MissionSelectionScene()
    {
        var ui = Go("Canvas").AddComponent<MissionSelection>();
        ui.loadingPanel = Go("LoadingPanel", ui.gameObject, false);
        ui.LoadingBar = Add<Slider>("LoadingBar", ui.loadingPanel);
    }

    /// <summary>Twenty level buttons, each with its lock overlay as the child in allLevels.</summary>
    static void LevelSelection()
    {
        var ui = Go("Canvas").AddComponent<LevelSelectionUI>();
        // allLevels holds the Lock child of each button, not the button: Level1's lock is
        // allLevels[0] and Level20's is allLevels[19], and the button is that lock's parent.
        ui.allLevels = Enumerable.Range(1, 20).Select(i => Go("Lock", Add<Button>("Level" + i, ui.gameObject).gameObject)).ToArray();
        ui.LoadingPanle = Go("LoadingPanel", ui.gameObject, false);
        ui.LoadingBar = Add<Slider>("LoadingBar", ui.LoadingPanle);
    }

    static void MainSceneNew()
    {
        var player = Go("Player").AddComponent<FPSPlayer>();
        player.gameObject.AddComponent<SmoothMouseLook>();
        Go("NPCRegistry").AddComponent<NPCRegistry>();
        var game = Go("InGameController").AddComponent<InGameController>();
        game.PlayerRef = player.transform;
        game.SurvivalMode = Go("SurvivalMode");
        // Each story gets a PlayerSpawn child at (10i, 0, 20i): story 1 at (10, 0, 20), story 3 at
        // (30, 0, 60).
        game.StoryMode = Enumerable.Range(1, 3).Select(i =>
        {
            var story = Go("Story" + i);
            var spawn = Go("PlayerSpawn", story).transform;
            spawn.position = new Vector3(10 * i, 0, 20 * i);
            return new InGameController.Story { Name = "Story " + i, StoryModeGameObject = story, PlayerSpawn = spawn };
        }).ToArray();
        // i runs from 0 to 19, giving 5 + 5i: index 0 is 5, index 1 is 10, index 19 is 100.
        game.TotalZombieKill = Enumerable.Range(0, 20).Select(i => 5 + 5 * i).ToArray();

        var canvas = Go("Canvas");
        var ui = canvas.AddComponent<InGameUIController>();
        ui.Canvas_Ref = canvas;
        ui.MediKitText = Label("MediKits", canvas);
        ui.TotalSurvivalTime = Label("SurvivalTime", canvas);
        ui.sensBar = Add<Slider>("Sensitivity", canvas);
        player.PlayerHealthSlider = Add<Slider>("Health", canvas);
        // The slider starts at the player's hitPoints as set by its field initializer, which has
        // already run when AddComponent returns.
        player.PlayerHealthSlider.value = player.hitPoints;
        ui.NotEnoughMedikit = Go("NotEnoughMedikit", canvas, false);
        ui.StorePanel = Store(canvas);
        ui.tapToPlay = Go("TapToPlay", canvas, false);
        ui.Title = Label("Title", ui.tapToPlay, "SURVIVAL MODE");
        ui.Msg = Label("Msg", ui.tapToPlay, "SURVIVE AS LONG AS YOU CAN");
        // HUD is a BaseUI that stays active in the game scene; a panel instantiated later comes
        // after it in the object list, so Newest reaches the panel instead while the panel is
        // active.
        var hud = Add<BaseUI>("HUD", canvas);
        hud.ShowRewardPopUp = Go("RewardPopUp", hud.gameObject, false);
        hud.ShowVideoFailedPopUp = Go("VideoFailedPopUp", hud.gameObject, false);
    }

    /// <summary>
    /// The panel is a root object that is not kept, so the next scene load removes it with the rest
    /// of the scene. scores adds the best and current score labels, reward the kill and reward
    /// labels.
    /// </summary>
    static GameObject Panel(string name, bool scores, bool reward)
    {
        var panel = Go(name).AddComponent<BaseUI>();
        if (scores)
        {
            panel.LastBestScore = Label("BestScore", panel.gameObject);
            panel.CurrentScore = Label("Score", panel.gameObject);
        }
        if (reward)
        {
            panel.TotalKill = Label("Kills", panel.gameObject);
            panel.TotalReward = Label("Reward", panel.gameObject);
        }
        return panel.gameObject;
    }
}
