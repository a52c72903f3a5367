/*
 * Keeps one background music player alive across scenes. The first copy survives scene loads and
 * spawns a child named "Music" from the prefab. Any later copy that finds an existing active
 * "Music" object destroys itself.
 */
using UnityEngine;

public class backgroundMusic : MonoBehaviour {

    public GameObject Music;
    
    private void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    // Use this for initialization
    private void Start()
    {
        GameObject music = GameObject.Find("Music");
        if (music == null)
        {
            GameObject audio = Instantiate(Music, transform.position, Quaternion.identity);
            audio.transform.SetParent(transform);
            audio.name = "Music";
        }
        else
        {
            Destroy(gameObject);
        }
        
    }
    
    // Update is called once per frame
    private void Update () {
	
	}
}
