/*
 * Opens the serialized URL through Application.OpenURL when ShowPolicy is called and logs a line;
 * OnComplete runs as soon as that call returns, not when the page closes.
 */
using UnityEngine;

public class LEGOSDKManager : SingletonMono<LEGOSDKManager>
{
    [SerializeField]
    private string ApplicationConfigurationURL = "https://lego.com/da-DK/go/24/1/";

    // Start is called before the first frame update
    private void Start()
    {
    }

    public void ShowPolicy()
    {
        Application.OpenURL(ApplicationConfigurationURL);
        OnComplete();
    }

    private void OnComplete()
    {
        print("policies shown");
    }
}
