/*
 * Handles the main menu buttons and panels. Most handlers play a click when sound is on and a
 * SoundController exists, then show or hide a panel. Play, Rate and More Games go through
 * waitForAwesomeness instead, which plays the click and waits 0.1 s before loading a scene or
 * opening a store page. The music and sound toggles flip the SoundManager flags, where 0 means on,
 * and swap the icon sprite. The coin label and reward pop-ups read the shared StoreManager and ad
 * object through Singleton<GameController>.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainUIController : MonoBehaviour
{

    public GameObject ExitPanel;
    public GameObject SoundSettingPanel;
	public GameObject StorePanel;

    public Image Music;
    public Image Sound;
    /// <summary>
    /// Index 0 is shown when a setting is on and index 1 when it is off, which matches the stored
    /// values in SoundManager.
    /// </summary>
    public Sprite[] onOffSprite;

    public Text TotalCoins;
    public GameObject ShowRewardPopUp;
    public GameObject ShowVideoFailedPopUp;
    public GameObject FreeVideoPopUp;

   



    /// <summary>
    /// Music starts here when the music flag is on.
    /// </summary>
    private void Awake()
    {
        if (SoundManager.isMusicOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayMainMenuMusic();
        }
    }

    public void ShowRewardVideos()
    {
        if (Singleton<GameController>.Instance.ref_UnityAds.isRewardedVideoReady())
        {
            Singleton<GameController>.Instance.ref_UnityAds.ShowRewardedAd("FreeCash");

        }
        else
        {
            // Both pop-ups are shown only when ShowVideoFailedPopUp is assigned; the failure event
            // is logged either way.
            if (ShowVideoFailedPopUp != null)
            {
                ShowVideoFailedPopUp.SetActive(true);
                FreeVideoPopUp.SetActive(true);
            }

            Singleton<GameController>.Instance.ref_UnityAds.LogEvent("FreeCashFailed", "Video Clicked", "WatchVideoInMenu");
        }
    }


    public void ShowRewardSecuessPopUp()
    {
        // Coins are refreshed first, so the pop-up opens with the current total.
        updateTotalCoinsText();
        ShowRewardPopUp.SetActive(true);
        FreeVideoPopUp.SetActive(true);
    }

    public void DisablFreeCashPopUp()
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }

        FreeVideoPopUp.SetActive(false);
    }

    public void updateTotalCoinsText()
    {
        TotalCoins.text = Singleton<GameController>.Instance.ref_StoreManager.GetTotalCoins().ToString();
    }

    // Use this for initialization
    void Start()
    {
        Singleton<GameController>.Instance.ref_UnityAds.LogScreen("MainMenu");
        Singleton<GameController>.Instance.ref_UnityAds.ShowBanner();
        updateTotalCoinsText();
    }

    public void YesBtnPressed()
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }

        Application.Quit();
    }

    public void NoBtnPressed()
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }
        ExitPanel.SetActive(false);
        // Frees loaded assets that nothing references any more once the panel is closed.
        Resources.UnloadUnusedAssets();

    }
	
	
	public void MusicClicked()
		{
			// Reads the current flag and writes its opposite. Music that is on (stored 0) becomes
			// 1 and stops. Music that is off becomes 0 and restarts the menu track; the flag must
			// be written first because PlayMainMenuMusic plays only when isMusicOn already reads
			// true.
			if(SoundManager.isMusicOn())
			{
				Music.sprite = onOffSprite[1];
				SoundManager.setMusic(1);
                if (Singleton<GameController>.Instance.soundController != null)
                {
                    Singleton<GameController>.Instance.soundController.StopMusic();
                }
            
			}else{
				Music.sprite = onOffSprite[0];
				SoundManager.setMusic(0);
                if (Singleton<GameController>.Instance.soundController != null)
                {
                    Singleton<GameController>.Instance.soundController.PlayMainMenuMusic();
                }
            }
				
		}
		
		public void SoundClicked()
		{
			// Same flip for sound effects. Nothing has to start or stop here, because each click
			// sound checks the flag as it plays.
			if(SoundManager.isSoundOn())
			{
				Sound.sprite = onOffSprite[1];
				SoundManager.setSound(1);
                
            }else{
				Sound.sprite = onOffSprite[0];
				SoundManager.setSound(0);
                
            }
				
		}

    public void CloseSettingPressed()
    {
        // PlayButtonClick checks the sound flag itself, so this click stays silent when sound is
        // off even without the check used elsewhere.
        if (Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }
        SoundSettingPanel.SetActive(false);
        Resources.UnloadUnusedAssets();
    }

    public void PlayBtn()
    {
        StartCoroutine(waitForAwesomeness(1));
    }

    public void ExitButton()
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }
        Singleton<GameController>.Instance.ref_UnityAds.ShowAdmob_Unity_RandomCustomAd();
        ExitPanel.SetActive(true);
    }

    public void StoreButton()
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }

        StorePanel.SetActive(true);
    }

    public void rateBtnPressed()
    {
        StartCoroutine(waitForAwesomeness(2));
    }

    //BTN
    public void settingBtnPressed()
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }
        SoundSettingPanel.SetActive(true);

        Singleton<GameController>.Instance.ref_UnityAds.ShowAdmob_CustomFeatureAd();
    }

    public void MoreGamesClicked()
    {
        StartCoroutine(waitForAwesomeness(3));
    }


    /// <summary>
    /// i picks the action after the click and the 0.1 s wait: 1 loads MissionSelection, 2 opens
    /// this app's store listing built from its bundle identifier, 3 opens the publisher's store
    /// page, and any other value only plays the click.
    /// </summary>
    IEnumerator waitForAwesomeness(int i)
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }
        // WaitForSeconds uses scaled time, so this relies on the menu running at timeScale 1,
        // which InGameUIController.Home restores.
        yield return new WaitForSeconds(0.1f);

        if (i == 1)
        {
            SceneManager.LoadScene("MissionSelection");
        }

        if (i == 2)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
        }

        if (i == 3)
        {
            Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
        }
    }

   
}
