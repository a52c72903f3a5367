/*
 * Plays a random clip from clickSounds each time Picker raises OnBrickPickedup. It subscribes
 * while enabled and unsubscribes on disable; the integer Random.Range excludes Length, so every
 * index is valid.
 */
using UnityEngine;

public class ClickSoundPlayer : MonoBehaviour
{
    public AudioClip[] clickSounds;
    private AudioSource m_audio;

    void Awake()
    {
        m_audio = GetComponent<AudioSource>();
    }

    private void OnEnable()
    {
        BuildingSystem.Picker.OnBrickPickedup += Click;
    }

    private void OnDisable()
    {
        BuildingSystem.Picker.OnBrickPickedup -= Click;
    }

    public void Click(BuildingSystem.Brick brick)
    {
        m_audio.clip = clickSounds[Random.Range(0, clickSounds.Length)];
        m_audio.Play();
    }
    
}
