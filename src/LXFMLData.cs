using UnityEngine;

/// <summary>
/// Holds the current model's LXFML text and its metadata, kept across scene loads.
/// </summary>
public class LXFMLData : MonoBehaviour
{
    // A Singleton class.
    public static LXFMLData Instance;

    public string lxfmlName;
    public string lxfmlData;
    public string lxfmlscore;

    [SerializeField] private TextAsset debugModel;

    // Meta data
    public Category buildCategory;
    public Sprite buildSprite;
    public string buildFromWhom; // who shared with us

    // on Awake make sures if another Instance of this class is instanced it's destroyed
    void Awake()
    {
        // The first instance wins; any later duplicate destroys its whole GameObject.
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            Destroy(gameObject);

        if (debugModel != null)
        {
            lxfmlData = debugModel.text;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Don't destroy this class if a new scene loads
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Resets name and metadata only; lxfmlData and lxfmlscore keep their values.
    /// </summary>
    public void Clear()
    {
        buildCategory = Category.None;
        buildSprite = null;
        buildFromWhom = string.Empty;
        lxfmlName = string.Empty;
    }
}
