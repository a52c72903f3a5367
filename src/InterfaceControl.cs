/*
 * Runs the build scene's UI. Awake registers the singleton, sets Pause and paints the screen fader
 * white, and when LXFMLData.Instance exists it colors the main camera, the thumbnail camera and
 * the item board by build category; Start then clears Pause and spawns the bricks. nextUiFunction
 * shows an interstitial ad and opens the NextUiPlane panel, which Resume or Escape closes. Upload
 * is enabled only once five bricks are rooted. Upload hands OnUploadComplete to
 * BrickManager.StartUpload, and that callback returns to the Choose scene at its Profile state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using BuildingSystem;

public class InterfaceControl : MonoBehaviour
{
    public static InterfaceControl Instance;

    /// <summary>
    /// Static, so one flag is shared by every instance and keeps its value across scene loads; it
    /// is true from Awake until Start, and again while the panel is open or the scene is being
    /// left.
    /// </summary>
    public static bool Pause;

    private bool isShow = false;

    public Image NextUiPlane;
    public Image screenFader;
    public Image buildItemIcon;
    public Image itemBoard;

    [SerializeField] Button uploadButton;
    [SerializeField] Text uploadLabel;

    /// <summary>
    /// Indexed in Awake by the integer value of LXFMLData.Instance.buildCategory, so it needs an
    /// entry for every category value that can occur.
    /// </summary>
    public Color[] categoryColors;

    public AudioClip finishBuild;
    public AudioClip backClip;
    public AudioClip dropSound;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
       
        Pause = true;
        screenFader.color = Color.white;
        
        // With no LXFMLData, the icon, camera and board keep the colors and sprite they have in
        // the scene.
        if (LXFMLData.Instance != null)
        {
            buildItemIcon.sprite = LXFMLData.Instance.buildSprite;
            Color camColor = categoryColors[(int)LXFMLData.Instance.buildCategory];
            Camera.main.backgroundColor = camColor;
            ThumbnailCamera.Instance.SetBackgroundColor(camColor);
            itemBoard.color = SpriteLibrary.GetCategoryColor(LXFMLData.Instance.buildCategory);
        }
    }

    void Start()
    {   
        Pause = false;
        BrickSpawner.Instance.SpawnBricks();
        GetComponent<AudioSource>().clip = dropSound;
        GetComponent<AudioSource>().Play();
    }
    void Update()
    {
        // Escape acts only while the panel is showing, and then behaves exactly like Resume.
        if(Input.GetKeyUp(KeyCode.Escape) && NextUiPlane.gameObject.activeSelf)
        {
            Resume();
        }
    }

    void Chang_isShow()
    {
        isShow = false;
    }

    public void Quit()
    {
        // Reports seconds since the scene loaded, the snappedBrick count and the guided-mode flag
        // before leaving.
        AnalyticWrapper.LogEvent("QuitBuilder",
        new KeyValuePair<string, string>("Duration", Time.timeSinceLevelLoad.ToString()),
        new KeyValuePair<string, string>("BrickPlaced", BuilderManager.Instance.snappedBrick.Count.ToString()),
        new KeyValuePair<string, string>("IsGuideMode", ItemsInterface.isGuidedMode.ToString())
        );
        Pause = true;
        GetComponent<AudioSource>().clip = backClip;
        GetComponent<AudioSource>().Play();
        NextUiPlane.gameObject.SetActive(false);
        ReturnToMenu();
    }

    public void Resume()
    {
        GetComponent<AudioSource>().clip = backClip;
        GetComponent<AudioSource>().Play();
        NextUiPlane.gameObject.SetActive(false);
        Pause = false;
    }

    public void ReturnToMenu()
    {
        // Unity finishes loading a scene only on the next frame, so the print below still runs in
        // this one.
        SceneManager.LoadScene("Choose");
        
        print("=================");

    }

    public void nextUiFunction() //next
    {
        // The PANGOLIN SDK type uses the timed interstitial call, and every other type uses the
        // plain one.
        if(CytarenSdk.Instance.CurrentSdkType == AdSdkType.PANGOLIN)
        {
            CytarenSdk.Instance.ShowInterstitialTime();
        }

        else
        {
            CytarenSdk.Instance.ShowInterstitial();
        }
        
        
        
        Pause = true;
        GetComponent<AudioSource>().clip = backClip;
        GetComponent<AudioSource>().Play();
        // Semi-transparent black, with alpha about 100 out of 255.
        NextUiPlane.color = new Color(0, 0, 0, 0.3921569f);
        NextUiPlane.gameObject.SetActive(true);

        {
            // Five rooted bricks is the minimum for saving. With 3 rooted, missingBrickCount is 2
            // and the localized template gets 2 and the localized "S". With 4 rooted, it gets 1
            // and an empty suffix, which gives the singular form.
            int rootedBrickCount = BrickManager.Instance.GetRootedBricks().Count;
            if(rootedBrickCount >= 5){
                uploadLabel.text = LocalizationText.GetLocalizeTextByKey("SAVE");
                uploadButton.interactable = true;
            }else{
                int missingBrickCount = 5 - rootedBrickCount;
                uploadLabel.text = string.Format(LocalizationText.GetLocalizeTextByKey("{0} MORE BRICK{1}"), missingBrickCount, missingBrickCount <= 1 ? string.Empty : LocalizationText.GetLocalizeTextByKey("S"));
                uploadButton.interactable = false;
            }
        }
    }
    public void Upload()
    {
        AnalyticWrapper.LogEvent("ModelUpload",
        new KeyValuePair<string, string>("Build time", Time.timeSinceLevelLoad.ToString("N0")),
        new KeyValuePair<string, string>("Brick placed", BuilderManager.Instance.snappedBrick.Count.ToString()),
        new KeyValuePair<string, string>("Overwrite", OverwriteInterface.overwrite.ToString()),
        new KeyValuePair<string, string>("IsGuideMode", ItemsInterface.isGuidedMode.ToString())
        );
        // The panel closes before the upload starts, and Pause stays set; the scene changes only
        // when BrickManager calls OnUploadComplete.
        Pause = true;
        GetComponent<AudioSource>().clip = finishBuild;
        GetComponent<AudioSource>().Play();
        NextUiPlane.gameObject.SetActive(false);
        BrickManager.Instance.StartUpload(OnUploadComplete);
    }

    public void OnUploadComplete()
    {
        // Set before the scene load, and because skipToState is static the value is still there
        // when the Choose scene starts.
        ChooseScene.skipToState = ChooseScene.State.Profile;
        ReturnToMenu();
    }

    public void OnLeftRotateButtonClicked()
    {
        // Stores 1 for the left rotate button and 2 for the right one under the same key, so the
        // last click wins.
        PlayerPrefs.SetInt("RotationButtonPosition", 1);
    }

    public void OnRightRotateButtonClicked()
    {
        PlayerPrefs.SetInt("RotationButtonPosition", 2);
    }

    /// <summary>
    /// Formats seconds as "MM : SS". Example: 125 gives secondsPart = 5 and minutes = (125 - 5) / 60
    /// = 2, so "02 : 05".
    /// </summary>
    string SecondToStringFormat(int seconds)
    {
        int secondsPart = seconds % 60;
        return AddZero(((seconds - secondsPart) / 60).ToString()) + " : " + AddZero(secondsPart.ToString());
    }
    string AddZero(string timeString)
    {
        // Pads only one-character strings, so "7" becomes "07" while a three-digit minute count
        // such as "125" is left as is.
        if(timeString.Length == 1)
        {
            timeString = "0" + timeString;
        }
        return timeString;
    }
}
