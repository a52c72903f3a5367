/*
 * Sends interstitial, full-screen video and reward video requests to Java static methods through
 * CytarenSdk.UnityJo. A request only reaches Java on Android, with ads enabled and ERSANSAN as the
 * current SDK type. Static float fields hold the unscaled time of the last ad of each kind, and
 * the public entry points compare Time.unscaledTime against them before calling the private play
 * methods. ShowInterstitial and PlayFullVideoTime share last_fullVideo_time, so either one
 * restarts the other's 90 s window. When isShowGameAd is false, the play methods quit the
 * application instead of showing an ad.
 */
using UnityEngine;
using System;

public class Ersansan
{
    public static string serviceId;

    /// <summary>
    /// Read only by IsPingCeZhong (value 3) and IsPingCeOver (value 4); the initial -1 matches
    /// neither.
    /// </summary>
    public static int ersansanAdType = -1;
    public static bool isShowGameAd = true;
    public static bool requireThreeMinutes = false;

	//刺激性插屏, last 记录最近一次刺激性插屏时间, 做为插屏时间判断
	static float last_interstitial_time = -60;
	/// <summary>
	/// Zero is treated by PlayVideoTime as never played, which skips its 180 s wait.
	/// </summary>
	static float last_reward_video_time;

	//全屏视频, last 记录最近一次全屏视频时间, 做为全屏视频时间判断
	static float last_fullVideo_time;
	/// <summary>
	/// Used only by CheckShowInterSanfenZhong, apart from last_fullVideo_time, so the two throttles
	/// do not reset each other.
	/// </summary>
	static float last_inter_fullVideo_time;

    public static bool IsPingCeZhong
    {
        get
        {
            return ersansanAdType == 3;
        }
    }

    public static bool IsPingCeOver
    {
        get
        {
            return ersansanAdType == 4;
        }
    }

    public static void getServiceId()
    {
		if (Application.platform != RuntimePlatform.Android || CytarenSdk.IsNoAds || CytarenSdk.Instance.CurrentSdkType != AdSdkType.ERSANSAN)
			return;
		// Runs only under the guard above; otherwise serviceId keeps its previous value, null at
		// start.
		serviceId = CytarenSdk.UnityJo.CallStatic<string>("getServiceId");
    }

	static void PlayFullVideo()
	{
		CytarenSdk.LogD("PlayFullVideo(233)");
		CytarenSdk.SimAdsStatus("FullVideo", true);

        // Checked before the platform guard, so a false value quits the application on any
        // platform.
        if (!isShowGameAd)
        {
            Application.Quit();
            return;
        }

        if (Application.platform != RuntimePlatform.Android || CytarenSdk.IsNoAds || CytarenSdk.Instance.CurrentSdkType != AdSdkType.ERSANSAN)
			return;
		CytarenSdk.UnityJo.CallStatic("playFullVideo");
	}

    static void PlayRewardVideo()
    {
        if (Application.platform != RuntimePlatform.Android || CytarenSdk.IsNoAds || CytarenSdk.Instance.CurrentSdkType != AdSdkType.ERSANSAN)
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
		if (Application.platform != RuntimePlatform.Android || CytarenSdk.IsNoAds || CytarenSdk.Instance.CurrentSdkType != AdSdkType.ERSANSAN)
			return;
		// The completion callback is stored before playback starts; PlayVideoTime stores null
		// instead.
		CytarenSdk.videoComplete = _delegateEvent;
		PlayRewardVideo();
	}

	public static void PlayVideoTime()
	{
		// Example: with the last play at 100, a call at 250 is skipped (150 < 180) and a call at
		// 281 plays.
		if (Time.unscaledTime - last_reward_video_time < 180.0f && last_reward_video_time != 0.0f)
			return;

		// Stamped before the platform guard, so the 180 s wait starts even when nothing is played.
		last_reward_video_time = Time.unscaledTime;

		if (Application.platform != RuntimePlatform.Android || CytarenSdk.IsNoAds || CytarenSdk.Instance.CurrentSdkType != AdSdkType.ERSANSAN)
			return;

		CytarenSdk.videoComplete = null;
		PlayRewardVideo();
	}

	static int interLimitTime
	{
		get
		{
			return 60;
		}
    }

    static int fullScreenLimitTime
    {
        get
        {
            return 90;
        }
    }

    /// <summary>
    /// 插屏
    /// </summary>
    public static void ShowInter()
	{
		CytarenSdk.LogD("Interstitial(233)");
		CytarenSdk.SimAdsStatus("Interstitial", true);

        if (!isShowGameAd)
        {
            Application.Quit();
            return;
        }

        if (Application.platform != RuntimePlatform.Android || CytarenSdk.IsNoAds || CytarenSdk.Instance.CurrentSdkType != AdSdkType.ERSANSAN)
			return;
		CytarenSdk.UnityJo.CallStatic("showInterstitialAd");
	}

	public static void ShowInterstitial()
	{
		// Full video has priority. Example from launch: at t=10, 10 - 0 is not over 90, but 10 -
		// (-60) = 70 is over 60, so an interstitial shows; at t=95 the full video plays.
		if (Time.unscaledTime - last_fullVideo_time > fullScreenLimitTime)
		{
			PlayFullVideo();
			last_fullVideo_time = Time.unscaledTime;
			return;
		}

		if (Time.unscaledTime - last_interstitial_time > interLimitTime)
		{
			ShowInter();
			last_interstitial_time = Time.unscaledTime;
			return;
		}
	}

    /// <summary>
	/// 全视频
	/// </summary>
	public static void PlayFullVideoTime()
    {
        // TEST_ERSANSAN lets the timer, log and status update run under another SDK type, but the
        // inner guard still calls Java only for ERSANSAN.
        if (CytarenSdk.Instance.CurrentSdkType == AdSdkType.ERSANSAN || CytarenSdk.Instance.TEST_ERSANSAN)
        {
            if (Time.unscaledTime - last_fullVideo_time > fullScreenLimitTime)
            {
                CytarenSdk.LogD("PlayFullVideoTime(233)");
                CytarenSdk.SimAdsStatus("FullVideo", true);
                last_fullVideo_time = Time.unscaledTime;

                if (Application.platform != RuntimePlatform.Android || CytarenSdk.IsNoAds || CytarenSdk.Instance.CurrentSdkType != AdSdkType.ERSANSAN)
                    return;
                CytarenSdk.UnityJo.CallStatic("playFullVideo");
            }
        }
    }

    public static void CheckShowInterSanfenZhong()
    {
        // Needs both flags plus 180 s since the last play from here; the stored time starts at 0,
        // so the first play comes at unscaledTime 180 or later.
        if (!requireThreeMinutes)
            return;

        if (!IsPingCeOver)
            return;

        int adLimitTime = 180;
        if (Time.unscaledTime - last_inter_fullVideo_time < adLimitTime)
        {
            return;
        }

        last_inter_fullVideo_time = Time.unscaledTime;

        PlayFullVideo();
    }
}
