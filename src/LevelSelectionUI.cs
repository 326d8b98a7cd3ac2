/*
 * Runs the level selection screen: on Awake it reads the highest unlocked index from
 * GameController, makes it the default selection and locks the buttons above it. A click on an
 * unlocked level stores it as SelectedLevel and starts Play. Play logs the start, shows an ad, and
 * loads the game scene asynchronously while a slider shows progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class LevelSelectionUI : MonoBehaviour
{

    private int unLockedLevels;
    public GameObject[] allLevels;

    public GameObject LoadingPanle;
    public Slider LoadingBar;
    void Awake()
    {
        unLockedLevels = Singleton<GameController>.Instance.getUnlockedLevels();
        Singleton<GameController>.Instance.SelectedLevel = unLockedLevels;
        StartCoroutine(setInitialReferences());
    }

    void Start()
    {
        if (Singleton<GameController>.Instance.ref_UnityAds)
        {
            Singleton<GameController>.Instance.ref_UnityAds.LogScreen("LevelSelection");
        }
    }
    public void LevelClicked(int levelNumber)
    {
        // The click is logged before the lock check, so clicks on locked levels are recorded too
        // and then ignored.
        Singleton<GameController>.Instance.ref_UnityAds.LogEvent("LevelClicked", "OpenLevel" + levelNumber, "Clicked");
        if (levelNumber > unLockedLevels)
            return;
        else
        {
            Singleton<GameController>.Instance.SelectedLevel = levelNumber;
            Play();
        }
    }

    public void Play()
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }
        LoadingPanle.SetActive(true);
        if (Singleton<GameController>.Instance.ref_UnityAds)
        {
            Singleton<GameController>.Instance.ref_UnityAds.LogEvent("LevelStart", "Level Selection No" + Singleton<GameController>.Instance.SelectedLevel, "LevelSelection");
        }
        Singleton<GameController>.Instance.ref_UnityAds.HideBanner();
        Singleton<GameController>.Instance.ref_UnityAds.ShowAdmob_Unity_RandomCustomAd();
        StartCoroutine(LoadingLevel());
    }

    IEnumerator setInitialReferences()
    {
        // Each allLevels entry is shown and its parent Button disabled only above the unlocked
        // index; with 2 unlocked, entries 0 to 2 are hidden and clickable, and 3 onward are shown
        // and blocked.
        for (int i = 0; i < allLevels.Length; i++)
        {
            if (i <= unLockedLevels)
            {
                allLevels[i].SetActive(false);
                allLevels[i].transform.parent.GetComponent<Button>().interactable = true;
            }
            else
            {
                allLevels[i].SetActive(true);
                allLevels[i].transform.parent.GetComponent<Button>().interactable = false;
            }
        }
        yield return new WaitForSeconds(0.3f);
    }
    
    IEnumerator waitForAwesomeness(int i)
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController!=null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }
        // The short delay lets the click sound start before the scene switch; only 1 and 2 load a
        // scene, and other values do nothing.
        yield return new WaitForSeconds(0.1f);
        switch (i)
        {
            case 1: SceneManager.LoadScene("LevelSelection"); break;
            case 2: SceneManager.LoadScene("MissionSelection"); break;
        }       
    }
    
    IEnumerator LoadingLevel()
    {
        // A one-second pause keeps the loading panel visible before the load begins; the slider
        // then follows the operation's progress each frame until it finishes.
        yield return new WaitForSeconds(1f);
        AsyncOperation loadAsync = SceneManager.LoadSceneAsync("MainSceneNew");
        
        while (!loadAsync.isDone)
        {
            LoadingBar.value = loadAsync.progress;
            yield return null;
        }
        yield return null;
    }
    public void BackClicked()
    {
        Singleton<GameController>.Instance.ref_UnityAds.ShowAdmobAd();
        StartCoroutine(waitForAwesomeness(2));
    }
}
