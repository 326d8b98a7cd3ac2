/*
 * Plays menu music, in-game music and one-shot effects on a single AudioSource, each gated by a
 * SoundManager flag. The first instance survives scene loads and registers itself with
 * GameController, while later copies destroy their GameObject.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

    //Sound clips
    public AudioClip buttonClickClip;
    public AudioClip mainMenuBg;
    public AudioClip inGameBg;
    public AudioClip GameStartBG;
    public AudioClip playerHitByEnemy;



    private AudioSource audio;

    /// <summary>
    /// Static, so every copy shares it and it stays set across scenes.
    /// </summary>
    static bool isCreated = false;
	private void Awake()
	{
		if (!isCreated) {
			isCreated = true;
			DontDestroyOnLoad (this);
			Singleton<GameController>.Instance.soundController = this;
		} else {
			Destroy (this.gameObject);
		}
		// Runs in both branches, so a copy being destroyed still looks up its AudioSource before
		// it is removed.
		audio = GetComponent<AudioSource> ();
	}
	#region MainMenu
	public void PlayMainMenuMusic()
	{
        if (SoundManager.isMusicOn())
        {
            // Setting the clip and calling Play restarts from the start, even when this clip was
            // already playing.
            audio.clip = mainMenuBg;
            audio.volume = 0.5f;
            audio.Play();
        }

	}

	public void PlayInGameMusic()
	{
	
        if (SoundManager.isMusicOn())
        {
            audio.clip = inGameBg;
            audio.volume = 0.5f;
            audio.Play();
        }


    }

    public void PlayerDeathSound()
    {
        if (SoundManager.isSoundOn())
        {
            audio.PlayOneShot(playerHitByEnemy);
        }
    }


	#endregion

	public void StopMusic()
	{
		audio.Stop();
	}


    void Start () {
        PlayMainMenuMusic();
    }

    public void PlayButtonClick()
    {
        if (SoundManager.isSoundOn())
        {
            audio.PlayOneShot(buttonClickClip);

        }
    }

}
