using System;
using UnityEngine;

/// <summary>
/// Front of the ad SDK, kept across scenes. Requests go to the active network's pacing class; the
/// native side reports results by sending OnVideoComplete / OnVideoFailed to this object.
/// </summary>
public class CytarenSdk : MonoBehaviour
{
    public static CytarenSdk Instance;
    public static bool IsNoAds;
    public static AndroidJavaClass UnityJo;
    public static Action videoComplete;

    public AdSdkType CurrentSdkType;
    public bool TEST_ERSANSAN;
    public bool TEST_MGC;
    public LoadingVideoAdsProcess loadingAdPref;

    void Awake()
    {
        // The first instance wins; a later duplicate destroys its GameObject.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        if (Application.platform == RuntimePlatform.Android)
        {
            UnityJo = new AndroidJavaClass("com.cytaren.sdk.UnitySdk");
        }
    }

    void Update()
    {
        if (Instance != this)
        {
            return;
        }
        Ersansan.CheckShowInterSanfenZhong();
    }

    public static void LogD(string msg)
    {
        Debug.Log("[CytarenSdk] " + msg);
    }

    public static void SimAdsStatus(string adType, bool shown)
    {
        LogD("SimAdsStatus " + adType + ": " + (shown ? "shown" : "not shown"));
    }

    /// <summary>
    /// Reward video. onComplete runs only when the network reports completion.
    /// </summary>
    public static void PlayVideo(Action onComplete)
    {
        LogD("PlayVideo(" + Instance.CurrentSdkType + ")");
        // The loading hint shows while the network loads the video.
        if (Application.platform == RuntimePlatform.Android && !IsNoAds && Instance.loadingAdPref != null)
        {
            LoadingVideoAdsProcess.Instance.ResetLoadingHint();
            LoadingVideoAdsProcess.Instance.ProcessLoadingResult(false);
        }
        switch (Instance.CurrentSdkType)
        {
            case AdSdkType.ERSANSAN:
                Ersansan.PlayVideo(onComplete);
                break;
            case AdSdkType.MGC:
                MengGongChang.PlayVideo(onComplete);
                break;
        }
    }

    public void ShowBannerBottom()
    {
        LogD("ShowBannerBottom");
        if (Application.platform == RuntimePlatform.Android && !IsNoAds)
        {
            UnityJo.CallStatic("showBannerBottom");
        }
    }

    public void ShowInterstitial()
    {
        switch (CurrentSdkType)
        {
            case AdSdkType.ERSANSAN:
                Ersansan.ShowInterstitial();
                break;
            case AdSdkType.MGC:
                MengGongChang.PlayFullVideoTime();
                break;
        }

        // The test flags let a network's full video pacing run while another network is active.
        if (TEST_ERSANSAN)
        {
            Ersansan.PlayFullVideoTime();
        }
        if (TEST_MGC)
        {
            MengGongChang.PlayFullVideoTime();
        }
    }

    public void ShowInterstitialTime()
    {
        if (CurrentSdkType == AdSdkType.ERSANSAN)
        {
            Ersansan.PlayVideoTime();
        }
    }

    public void OnQuitGame()
    {
        LogD("OnQuitGame");
        if (Application.platform == RuntimePlatform.Android && !IsNoAds)
        {
            UnityJo.CallStatic("onQuitGame");
        }
        Application.Quit();
    }

    // Sent by the native side when a reward video has been watched to the end.
    public void OnVideoComplete(string msg)
    {
        LogD("OnVideoComplete " + msg);
        Action complete = videoComplete;
        videoComplete = null;
        if (complete != null)
        {
            complete();
        }
    }

    // Sent by the native side when a reward video could not be shown.
    public void OnVideoFailed(string msg)
    {
        LogD("OnVideoFailed " + msg);
        videoComplete = null;
        if (loadingAdPref != null)
        {
            LoadingVideoAdsProcess.Instance.ProcessLoadingResult(true);
        }
    }
}
