/*
 * Lets the player choose a game mode. The choice is stored in GameController.SelectedMissionMode,
 * which InGameController reads in the gameplay scene. Survival loads "MainSceneNew" asynchronously
 * and drives the loading bar, while level mode first opens "LevelSelection".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MissionSelection : MonoBehaviour {

	public GameObject loadingPanel;
	public Slider LoadingBar;

	private void Start()
	{
		Singleton<GameController>.Instance.ref_UnityAds.LogScreen("MissionSelection");
	}

	public void LoadSurvivalMode()
	{
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }

		// The ad and the analytics event are skipped when the ad object is missing; the mode is
		// still set and the scene still loads.
		if (Singleton<GameController>.Instance.ref_UnityAds != null) 
		{
			Singleton<GameController>.Instance.ref_UnityAds.ShowAdmob_Unity_RandomCustomAd ();
			Singleton<GameController>.Instance.ref_UnityAds.LogEvent ("SurivalMode", "Clicked", "MissionSelection");
		}
		Singleton<GameController>.Instance.SelectedMissionMode = "SurvivalMode";
		loadingPanel.SetActive (true);
		StartCoroutine (LoadingLevel ());
		
	}

	public void LoadLevelMode()
	{
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }
		Singleton<GameController>.Instance.SelectedMissionMode = "LevelMode";
		Singleton<GameController>.Instance.ref_UnityAds.LogEvent ("LevelMode", "Clicked", "MissionSelection");
		SceneManager.LoadScene("LevelSelection");
	}

	IEnumerator LoadingLevel()
	{
		AsyncOperation loadAsync = SceneManager.LoadSceneAsync ("MainSceneNew");
		while (!loadAsync.isDone) {
			// AsyncOperation.progress holds at 0.9 until the scene activates, and the single-mode
			// load then unloads this object, so the bar may never visibly reach full.
			LoadingBar.value = loadAsync.progress;
			yield return null;
		}
		yield return null;

	}




	public void BackClicked()
	{

        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }

		SceneManager.LoadScene ("MainUI");

	}

}
