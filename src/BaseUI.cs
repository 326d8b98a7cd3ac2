/*
 * Drives the end-of-run and pause screen: on start it fills either a mission-complete panel or a
 * survival score panel, and its public methods act as button handlers for replay, home, resume,
 * pause, next level and rewarded videos. Scores come from the kill count in NPCRegistry times the
 * survival time kept by InGameUIController, both found in the scene on Awake. Shared state lives
 * in the GameController singleton. Its SelectedMissionMode picks the panel, and the handlers use
 * its SelectedLevel, store and ad helpers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BaseUI : MonoBehaviour
{

    // gameplay
    private InGameUIController ref_InGameUIController;
    public Text changeText;
    private bool textIsChanged;

    // MissionComplete UI
    public Text LastBestScore;
    public Text CurrentScore;
    public Text TotalKill;
    public Text TotalReward;
    public NPCRegistry ref_NPCRegistry;

    //for reward videos
    public GameObject ShowRewardPopUp;
    public GameObject ShowVideoFailedPopUp;

    void Awake()
    {
        ref_InGameUIController = FindObjectOfType<InGameUIController>();
        ref_NPCRegistry = FindObjectOfType<NPCRegistry>();
    }

    void Start()
    {
        textIsChanged = false;
        // Only the exact string "LevelMode" shows the mission-complete panel with kills and coins;
        // any other mode, including the empty default, shows the best-score panel.
        if (Singleton<GameController>.Instance.SelectedMissionMode.Equals("LevelMode"))
        {
            UpdateMissionCompleteUI();
        }
        else
        {
            UpdateUI();
        }
    }

    void Update()
    {
    }

    private void UpdateUI()
    {
        if (ref_NPCRegistry != null && LastBestScore && CurrentScore != null)
        {
            // Score is kills times seconds survived, e.g. 12 kills over 30.7 s gives 368.4, shown
            // floored as "368".
            float score = ref_NPCRegistry.count * ref_InGameUIController.time;
            print("time of survival " + Mathf.Floor(ref_InGameUIController.time));
            
            // The best score persists under the "TotalScore" key; a new score replaces it only
            // when strictly higher, so an equal score leaves the stored value alone.
            if (!PlayerPrefs.HasKey("TotalScore"))
            {
                PlayerPrefs.SetFloat("TotalScore", score);
                LastBestScore.text = Mathf.Floor(score).ToString();
            }
            else
            {
                float prev = PlayerPrefs.GetFloat("TotalScore");
                
                if (prev < score)
                {
                    PlayerPrefs.SetFloat("TotalScore", score);
                    LastBestScore.text = Mathf.Floor(score).ToString();
                }
                else
                {
                    LastBestScore.text = Mathf.Floor(prev).ToString();
                }
            }
            
            CurrentScore.text = Mathf.Floor(score).ToString();
        }
    }

    private void UpdateMissionCompleteUI()
    {
        if (ref_NPCRegistry != null && LastBestScore && CurrentScore != null)
        {
            float score = ref_NPCRegistry.count * ref_InGameUIController.time;
            CurrentScore.text = Mathf.Floor(score).ToString();
            TotalKill.text = ref_NPCRegistry.count.ToString();

            // Each kill earns 15 coins, so 4 kills adds 60 to the store; this runs each time this
            // component starts in level mode.
            int earned = ref_NPCRegistry.count * 15;
            TotalReward.text = earned.ToString();
            Singleton<GameController>.Instance.ref_StoreManager.addCoins(earned);
        }
    }

    public void ChangeSensitivity()
    {
    }

    public void Replay()
    {
        if (Singleton<GameController>.Instance.ref_UnityAds != null)
        {
            Singleton<GameController>.Instance.ref_UnityAds.ShowAdmobAd();
        }
        Time.timeScale = 0;
        SceneManager.LoadScene("MainSceneNew");
    }

    public void ShowRewardVideos()
    {
        if (Singleton<GameController>.Instance.ref_UnityAds.isRewardedVideoReady())
        {
            Singleton<GameController>.Instance.ref_UnityAds.ShowRewardedAd("MediKit");
        }
        else
        {
            if (ShowVideoFailedPopUp != null)
            {
                ShowVideoFailedPopUp.SetActive(true);
            }
            Singleton<GameController>.Instance.ref_UnityAds.LogEvent("WatchVideoFailed", "Pressed", "WatchVideoInGame");
        }
    }

    public void ShowRewardSecuessPopUp()
    {
        if (ShowRewardPopUp != null)
        {
            ShowRewardPopUp.SetActive(true);
        }
        // The controller reference may be missing here, so it is looked up again before the
        // medikit count is refreshed.
        if (ref_InGameUIController == null)
        {
            ref_InGameUIController = FindObjectOfType<InGameUIController>();
            ref_InGameUIController.updateMediKitText();
        }
        else
        {
            ref_InGameUIController.updateMediKitText();
        }
    }

    public void Home()
    {
        Singleton<GameController>.Instance.ref_UnityAds.ShowAdmobAd();
        Time.timeScale = 1;
        SceneManager.LoadScene("MainUI");
    }

    public void Resume()
    {
        Time.timeScale = 1;
        // Destroy takes effect after the current frame, so the lines below still run.
        Destroy(gameObject);
        if (ref_InGameUIController == null)
        {
            ref_InGameUIController = FindObjectOfType<InGameUIController>();
        }
        else
        {
            ref_InGameUIController.DistroyThis();
        }
    }

    public void PauseClicked()
    {
        // Looked up lazily when Awake found none, before the pause is forwarded to it.
        if (ref_InGameUIController == null)
        {
            ref_InGameUIController = FindObjectOfType<InGameUIController>();
        }
        ref_InGameUIController.pauseClicked();
        Singleton<GameController>.Instance.ref_UnityAds.ShowAdmob_Unity_RandomCustomAd();
    }

    public void LoadNextLevel()
    {
        if (Singleton<GameController>.Instance.ref_UnityAds != null)
        {
            Singleton<GameController>.Instance.ref_UnityAds.ShowAdmobAd();
        }
        // Restores normal time speed before the next scene loads.
        Time.timeScale = 1;
        // The level after the one just played, never past the last of the 20 (index 19).
        Singleton<GameController>.Instance.SelectedLevel = Mathf.Clamp(Singleton<GameController>.Instance.SelectedLevel + 1, 0, 19);
        SceneManager.LoadScene("MainSceneNew");
    }
}
