/*
 * Runs the in-game HUD and its pop-ups, mostly by switching Time.timeScale between 0 and 1. Start
 * freezes the game behind a tap-to-play panel, and TAPTOPlay releases it. Update counts survival
 * time until InGameController flags the mission complete. Pause, failure and completion each wait
 * a moment, spawn a panel prefab from Resources under Canvas_Ref, keep it in currentPanel for
 * DistroyThis, and freeze time. Using a medkit reads and spends the saved count through the shared
 * StoreManager and heals the FPSPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InGameUIController : MonoBehaviour {

    /// <summary>
    /// Holds only the most recently spawned panel; once it is replaced, DistroyThis can no longer
    /// reach the earlier one.
    /// </summary>
    private GameObject currentPanel;

    public GameObject Canvas_Ref;
    public Text MediKitText;
    public GameObject NotEnoughMedikit;
    public GameObject StorePanel; 
    public GameObject tapToPlay;

    private FPSPlayer FPSPlayerComponent;
    [HideInInspector]
    public float time;
    [HideInInspector]
    public float minutes;
    [HideInInspector]
    public float seconds;

    private InGameController ref_InGameController;
    private SmoothMouseLook ref_SmoothMouseLook;

    public Text TotalSurvivalTime;
    public Slider sensBar;

    public Text Title;
    public Text Msg;

    private int counter;
    void Awake()
    {
        ref_SmoothMouseLook = FindObjectOfType<SmoothMouseLook>();
        FPSPlayerComponent = FindObjectOfType<FPSPlayer>();
        ref_InGameController = FindObjectOfType<InGameController>();
    }

    // Use this for initialization
    void Start () {
        updateMediKitText();
        Singleton<GameController>.Instance.ref_UnityAds.HideBanner();
        // A saved value below 0.5, including the 0 that GetFloat returns when the key was never
        // set, is raised to 0.7 before the slider shows it.
        if (PlayerPrefs.GetFloat("Sensitivity") < 0.5f)
        {
            PlayerPrefs.SetFloat("Sensitivity", 0.7f);
        }
        sensBar.value  = PlayerPrefs.GetFloat("Sensitivity");
        // Runs after the mission data was read in InGameController.Awake, so the intro text can
        // use levelNo and TotalEnmey.
        WaitForTap();
    }

    private void Update()
    {
        if (!ref_InGameController.isMissionComplete)
        {
            // Time.deltaTime is 0 while paused, so the timer stops too. For example, 125.6 s gives
            // minutes 2 and seconds 5.6, which shows as "2:05": whole seconds, in two digits.
            time += Time.deltaTime;
            minutes = Mathf.Floor(time / 60);
            seconds = time % 60;
            TotalSurvivalTime.text = "Survival Time:" + Mathf.Round(minutes) + ":" + Mathf.Floor(seconds).ToString("00");
        }
    }

    public void pauseClicked()
    {
        StartCoroutine(PauseMenu());
    }

    public void RestorePlayerHealth()
    {
        ApplyGetMediKit();
    }

    public void CHANGESensitivity()
    {
        PlayerPrefs.SetFloat("Sensitivity", sensBar.value);
        // Saved for later sessions and applied to the live look component right away.
        ref_SmoothMouseLook.sensitivity = sensBar.value;
    }

    public void updateMediKitText()
    {
        if (Singleton<GameController>.Instance.ref_StoreManager != null)
        {
            MediKitText.text = Singleton<GameController>.Instance.ref_StoreManager.GetMediKit().ToString();
        }
    }

    public void MissionCompletedPanel()
    {
        StartCoroutine(MissionCompleted());
    }

    public  void CallLevelFailed()
    {
        // StopAllCoroutines also cancels a pending PauseMenu or MissionCompleted on this
        // component, so the failure panel is the one that appears.
        StopAllCoroutines();
        StartCoroutine(LevelFailed());
    }

    IEnumerator PauseMenu()
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }
        yield return new WaitForSeconds(0.1f);
        currentPanel =(GameObject) Instantiate(Resources.Load("PrefabUI/PausePanel")) ;
        currentPanel.transform.SetParent(Canvas_Ref.transform, false);
        Time.timeScale = 0f;

        if (Singleton<GameController>.Instance.ref_UnityAds != null)
        {
            Singleton<GameController>.Instance.ref_UnityAds.ShowAdmob_RandomCustomAd();
        }
    }

    private void WaitForTap()
    {
        Time.timeScale = 0f;
        if (ref_InGameController.MissionMode.Equals("LevelMode"))
        {
            // levelNo is zero-based, so level 0 is shown as "MISSION NO 1".
            Title.text = "MISSION NO " + (ref_InGameController.levelNo + 1);
            Msg.text = "KILL " + ref_InGameController.TotalEnmey + " ZOOMBIES SELECT YOUR BEST WEAPON AND TAKE THEM DOWN BEFORE GET YOUR SELF KILLED!";
        }
        tapToPlay.SetActive(true);
    }

     public void TAPTOPlay()
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }
        tapToPlay.SetActive(false);
        Time.timeScale = 1f;
    }

    IEnumerator LevelFailed()
    {
        // WaitForSeconds counts scaled time, so if time is frozen when this starts, the panel only
        // appears once time runs again.
        yield return new WaitForSeconds(1.5f);
		if (ref_InGameController.MissionMode.Equals ("LevelMode")) {
			currentPanel = (GameObject)Instantiate (Resources.Load ("PrefabUI/MissionFailed"));
		} else {
			currentPanel = (GameObject)Instantiate (Resources.Load ("PrefabUI/GameOver"));
		}
        currentPanel.transform.SetParent(Canvas_Ref.transform, false);
        
        Singleton<GameController>.Instance.ref_UnityAds.ShowUnity_Admob();
        Time.timeScale = 0f;
    }

    IEnumerator MissionCompleted()
    {
        yield return new WaitForSeconds(2f);
        currentPanel = (GameObject)Instantiate(Resources.Load("PrefabUI/MissionCompleted"));
        currentPanel.transform.SetParent(Canvas_Ref.transform, false);
        Singleton<GameController>.Instance.UnlockNextStage();
        Singleton<GameController>.Instance.ref_UnityAds.ShowUnity_Admob();
        Time.timeScale = 0f;
    }

    public void ApplyGetMediKit()
    {

        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }

        int m = Singleton<GameController>.Instance.ref_StoreManager.GetMediKit();
        // Only a positive saved count is spent. Otherwise the shortage panel opens and time stays
        // frozen until BackPressed resumes it.
        if (m > 0)
        {
            Singleton<GameController>.Instance.ref_StoreManager.consumeMediKit(1);
            FPSPlayerComponent.HealPlayer(100f, false);
            FPSPlayerComponent.PlayerHealthSlider.value = 100f;
            // The saved count is read again rather than subtracted locally, so the label matches
            // what consumeMediKit stored.
            m = Singleton<GameController>.Instance.ref_StoreManager.GetMediKit();
            MediKitText.text = m.ToString();
        }
        else
        {
            NotEnoughMedikit.SetActive(true);
            Time.timeScale = 0f;
        }
    }

    public void BackPressed()
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }
        NotEnoughMedikit.SetActive(false);
        // Closes the shortage panel and resumes the time that ApplyGetMediKit froze.
        Time.timeScale = 1f;
    }
    public void StorePressed()
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }
        StorePanel.SetActive(true);
    }

    public void BackFromStore()
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }
        StorePanel.SetActive(false);
        // Refreshes the label because a purchase in the store may have changed the saved medkit
        // count.
        updateMediKitText();
    }


    public void DistroyThis()
    {
        // Does nothing if no panel has been spawned yet or the last one is already destroyed.
        if (currentPanel != null)
            Destroy(currentPanel.gameObject);
    }

    public void Home()
    {

        // timeScale is global and survives scene loads, so it is reset to 1 first; otherwise the
        // menu would open frozen after a pause or a mission end.
        Time.timeScale = 1f;
        SceneManager.LoadScene("MainUI");

    }

}
