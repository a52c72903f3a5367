/*
 * Binds the settings sliders and toggles to PlayerPrefs and the audio mixer, reading stored values
 * into the widgets on Refresh and writing each change back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SettingsInterface : InterfaceController
{
    [SerializeField]
    Slider sfxSlider;
    [SerializeField]
    Slider musicSlider;
    [SerializeField]
    Toggle rotationButton;

    public AudioMixer masterMixer;
        
	public override void Refresh(){
		// GetFloat returns 0 for a missing key, so a fresh install shows both sliders at 0.
		sfxSlider.value =		PlayerPrefs.GetFloat("SFXVolume");
		musicSlider.value =		PlayerPrefs.GetFloat("MusicVolume");
        // The stored flag is inverted: 0 or a missing key means the toggle is on.
        rotationButton.isOn = PlayerPrefs.GetInt("RotationButtonOff") == 0;
	}
        
    public void SetSFXVolume(float value)
    {
		// Squaring while keeping the sign sends a curved value to the mixer, for example 0.5 to
		// 0.25 and -10 to -100, while the raw slider value is what gets saved.
		float newDB = value * Mathf.Abs (value);
		masterMixer.SetFloat ("SFXVolume",  newDB);

        PlayerPrefs.SetFloat("SFXVolume", value);
    }

    public void SetMusicVolume(float value)
    {
		float newDB = value * Mathf.Abs (value);
		masterMixer.SetFloat ("MusicVolume", newDB);

        PlayerPrefs.SetFloat("MusicVolume", value);
    }

    public void SetRotationButton(bool isOn)
    {
        PlayerPrefs.SetInt("RotationButtonOff", isOn ? 0 : 1);
    }

	public void SetAudio(bool isOn){
		AudioListener.volume = isOn ? 1 : 0;
		PlayerPrefs.SetInt ("Audio", isOn ? 1 : 0);
	}

	public void WipePlayerPref()
	{
		// Clears every key, including the volumes and flags written above.
		PlayerPrefs.DeleteAll();
	}
}
