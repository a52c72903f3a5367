using System.Collections.Generic;
using UnityEngine;

public static class BoundsUtility
{
    /// <summary>
    /// Centre of the box enclosing all renderers' world bounds; zero for an empty list.
    /// </summary>
    public static Vector3 GetCenter(List<Renderer> renderers)
    {
        if (renderers.Count == 0)
        {
            return Vector3.zero;
        }
        return Enclose(renderers).center;
    }

    /// <summary>
    /// Sum of the mesh bounds volumes of every MeshFilter under the object, scaled to the world.
    /// </summary>
    public static float GetMeshVolume(GameObject gameObject)
    {
        float volume = 0;
        foreach (MeshFilter filter in gameObject.GetComponentsInChildren<MeshFilter>())
        {
            if (filter.sharedMesh == null)
            {
                continue;
            }
            Vector3 size = Vector3.Scale(filter.sharedMesh.bounds.size, filter.transform.lossyScale);
            volume += size.x * size.y * size.z;
        }
        return volume;
    }

    internal static Bounds Enclose(IList<Renderer> renderers)
    {
        Bounds bounds = renderers[0].bounds;
        for (int i = 1; i < renderers.Count; i++)
        {
            bounds.Encapsulate(renderers[i].bounds);
        }
        return bounds;
    }
}

public static class BoundsExtension
{
    /// <summary>
    /// Moves the model so the centre of its bounds sits on its parent's position (the world origin
    /// without a parent) and returns the longest side of those bounds.
    /// </summary>
    public static float CenterObject(this GameObject gameObject)
    {
        Bounds bounds = gameObject.GetModelBounds();
        Transform parent = gameObject.transform.parent;
        Vector3 target = parent != null ? parent.position : Vector3.zero;
        gameObject.transform.position += target - bounds.center;
        return bounds.GetLongestLength();
    }

    /// <summary>
    /// World bounds of every renderer under the object; zero size at its position when it has none.
    /// </summary>
    public static Bounds GetModelBounds(this GameObject gameObject)
    {
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        if (renderers.Length == 0)
        {
            return new Bounds(gameObject.transform.position, Vector3.zero);
        }
        return BoundsUtility.Enclose(renderers);
    }

    public static float GetLongestLength(this Bounds bounds)
    {
        Vector3 size = bounds.size;
        return Mathf.Max(size.x, Mathf.Max(size.y, size.z));
    }
}
