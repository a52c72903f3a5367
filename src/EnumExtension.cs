/*
 * Adds a Next extension that returns an enum's following declared value and wraps from the last
 * value to the first; non-enum structs throw ArgumentException.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public static class EnumExtension {
    public static T Next<T>(this T src) where T : struct {
        if (!typeof(T).IsEnum) throw new ArgumentException(String.Format("Argumnent {0} is not an Enum", typeof(T).FullName));

        T[] Arr = (T[])Enum.GetValues(src.GetType());
        int j = Array.IndexOf<T>(Arr, src) + 1;
        return (Arr.Length == j) ? Arr[0] : Arr[j];            
    }
}
