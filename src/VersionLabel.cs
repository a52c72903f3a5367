/*
 * Writes the application version into a UI Text once at Start.
 */
using LEGO.CoreSDK;
using UnityEngine;
using UnityEngine.UI;

public class VersionLabel : MonoBehaviour
{
    public Text label;
    
    void Start()
    {
        label.text = ApplicationVersion.Version().ToString();
    }
}
