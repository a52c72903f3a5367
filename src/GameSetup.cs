/*
 * On Start, sets difficultyLevel to 2, seeds volume defaults when either key is missing, and
 * pushes both stored volumes to the mixer.
 */
using UnityEngine;
using UnityEngine.Audio;

public class GameSetup : MonoBehaviour
{
    public AudioMixer masterMixer;
    // Start is called before the first frame update
    void Start()
    {
        PlayerPrefs.SetInt("difficultyLevel", 2);

        // Only set settings defaults If its first time

        if (!PlayerPrefs.HasKey("SFXVolume") || !PlayerPrefs.HasKey("MusicVolume"))
        {
            // Both defaults are written if either key is absent, so an existing SFX setting is
            // reset when only the music key is missing.
            PlayerPrefs.SetFloat("SFXVolume", 0.0f);
            PlayerPrefs.SetFloat("MusicVolume", -2.0f);
        }
        float s = PlayerPrefs.GetFloat("SFXVolume");
        // Squares the value but keeps its sign, for example -2 becomes -4 and 3 becomes 9.
        float inverseLogSFX = s * Mathf.Abs(s);

        if (masterMixer != null)
        {
            masterMixer.SetFloat("SFXVolume", inverseLogSFX);
        }
        else
        {
            Debug.Log("AudioMixer is null");
        }

        float m = PlayerPrefs.GetFloat("MusicVolume");
        float inverseLogMusic = m * Mathf.Abs(m);
        // Unlike the SFX branch, a null mixer is skipped here without logging.
        if (masterMixer != null)
        {
            masterMixer.SetFloat("MusicVolume", inverseLogMusic);
        }
    }
}
