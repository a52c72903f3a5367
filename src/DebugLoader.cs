/*
 * Destroys its own game object in Awake; Start prints a message when the SpriteLibrary or
 * ModelDataManager instance is null.
 */
using UnityEngine;

public class DebugLoader : MonoBehaviour
{
    [Multiline]
    public string editorNote = "For testing in editor without\n going through splash";

    void Awake()
    {
        Destroy(gameObject);
    }

    void Start()
    {
        if (SpriteLibrary.Instance == null) print("SpriteLibrary still null");
        if (ModelDataManager.Instance == null) print("ModelDataManager still null");
    }
}
