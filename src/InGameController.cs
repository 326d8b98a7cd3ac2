/*
 * Sets up the gameplay scene for the chosen mode and reports the end of a mission. Awake reads the
 * selected mode from the shared GameController. For "LevelMode" it also reads the level and its
 * kill target. SetInitialReference then switches every mode object off and turns on either one
 * random story layout, moving the player to its spawn, or the survival object. LevelFailed and
 * MissionComplete log level events and hand off to InGameUIController.
 */
using UnityEngine;

/// <summary>
/// In game mission logic:
/// mode setup, mission won and lost
/// </summary>
public class InGameController : MonoBehaviour {

    

	public string MissionMode = string.Empty;

    private InGameUIController ref_InGameUIController;


    //for Level Mode
	[System.Serializable]
	public  class Story
	{
		public  string Name;
		public  GameObject StoryModeGameObject;
		public  Transform PlayerSpawn;


	}

	public  int levelNo;

	public int TotalEnmey;

    public bool isMissionComplete;


    //References
    public Transform PlayerRef;

    
    public GameObject SurvivalMode;

    //Story Mode
    public  Story[] StoryMode;

	/// <summary>
	/// Kill target for each level, indexed by the zero-based SelectedLevel, so level 2 reads
	/// TotalZombieKill[2]; every selectable level needs an entry.
	/// </summary>
	public int[] TotalZombieKill;


	int RandomNumber;

	void SetInitialReference () {

		// Everything is switched off first, so exactly one mode object ends up active whatever
		// state the scene was saved in.
		DisableAllModes ();

		if (MissionMode.Equals ("LevelMode")) 
		{
	
			// Random.Range with int bounds never returns the upper bound, so three stories give
			// index 0, 1 or 2; the level number does not choose the layout.
			RandomNumber = Random.Range (0, StoryMode.Length);
			StoryMode[RandomNumber].StoryModeGameObject.SetActive(true);

		 
			PlayerRef.position = StoryMode [RandomNumber].PlayerSpawn.position;
			PlayerRef.rotation = StoryMode [RandomNumber].PlayerSpawn.rotation;

		} else {
			SurvivalMode.SetActive (true);
		}
	}

	void DisableAllModes()
	{

		foreach (Story item in StoryMode) {
			item.StoryModeGameObject.SetActive (false);
		}
		SurvivalMode.SetActive (false);
	}

    private void Awake()
    {
        ref_InGameUIController = FindObjectOfType<InGameUIController>();
        Singleton<GameController>.Instance.ref_UnityAds.LogScreen("InGameScreen");

        if (Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayInGameMusic();
        }
        MissionMode = Singleton<GameController>.Instance.SelectedMissionMode;

		if (MissionMode.Equals ("LevelMode")) {
			levelNo = Singleton<GameController> .Instance.SelectedLevel;
			TotalEnmey = TotalZombieKill [levelNo];
		}

		SetInitialReference ();
    }


    public void LevelFailed()
    {
		if (MissionMode.Equals ("LevelMode")) {
			Singleton<GameController>.Instance.ref_UnityAds.LogEvent ("LevelFailed", "LevelNo" + levelNo, "Failed");
		}
        ref_InGameUIController.CallLevelFailed();    
        
    }

    public void MissionComplete()
    {
        // Set before the UI call, so InGameUIController.Update stops the survival timer at once.
        isMissionComplete = true;
		if (MissionMode.Equals ("LevelMode")) {
			Singleton<GameController>.Instance.ref_UnityAds.LogEvent ("LevelComplete", "LevelNo" + levelNo, "Secussfull");
		}
        ref_InGameUIController.MissionCompletedPanel();
        
    }
		
}
