using UnityEngine;

/// <summary>
/// Panel of the items menu. The statics carry the overwrite choice and the chosen item's sprite.
/// </summary>
public class OverwriteInterface : MonoBehaviour
{
    public static bool overwrite;
    public static Sprite builderSprite;
}
