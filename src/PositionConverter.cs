using UnityEngine;

/// <summary>
/// Converts between screen pixels (origin bottom left) and UI positions anchored to the top left
/// of a canvas with the given scale factor.
/// </summary>
public static class PositionConverter
{
    public static Vector2 ScreenPointToUI(Vector2 screenPoint, float scale)
    {
        return new Vector2(screenPoint.x / scale, (screenPoint.y - Screen.height) / scale);
    }

    public static Vector2 UIToScreenPoint(Vector2 uiPoint, float scale)
    {
        return new Vector2(uiPoint.x * scale, uiPoint.y * scale + Screen.height);
    }
}
