/*
 * Sets a layer on an object and, recursively, on every descendant; the GameObject overload
 * forwards to the Transform one.
 */
using UnityEngine;


public static class TransformExtension
{
    public static void SetLayer(this GameObject gameObject, int layer)
    {
        gameObject.transform.SetLayer(layer);
    }

    public static void SetLayer(this Transform transform, int layer)
    {
        transform.gameObject.layer = layer;
        foreach (Transform child in transform)
        {
            child.SetLayer(layer);
        }
    }
}
