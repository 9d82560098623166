/// <summary>
/// Receives the ad network's callbacks, on the main thread.
/// </summary>
public interface MobusiMediationDelegate
{
	void OnMediationLoaded(MobusiMediation.AdTypes adType);
	void OnError(string description, MobusiMediation.AdTypes adType, string zoneId);
	void OnClick(MobusiMediation.AdTypes adType, string provider, string zoneId);
	void OnClose(MobusiMediation.AdTypes adType, string provider, string zoneId);
	void OnShow(MobusiMediation.AdTypes adType, string provider, string zoneId);
	void OnReward(MobusiMediation.AdTypes adType, string provider, string zoneId);
}
