/*
 * Sends interstitial, full-screen video and reward video requests to Java static methods through
 * CytarenSdk.UnityJo. A request only reaches Java on Android, with ads enabled and MGC as the
 * current SDK type. Only full-screen video is throttled, by a 30 s window on last_fullVideo_time;
 * interstitials pass straight through. When isShowGameAd is false, the play methods quit the
 * application instead.
 */
using UnityEngine;
using System;

public class MengGongChang
{
    public static string serviceId;
    public static int mgcAdType = -1;
    public static bool isShowGameAd = true;

    //全屏视频, last 记录最近一次全屏视频时间, 做为全屏视频时间判断
    static float last_fullVideo_time;
    static float last_inter_fullVideo_time;

    static int fullScreenLimitTime
    {
        get
        {
            // Example from launch: the stored time starts at 0, so PlayFullVideoTime plays at
            // t=40, skips t=60 (20 s) and plays at t=71.
            return 30;
        }
    }

    //刺激性插屏, last 记录最近一次刺激性插屏时间, 做为插屏时间判断
    static float last_interstitial_time = -60;

    public static void getServiceId()
    {
        if (Application.platform != RuntimePlatform.Android || CytarenSdk.IsNoAds || CytarenSdk.Instance.CurrentSdkType != AdSdkType.MGC)
            return;
        // Without the guard above, serviceId keeps its previous value, null at start.
        serviceId = CytarenSdk.UnityJo.CallStatic<string>("getServiceId");
    }

    /// <summary>
    /// 插屏
    /// </summary>
    public static void ShowInter()
    {
		CytarenSdk.LogD ("Interstitial(MGC)");
		CytarenSdk.SimAdsStatus("Interstitial", true);

        // Checked before the platform guard, so a false value quits the application on any
        // platform.
        if (!isShowGameAd)
        {
            Application.Quit();
            return;
        }

        if (Application.platform != RuntimePlatform.Android || CytarenSdk.IsNoAds || CytarenSdk.Instance.CurrentSdkType != AdSdkType.MGC)
			return;
		CytarenSdk.UnityJo.CallStatic("showInterstitialAd");
	}

    /// <summary>
    /// No time limit here, unlike the full video path.
    /// </summary>
    public static void ShowInterstitial()
    {
		ShowInter();
    }

    public static void PlayFullVideo()
    {
        CytarenSdk.LogD("PlayFullVideo(MGC)");
        CytarenSdk.SimAdsStatus("FullVideo", true);

        if (!isShowGameAd)
        {
            Application.Quit();
            return;
        }

        if (Application.platform != RuntimePlatform.Android || CytarenSdk.IsNoAds || CytarenSdk.Instance.CurrentSdkType != AdSdkType.MGC)
            return;
        CytarenSdk.UnityJo.CallStatic("playFullVideo");
    }

    public static void PlayFullVideoTime()
    {
        // TEST_MGC lets the timer run under another SDK type, while PlayFullVideo still calls Java
        // only for MGC.
        if (CytarenSdk.Instance.CurrentSdkType == AdSdkType.MGC || CytarenSdk.Instance.TEST_MGC)
        {
            if (Time.unscaledTime - last_fullVideo_time > fullScreenLimitTime)
            {
                CytarenSdk.LogD("PlayFullVideoTime(MGC)");
                CytarenSdk.SimAdsStatus("FullVideo", true);
                // Stamped before PlayFullVideo, so the 30 s window starts even when its guards
                // stop playback.
                last_fullVideo_time = Time.unscaledTime;
                PlayFullVideo();
            }
        }
    }

    static void PlayRewardVideo()
	{
		if (Application.platform != RuntimePlatform.Android || CytarenSdk.IsNoAds || CytarenSdk.Instance.CurrentSdkType != AdSdkType.MGC)
			return;

        // Here the platform guard runs first, so off Android a false isShowGameAd does nothing.
        if (!isShowGameAd)
        {
            Application.Quit();
            return;
        }

        CytarenSdk.UnityJo.CallStatic("playVideo");
	}

    public static void PlayVideo(Action _delegateEvent)
	{
		if (Application.platform != RuntimePlatform.Android || CytarenSdk.IsNoAds || CytarenSdk.Instance.CurrentSdkType != AdSdkType.MGC)
			return;
		// The completion callback is stored before playback starts.
		CytarenSdk.videoComplete = _delegateEvent;
		PlayRewardVideo();
	}
}
