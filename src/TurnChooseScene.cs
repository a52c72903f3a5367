/*
 * Loads the scene named Choose three seconds after Start. Invoke finds DelayTimesToChangeScene by
 * its name string.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class TurnChooseScene : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Invoke("DelayTimesToChangeScene", 3);
    }

    public void DelayTimesToChangeScene()
    {
        SceneManager.LoadScene("Choose");
        print("=================");
    }
}
