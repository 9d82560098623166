/// <summary>
/// The app's settings. AchievementPoints and Achievements are parallel: reaching a score of
/// AchievementPoints[i] unlocks Achievements[i].
/// </summary>
public class AppEventHandlerData
{
	public static AppEventHandlerData Instance = new AppEventHandlerData();

	public string AnalyticsTrackingCode = "YOUR_ANALYTICS_TRACKING_CODE";
	public string GameName = "YOUR_GAME_NAME";
	public string BundleId = "YOUR_BUNDLE_ID";
	public string BundleVersion = "1.0.0";
	public PlayerProduct[] PlayerProducts = { new PlayerProduct(0), new PlayerProduct(1000), new PlayerProduct(2500) };
	public string LeaderboardId = "YOUR_LEADERBOARD_ID";
	public int[] AchievementPoints = { 1000, 5000, 10000 };
	public string[] Achievements = { "YOUR_ACHIEVEMENT_1000", "YOUR_ACHIEVEMENT_5000", "YOUR_ACHIEVEMENT_10000" };

	public class PlayerProduct
	{
		/// <summary>Its price in coins; 0 means free.</summary>
		public int prize;

		public PlayerProduct(int prize)
		{
			this.prize = prize;
		}
	}
}
