/*
 * Provides static helpers for comparing vectors, measuring renderer bounds, listing box corners,
 * taking absolute sizes, setting layers and building a rotation matrix from a quaternion.
 */
using UnityEngine;

public static class GeneralUtilities {

    public static bool ApproximateVectors(Vector3 vectorOne, Vector3 vectorTwo) {
        // Two vectors match when their directions have a dot product of at least 0.99 and their
        // squared lengths differ by less than 0.001. A zero vector normalizes to zero, so its dot
        // product is 0 and it never matches.
        float dot = Vector3.Dot(vectorOne.normalized, vectorTwo.normalized);

        return (dot >= 0.99f &&
                Mathf.Abs(vectorOne.sqrMagnitude - vectorTwo.sqrMagnitude) < 0.001f);
    }    

    //CURRENTLY USED IN EDITOR
    public static Bounds GetObjectBounds(GameObject go, out Vector3 offset) {
        Quaternion originalRotation = go.transform.rotation;

        // Zeroing the rotation makes the renderer bounds follow the object's own axes; the
        // original rotation is restored before each return.
        go.transform.rotation = Quaternion.identity;

        MeshRenderer[] meshRenderers = go.GetComponentsInChildren<MeshRenderer>();

        if (meshRenderers.Length == 0) {
            // With no MeshRenderer, the result is an empty bounds at the origin and the offset is
            // simply the position.
            offset = go.transform.position;
            go.transform.rotation = originalRotation;
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        Bounds bounds = meshRenderers[0].bounds;

        if (meshRenderers.Length > 1) {
            for (int i = 1; i < meshRenderers.Length; i++)
                bounds.Encapsulate(meshRenderers[i].bounds);
        }

        // Offset runs from the combined bounds centre to the object's pivot.
        offset = go.transform.position - bounds.center;

        go.transform.rotation = originalRotation;

        return bounds;
    }

    //USED FOR GETTING EXTINCT POINT OF A BOX COLLIDER
    public static Vector3[] GetBoundsCorners(Bounds bounds) {
        // Bits of the index choose max over min: 4 for x, 2 for y, 1 for z. For example, index 5
        // (binary 101) gives max x, min y and max z.
        Vector3[] vertices = new Vector3[8];

        vertices[0].Set(bounds.min.x, bounds.min.y, bounds.min.z);
        vertices[1].Set(bounds.min.x, bounds.min.y, bounds.max.z);
        vertices[2].Set(bounds.min.x, bounds.max.y, bounds.min.z);
        vertices[3].Set(bounds.min.x, bounds.max.y, bounds.max.z);
        vertices[4].Set(bounds.max.x, bounds.min.y, bounds.min.z);
        vertices[5].Set(bounds.max.x, bounds.min.y, bounds.max.z);
        vertices[6].Set(bounds.max.x, bounds.max.y, bounds.min.z);
        vertices[7].Set(bounds.max.x, bounds.max.y, bounds.max.z);
        return vertices;
    }

    //USED FOR DIMENSION SCALING
    public static Vector3 AbsVector3(Vector3 size) {
        // Vector3 is a struct, so this edits a copy and the caller's value is unchanged.
        size.x = Mathf.Abs(size.x);
        size.y = Mathf.Abs(size.y);
        size.z = Mathf.Abs(size.z);
        return size;
    }

    //Set Layer of all children
    public static void SetLayer(GameObject go, string layerName) {
        // The array includes the root object itself; inactive children are left out because
        // includeInactive is not set.
        Transform[] children = go.GetComponentsInChildren<Transform>();
        int layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in children)
            child.gameObject.layer = layer;
    }

    public static Matrix4x4 RotationQuaternion(Quaternion q) {
        // Doubling the components once lets each matrix term be a single product. For the identity
        // quaternion (0,0,0,1) every product is zero, so the result is the identity matrix.
        float x2 = q.x + q.x;
        float y2 = q.y + q.y;
        float z2 = q.z + q.z;
        float xx = q.x * x2;
        float xy = q.x * y2;
        float xz = q.x * z2;
        float yy = q.y * y2;
        float yz = q.y * z2;
        float zz = q.z * z2;
        float wx = q.w * x2;
        float wy = q.w * y2;
        float wz = q.w * z2;
        Matrix4x4 result = new Matrix4x4();
        result[0, 0] = 1f - (yy + zz);
        result[0, 1] = xy + wz;
        result[0, 2] = xz - wy;
        result[0, 3] = 0f;
        result[1, 0] = xy - wz;
        result[1, 1] = 1f - (xx + zz);
        result[1, 2] = yz + wx;
        result[1, 3] = 0f;
        result[2, 0] = xz + wy;
        result[2, 1] = yz - wx;
        result[2, 2] = 1f - (xx + yy);
        result[2, 3] = 0f;
        // The last row and column are left as an affine identity, with no translation.
        result[3, 0] = 0f;
        result[3, 1] = 0f;
        result[3, 2] = 0f;
        result[3, 3] = 1f;
        return result;
    }

    /// <summary>
    /// Used for tap to spawn objects
    /// </summary>
    public static Bounds GetAABounds(GameObject go) {
        // Inactive renderers are included. At least one MeshRenderer is required, because index 0
        // is read without a check.
        MeshRenderer[] meshRenderers = go.GetComponentsInChildren<MeshRenderer>(true);
        Bounds bounds = meshRenderers[0].bounds;

        if (meshRenderers.Length > 1) {
            for (int i = 1; i < meshRenderers.Length; i++)
                bounds.Encapsulate(meshRenderers[i].bounds);
        }

        return bounds;
    }
}
