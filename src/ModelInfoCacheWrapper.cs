/*
 * Serializable struct wrapping a ModelInfo array under the field name objects.
 */
using UnityEngine;


[System.Serializable]
public struct ModelInfoCacheWrapper
{
    public ModelInfo[] objects;
}
