/// <summary>
/// One platform's side of the ad network, through which MobusiMediation reaches it.
/// </summary>
public interface MobusiMediationObject
{
	void InitMobusiWithAppId(string appId, MobusiMediationDelegate delegateObject);
	void SetLogging(bool status);
	void InitTest(string appId);
	void FetchBannerAd();
	void FetchInterstitialAd();
	void FetchRewardedVideoAd();
	bool IsBannerReady();
	bool IsRewardedVideoReady();
	void ShowBannerWithZoneId(string zoneId);
	void ShowInterstitialWithZoneId(string zoneId);
	void ShowVideoRewardedWithZoneId(string zoneId);
	void Hide();
}
