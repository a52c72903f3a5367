using UnityEngine;

/// <summary>
/// Draws an oriented box as debug lines.
/// </summary>
public static class BoxDrawer
{
    public static void Draw(Vector3 center, Vector3 size, Quaternion rotation, Color color)
    {
        Vector3 half = size * 0.5f;
        var corners = new Vector3[8];
        for (int i = 0; i < 8; i++)
        {
            var local = new Vector3((i & 4) != 0 ? half.x : -half.x, (i & 2) != 0 ? half.y : -half.y, (i & 1) != 0 ? half.z : -half.z);
            corners[i] = center + rotation * local;
        }

        // Corners whose indices differ in one bit share an edge: 12 edges in all.
        for (int i = 0; i < 8; i++)
        {
            for (int bit = 1; bit < 8; bit <<= 1)
            {
                if ((i & bit) == 0)
                {
                    Debug.DrawLine(corners[i], corners[i | bit], color);
                }
            }
        }
    }
}
