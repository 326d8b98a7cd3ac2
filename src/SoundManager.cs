/*
 * Stores the sound and music switches in PlayerPrefs with 0 meaning on. On a fresh install GetInt
 * returns 0 for the missing keys, so both start enabled.
 */
using UnityEngine;


public static class SoundManager
{



    public static bool isSoundOn()
    {
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            return true;
        }
        return false;
    }

    public static bool isMusicOn()
    {
        if (PlayerPrefs.GetInt("music") == 0)
        {
            return true;
        }
        return false;
    }

    public static void setMusic(int val)
    {
        PlayerPrefs.SetInt("music", val);
    }

    public static void setSound(int val)
    {
        PlayerPrefs.SetInt("sound", val);
    }
}
