/*
 * Gives a MonoBehaviour type a static accessor that finds the scene's existing instance on first
 * use and caches it. No object is created: if none exists, an error is logged and null is
 * returned, and the search repeats on later reads.
 */
using UnityEngine;

public class SingletonMono<T> : MonoBehaviour
where T : MonoBehaviour
{
    protected static T _instance;
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T) FindObjectOfType (typeof (T));
                if (_instance == null)
                {
                    Debug.LogError("Unity cannot find a type of " + typeof(T).Name + " in the scene");
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Returns the cache without searching, so it is null until Instance has found an object.
    /// </summary>
    public static T InstanceDirect
    {
        get
        {
            return _instance;
        }
    }

   
}
