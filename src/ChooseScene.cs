/*
 * Runs the menu as a state machine in which each State maps to one panel through PanelForState.
 * SwitchToInterface hides the current panel and shows the new one. Unless told not to, it pushes
 * the previous state onto a stack. It also toggles the back button, refreshes any
 * InterfaceController, swaps the background and fades screenFader out. Back pops that stack, and
 * Escape calls Back while the back button is visible and LoadPanl is hidden. The other public
 * methods are UI entry points that set shared values before switching, or load a scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class ChooseScene : SingletonMono<ChooseScene>
{
    [Range(0, 1)]
    [SerializeField] float screenFaderFadeTime = .2f;
    public enum State
    {
        None,
        BuildOrGuess,
        GuideMode,
        ChooseCategory,
        ChooseItem,

        Profile,
        Settings,
    }
    bool isShow;

    void Start()
    {
        previousStates = new Stack<State>();
        currentInterface = buildGuessInterface;
        screenFader.gameObject.SetActive(true);
        // A zero-length fade to full opacity, so the fader starts out covering the screen until
        // SwitchToInterface fades it away.
        screenFader.DOFade(1f, 0).OnComplete(delegate
           {
               return;
           });
        // Must be set before the first switch, because SwitchToInterface compares against it to
        // show or hide the back button.
        initialState = State.BuildOrGuess;
        currentState = initialState;
        // Being static, skipToState lets code in another scene choose the entry panel.
        // SwitchToInterface resets it to None.
        if (skipToState != State.None)
        {
            SwitchToInterface(skipToState, false);
        }
        else
        {
            SwitchToInterface(initialState, false);
        }
    }
    void Update()
    {

        if (backButton.activeSelf && Input.GetKeyUp(KeyCode.Escape))
        {
            if (LoadPanl.activeSelf)
            {
                return;
            }
            Back();
        }
    }

    void Chang_isShow()
    {
        isShow = false;
    }

    public Image screenFader;
    public GameObject LoadPanl;

    public RectTransform buildGuessInterface;
    public RectTransform guideModeInterface;
    public RectTransform categoryInterface;
    public RectTransform itemInterface;
    public RectTransform profileInterface;
    public RectTransform settingsInterface;

    public RectTransform currentInterface;
    public Button profileButton;
    public GameObject backButton;

    public Image uploading;
    public Loader loader;
    public Image background;
    public Sprite[] bgSprite;

    State initialState;
    public static State skipToState;



    public State currentState;

    Stack<State> previousStates;

    public void ShowGuideModeOptions()
    {
        Debug.Log("这里oppo开启了插屏");
        // Shows a bottom banner for one ad SDK type only.
        if (CytarenSdk.Instance.CurrentSdkType == AdSdkType.OPPO)
        {
            CytarenSdk.Instance.ShowBannerBottom();

        }

        SwitchToInterface(State.GuideMode);
    }

    public void ChooseGuidedMode(bool guided)
    {
        ItemsInterface.isGuidedMode = guided;
        SwitchToInterface(State.ChooseCategory);
    }

    public AudioClip backclip;
    public AudioClip clickClip;


    static TweenCallback bt;

    public void ChooseBuildCategory(int category)
    {
        if (LXFMLData.Instance != null)
        {
            LXFMLData.Instance.buildCategory = (Category)category;
            Debug.Log("LXFMLData.Instance.buildCategory--------------" + LXFMLData.Instance.buildCategory);
            AnalyticWrapper.LogEvent("CategoryChosen", new KeyValuePair<string, string>("Category", LXFMLData.Instance.buildCategory.ToString()));
        }
        Debug.Log("ChooseScene.State.ChooseItem--------------------" + State.ChooseItem);
        SwitchToInterface(State.ChooseItem);

        // In each category the first three list entries are always saved as unlocked, so each list
        // needs at least three. Each entry's first child is then shown only while its PlayerPrefs
        // key is not 1. The keys are a prefix plus the object name, so entries with the same name
        // share a state.
        if (category == 0)
        {
            for (int i = 0; i < 3; i++)
            {
                PlayerPrefs.SetInt("Animals_" + itemInterface.GetComponent<ItemsInterface>().Animals[i].name, 1);
            }

            for (int i = 0; i < itemInterface.GetComponent<ItemsInterface>().Animals.Count; i++)
            {
                bool isUnlocked = PlayerPrefs.GetInt("Animals_" + itemInterface.GetComponent<ItemsInterface>().Animals[i].name, 0) == 1;
                itemInterface.GetComponent<ItemsInterface>().Animals[i].transform.GetChild(0).gameObject.SetActive(!isUnlocked);
            }
        }
        else if (category == 1)
        {
            for (int i = 0; i < 3; i++)
            {
                PlayerPrefs.SetInt("Things_" + itemInterface.GetComponent<ItemsInterface>().Things[i].name, 1);
            }

            for (int i = 0; i < itemInterface.GetComponent<ItemsInterface>().Things.Count; i++)
            {
                bool isUnlocked = PlayerPrefs.GetInt("Things_" + itemInterface.GetComponent<ItemsInterface>().Things[i].name, 0) == 1;
                itemInterface.GetComponent<ItemsInterface>().Things[i].transform.GetChild(0).gameObject.SetActive(!isUnlocked);
            }
        }
        else
        {
            // Any category other than 0 or 1 is handled as buildings.
            for (int i = 0; i < 3; i++)
            {
                PlayerPrefs.SetInt("Buildings_" + itemInterface.GetComponent<ItemsInterface>().Building[i].name, 1);
            }

            for (int i = 0; i < itemInterface.GetComponent<ItemsInterface>().Building.Count; i++)
            {
                bool isUnlocked = PlayerPrefs.GetInt("Buildings_" + itemInterface.GetComponent<ItemsInterface>().Building[i].name, 0) == 1;
                itemInterface.GetComponent<ItemsInterface>().Building[i].transform.GetChild(0).gameObject.SetActive(!isUnlocked);
            }
        }


    }

    public void Back()
    {
        // Passing true stops the popped state from being pushed again. Stack.Pop throws on an
        // empty stack; Escape only gets here while the back button is shown.
        SwitchToInterface(previousStates.Pop(), true);
        PlayBackSound();

    }

    public void ShowProfile()
    {
        PlayClickSound();
        SwitchToInterface(State.Profile);
    }

    public void ShowSettings()
    {
        SwitchToInterface(State.Settings);
        // After switching, shows an interstitial: one SDK type gets none and one gets the timed
        // variant.
        if (CytarenSdk.Instance.CurrentSdkType != AdSdkType.OPPO)
        {
            if (CytarenSdk.Instance.CurrentSdkType == AdSdkType.PANGOLIN)
                CytarenSdk.Instance.ShowInterstitialTime();
            else
                CytarenSdk.Instance.ShowInterstitial();

        }
    }

    public void SwitchToInterface(State newState, bool dontPushToStack = false)
    {
        if (!dontPushToStack)
        {
            previousStates.Push(currentState);
        }

        if (currentInterface != null)
        {
            currentInterface.gameObject.SetActive(false);
        }
        currentInterface = PanelForState(newState);
        currentInterface.gameObject.SetActive(true);
        // Hidden only on the initial panel.
        backButton.SetActive(newState != initialState);

        InterfaceController controller = currentInterface.GetComponent<InterfaceController>();
        if (controller != null)
        {
            controller.Refresh();
        }

        // _bgS was just set by PanelForState. Settings does not set it, so the previous background
        // stays.
        background.sprite = _bgS;

        screenFader.DOFade(0f, screenFaderFadeTime).OnComplete(delegate
        {
            screenFader.gameObject.SetActive(false);
            screenFader.sprite = _bgS;
        });

        currentState = newState;
        skipToState = State.None;
    }

    private RectTransform PanelForState(State state)
    {
        // Plays a click for every state except BuildOrGuess and Profile; ShowProfile plays its
        // own.
        if (state != State.BuildOrGuess && state != State.Profile)
        {
            PlayClickSound();
        }

        switch (state)
        {
            case State.BuildOrGuess:
                _bgS = bgSprite[0];
                return buildGuessInterface;
            case State.GuideMode:
                _bgS = bgSprite[1];
                return guideModeInterface;
            case State.ChooseCategory:
                _bgS = bgSprite[1];
                return categoryInterface;
            case State.ChooseItem:
                _bgS = bgSprite[2];
                return itemInterface;
            case State.Profile:
                _bgS = bgSprite[3];
                return profileInterface;
            case State.Settings:
                return settingsInterface;
        }

        // Reached for None, and the null it returns is used at once by SwitchToInterface.
        Debug.LogWarning("No interface for state: " + state);
        return null;
    }

    public void LoadGuessing()
    {
        PlayClickSound();
        LoadScene("Playback");
    }

    public void LoadScene(string scene)
    {
        StartCoroutine(LoadSceneAsync(scene));
    }

    IEnumerator LoadSceneAsync(string scene)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(scene);

        yield return async;
    }
    public void PlayClickSound()
    {
        // Both sounds share one AudioSource, so a new one cuts off any sound still playing.
        GetComponent<AudioSource>().clip = clickClip;
        GetComponent<AudioSource>().Play();
    }
    public void PlayBackSound()
    {
        GetComponent<AudioSource>().clip = backclip;
        GetComponent<AudioSource>().Play();
    }

    Sprite _bgS;

}
