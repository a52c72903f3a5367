/*
 * Shows a loading-ads panel that hides itself one second later, setting a failure hint in English
 * or Chinese when a video load fails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LoadingVideoAdsProcess : MonoBehaviour {
	public GameObject loading_result;
	public GameObject loading_ads;
	
	private static LoadingVideoAdsProcess _instance;

	/// <summary>
	/// Lazily instantiated from CytarenSdk's loadingAdPref on first access and kept across scene
	/// loads.
	/// </summary>
	public static LoadingVideoAdsProcess Instance {
		get {
			if (_instance == null)
			{
				_instance = Instantiate(CytarenSdk.Instance.loadingAdPref);
				DontDestroyOnLoad(_instance);
			}
			return _instance;
		}
	}

	void OnEnable () {
	}

	void Start () {
	}
	
	void Update () {
	
	}

	public void ResetLoadingHint(){
		loading_result.GetComponent<Text>().text = "The Video is Loading... \n Please Wait !";
	}
	public void DisableLoadingResult(){
		loading_ads.SetActive (false);
	}
	/// <summary>
	/// On success the hint text is left unchanged; either way the panel is shown for one second by
	/// the coroutine.
	/// </summary>
	public void ProcessLoadingResult(bool _isFail, bool isCn = false)
	{
		if (_isFail)
		{
			string _resulthint = isCn ? "视频加载失败!!" : "Video Loading Fail !!";
			loading_result.GetComponent<Text>().text = _resulthint;
		}

		loading_ads.SetActive(true);

		StartCoroutine(DisableLoadingAdsUI());
    }
	IEnumerator DisableLoadingAdsUI()
	{
		
		yield return new WaitForSeconds(1f);
		loading_ads.SetActive(false);
	}
}
