using System;
using System.Collections.Generic;
using AlleTro;
using UnityEngine;
using Xunit;

/// <summary>AppEventHandler and UIVersion as the scene joins them.</summary>
public class AppTests : Launch
{
	[Theory]
	[InlineData("android", true)]
	[InlineData("editor", false)]
	public void ThePlatformDecidesOnTheAnalyticsSessionAndOneAudience(string platform, bool mobile)
	{
		Start(platform);
		Program.Run(0.1f);
		var data = AppEventHandlerData.Instance;
		var analytics = UnityEngine.Object.FindObjectOfType<GoogleAnalyticsV3>();
		Assert.Equal(mobile, AppEventHandler.IsiOSorAndroid);
		Assert.Equal(data.AnalyticsTrackingCode, analytics.IOSTrackingCode);
		Assert.Equal(data.AnalyticsTrackingCode, analytics.androidTrackingCode);
		Assert.Equal(data.GameName, analytics.productName);
		Assert.Equal(data.BundleId, analytics.bundleIdentifier);
		Assert.Equal(data.BundleVersion, analytics.bundleVersion);
		Assert.Equal(mobile, Log.Contains("StartSessionGoogleAnalytics"));
		Assert.Equal(mobile, Log.Contains("OneAudienceUnity: init"));
	}

	[Fact]
	public void APlayerNeverConnectedIsAskedToSignInOnThreeLaunchesOnly()
	{
		for (int launch = 1; launch <= 4; launch++)
		{
			Restart();
			Bridge.PlayerSignsIn = false;
			Program.Start("editor");
			Application.Quit();
			Assert.Equal(Math.Min(launch, 3), Database.LoadPlayerConnectionAttemps());
		}
		Assert.Equal(3, Count("initGameCenterManager"));
		Assert.False(AppEventHandler.IsPlayerGameCenterAuthenticated());
	}

	[Fact]
	public void AConnectedPlayerIsAskedOnEveryLaunchUntilSigningOut()
	{
		for (int launch = 1; launch <= 4; launch++)
		{
			Start("editor");
			Application.Quit();
		}
		Assert.Equal(4, Count("initGameCenterManager"));
		Assert.True(AppEventHandler.IsPlayerGameCenterAuthenticated());
		Bridge.SignOut();
		Restart();
		Assert.False(AppEventHandler.IsPlayerGameCenterAuthenticated());
	}

	[Fact]
	public void AHigherLeaderboardScoreReplacesTheLocalOneAndUnlocksTheAchievementsReached()
	{
		Restart();
		Bridge.reportScore(6000, AppEventHandlerData.Instance.LeaderboardId);
		int updated = 0;
		EventManager.UpdateUIHighscore += (sender, e) => updated++;
		Program.Start("editor");
		Assert.Equal(6000, Database.LoadHighscore());
		Assert.Equal(1, updated);
		Assert.Equal(1, Count("reportScore"));
		Assert.Contains("UnlockAchievement YOUR_ACHIEVEMENT_1000\n", Log);
		Assert.Contains("UnlockAchievement YOUR_ACHIEVEMENT_5000\n", Log);
		Assert.DoesNotContain("YOUR_ACHIEVEMENT_10000", Log);
	}

	[Fact]
	public void AHigherLocalScoreIsReported()
	{
		Restart();
		Database.SaveHighscore(3000);
		Program.Start("editor");
		Assert.Contains("reportScore 3000", Log);
	}

	[Fact]
	public void ALeaderboardAskedForBeforeSignInIsShownOnceSignedIn()
	{
		Restart();
		Database.SaveShowingLeaderboard(true);
		Program.Start("editor");
		EventManager.OnInitGameCenter();
		Assert.Equal(1, Count("showLeaderboard"));
	}

	[Fact]
	public void OnlyFreePlayersAreUnlockedAtStart()
	{
		Restart();
		AppEventHandlerData.Instance.PlayerProducts = new[] { new AppEventHandlerData.PlayerProduct(500),
			new AppEventHandlerData.PlayerProduct(0), new AppEventHandlerData.PlayerProduct(200), new AppEventHandlerData.PlayerProduct(0) };
		var unlocked = new List<int>();
		EventManager.UnlockPlayer += (sender, e) => unlocked.Add(e.Index);
		Program.Start("editor");
		Program.Run(0.1f);
		Assert.Equal(new[] { 1, 3 }, unlocked);
	}

	[Fact]
	public void SettingsAreSavedOnPauseAndOnQuit()
	{
		Start("editor");
		Database.SaveSound(false);
		Engine.Pause(true);
		Assert.Contains("Sound=False", SavedFile);
		Database.SaveHighscore(42);
		Application.Quit();
		Restart();
		Assert.Equal(42, Database.LoadHighscore());
		Assert.False(Database.LoadSound());
	}

	[Fact]
	public void EscapeAsksToQuitAndOnlyYesQuits()
	{
		Start("editor");
		Program.Run(0.1f);
		Assert.Null(Dialog.Shown);
		Engine.ReleaseKey(KeyCode.Escape);
		Engine.Frame();
		Dialog.Shown.Press(false);
		Program.Run(0.1f);
		Assert.False(Engine.HasQuit);
		Engine.ReleaseKey(KeyCode.Escape);
		Engine.Frame();
		Database.SaveHighscore(7);
		Dialog.Shown.Press(true);
		Assert.True(Engine.HasQuit);
		Assert.Contains("Highscore=7", SavedFile);
	}

	[Fact]
	public void TheVersionLabelShowsTheBundleVersion()
	{
		Start("editor");
		Program.Run(0.1f);
		Assert.Equal("v1.0.0", UnityEngine.Object.FindObjectOfType<UILabel>().text);
	}
}
