/*
 * Keeps the global sound and music switches in static fields and stores them in PlayerPrefs as 1
 * or 0. Awake loads them, or on first run writes both as 1 and keeps the defaults; each toggle
 * flips its flag, saves at once and returns the new state.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public static bool soundOn = true;
    public static bool musicOn = true;

    void Awake()
    {
        // Only the soundOn key is checked; if musicOn were missing it would read as 0, loading
        // music as off.
        if (!PlayerPrefs.HasKey("soundOn"))
        {
            PlayerPrefs.SetInt("soundOn", 1);
            PlayerPrefs.SetInt("musicOn", 1);
            PlayerPrefs.Save();
        }
        else
        {
            soundOn = (PlayerPrefs.GetInt("soundOn") == 1) ? true : false;
            musicOn = (PlayerPrefs.GetInt("musicOn") == 1) ? true : false;
        }
        
    }

    public static bool ToggleSound()
    {
        soundOn = !soundOn;
        PlayerPrefs.SetInt("soundOn", (soundOn)?1:0);
        PlayerPrefs.Save();
        return soundOn;
    }

    public static bool ToggleMusic()
    {
        musicOn = !musicOn;
        PlayerPrefs.SetInt("musicOn", (musicOn)?1:0);
        PlayerPrefs.Save();
        return musicOn;
    }
}
