/*
 * Works like a scene-lookup singleton, but when no instance exists it creates a new GameObject
 * carrying the component, so Instance does not return null.
 */
using UnityEngine;
using DG.Tweening;

public abstract class SingletonMonoManager<T> : MonoBehaviour 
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
			}
		
			if (_instance == null)
			{
				return CreateManager();
			}
			return _instance;
		}	
	}

	public static T InstanceDirect
	{
		get
		{
			return _instance;
		}
	}

	public static T CreateManager ()
	{
		// The object is named after the type in brackets.
		GameObject go = new GameObject ("[" + typeof(T) + "]");
		// Overwrites any cached instance, so calling this directly replaces the singleton.
		_instance = go.AddComponent<T> ();
		return _instance;
	}
}
