using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// The game's entry to the Mobusi ad network. On Android it goes through MobusiMediationAndroid, on iOS
/// through the native plug-in, whose callbacks MobusiIOSDelegate routes; elsewhere nothing is shown and no
/// ad is ever ready.
/// </summary>
public static class MobusiMediation
{
	/// <summary>
	/// The values are the network's type codes: 0 banner, 1 interstitial, 2 video, 3 rewarded video.
	/// </summary>
	public enum AdTypes
	{
		BANNER,
		INTERSTITIAL,
		VIDEOINTERSTITIAL,
		VIDEOREWARDED
	}

	/// <summary>
	/// Width and height of the last ad shown, as the network reports them.
	/// </summary>
	public static Vector2 bannerSize;

	private static MobusiMediationObject platform;

	public static void InitWithAppId(string appId, MobusiMediationDelegate mediationDelegate)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			platform = new MobusiMediationAndroid();
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			platform = new MobusiMediationIOS();
		}
		if (platform != null)
		{
			platform.InitMobusiWithAppId(appId, mediationDelegate);
		}
	}

	public static void SetLogging(bool status)
	{
		if (platform != null) platform.SetLogging(status);
	}

	public static void InitTest(string appId)
	{
		if (platform != null) platform.InitTest(appId);
	}

	public static void FetchBannerAd()
	{
		if (platform != null) platform.FetchBannerAd();
	}

	public static void FetchInterstitialAd()
	{
		if (platform != null) platform.FetchInterstitialAd();
	}

	public static void FetchRewardedVideoAd()
	{
		if (platform != null) platform.FetchRewardedVideoAd();
	}

	public static bool isBannerReady()
	{
		return platform != null && platform.IsBannerReady();
	}

	public static bool isRewardedVideoReady()
	{
		return platform != null && platform.IsRewardedVideoReady();
	}

	public static void ShowBannerWithZone(string zoneId)
	{
		if (platform != null) platform.ShowBannerWithZoneId(zoneId);
	}

	public static void ShowInterstitialWithZone(string zoneId)
	{
		if (platform != null) platform.ShowInterstitialWithZoneId(zoneId);
	}

	public static void ShowVideoRewardedWithZone(string zoneId)
	{
		if (platform != null) platform.ShowVideoRewardedWithZoneId(zoneId);
	}

	public static void HideBanner()
	{
		if (platform != null) platform.Hide();
	}

	/// <summary>
	/// The iOS side: calls into the native plug-in, linked into the player as "__Internal".
	/// </summary>
	private class MobusiMediationIOS : MobusiMediationObject
	{
		[DllImport("__Internal")]
		private static extern void _Init(string appId);

		[DllImport("__Internal")]
		private static extern void _SetLogging(bool logging);

		[DllImport("__Internal")]
		private static extern void _InitTest(string appId);

		[DllImport("__Internal")]
		private static extern void _Fetch(int type);

		[DllImport("__Internal")]
		private static extern bool _IsLoaded(int type);

		[DllImport("__Internal")]
		private static extern void _Show(int type, string zoneId);

		[DllImport("__Internal")]
		private static extern void _Hide();

		public void InitMobusiWithAppId(string appId, MobusiMediationDelegate delegateObject)
		{
			// The callbacks are registered before init, so none is missed.
			var iosDelegate = new MobusiIOSDelegate();
			iosDelegate.SetDelegate(delegateObject);
			iosDelegate.RegisterDelegates(delegateObject);
			_Init(appId);
		}

		public void SetLogging(bool status) { _SetLogging(status); }
		public void InitTest(string appId) { _InitTest(appId); }
		public void FetchBannerAd() { _Fetch((int) AdTypes.BANNER); }
		public void FetchInterstitialAd() { _Fetch((int) AdTypes.INTERSTITIAL); }
		public void FetchRewardedVideoAd() { _Fetch((int) AdTypes.VIDEOREWARDED); }
		public bool IsBannerReady() { return _IsLoaded((int) AdTypes.BANNER); }
		public bool IsRewardedVideoReady() { return _IsLoaded((int) AdTypes.VIDEOREWARDED); }
		public void ShowBannerWithZoneId(string zoneId) { _Show((int) AdTypes.BANNER, zoneId); }
		public void ShowInterstitialWithZoneId(string zoneId) { _Show((int) AdTypes.INTERSTITIAL, zoneId); }
		public void ShowVideoRewardedWithZoneId(string zoneId) { _Show((int) AdTypes.VIDEOREWARDED, zoneId); }
		public void Hide() { _Hide(); }
	}
}
