/*
 * Singleton holding selection state and shared ad, store and sound references, and storing level
 * progress as the highest unlocked index.
 */
using UnityEngine;

public class GameController : Singleton<GameController>
{

    public SoundController soundController;
    public StoreManager ref_StoreManager;
    public UnityAds ref_UnityAds;
    public int SelectedLevel;
    public string SelectedMissionMode = string.Empty;

    void Awake()
    {

        if (!PlayerPrefs.HasKey("UnlockedLevel"))
        {
            PlayerPrefs.SetInt("UnlockedLevel", 0);
        }
        else
        {
            SelectedLevel = getUnlockedLevels();
        }
    }

    public int getUnlockedLevels()
    {
        return PlayerPrefs.GetInt("UnlockedLevel");
    }

    public void UnlockNextStage()
    {
        int unLocked = PlayerPrefs.GetInt("UnlockedLevel");
        // Unlocks only from the frontier: finishing level 3 with 3 unlocked stores 4, replaying
        // level 1 changes nothing, and 19 never advances.
        if (SelectedLevel < 19 && SelectedLevel == unLocked)
        {
            PlayerPrefs.SetInt("UnlockedLevel", SelectedLevel+1);
        }
    }
}
