using System.IO;
using com.mobusi.mediationlayer.plugin.unity;
using UnityEngine;
using Xunit;
using AdTypes = MobusiMediation.AdTypes;

/// <summary>The ads, through AdsManager, MobusiMediation and the platform bridges.</summary>
public class AdsTests : Launch
{
	private static AdsManager Ads
	{
		get { return UnityEngine.Object.FindObjectOfType<AdsManager>(); }
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void StartUpShowsTheFirstInterstitialThenStartsGameCenterAndTheBanner(bool carousel)
	{
		Start("android");
		if (!carousel)
		{
			UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<CarouselPromotionsViewController>().gameObject);
		}
		Program.Run(8f);
		AssertLoggedInOrder("main-menu_ftue", "firstAd OnShow", "firstAd OnClose", "initGameCenterManager", ":banner OnShow");
		Assert.Equal(75f / 1920, Program.MainCamera.rect.y);
	}

	[Fact]
	public void AFirstInterstitialErrorStartsGameCenterAndTheBanner()
	{
		Start("android");
		Engine.Frame();
		Ads.OnError("no fill", AdTypes.INTERSTITIAL, "firstAd");
		Program.Run(1.5f);
		AssertLoggedInOrder("OnError no fill", "initGameCenterManager", ":banner OnShow");
	}

	[Theory]
	[InlineData(1080, 1920, 440f, 75f)]
	[InlineData(1536, 2048, 264f, 90f)]
	public void TheBannerRaisesTheCamerasButTheBlackOneUntilHidden(int width, int height, float dpi, float banner)
	{
		Start("android");
		Screen.width = width;
		Screen.height = height;
		Screen.dpi = dpi;
		Program.Run(8f);
		var black = System.Array.Find(Camera.allCameras, c => c.CompareTag("BlackCamera"));
		Assert.Equal(banner / height, Program.MainCamera.rect.y);
		Assert.Equal(0f, black.rect.y);
		AdsManager.HideBannerAd();
		Assert.Equal(new Rect(0, 0, 1, 1), Program.MainCamera.rect);
	}

	[Fact]
	public void ABannerErrorClearsBothBannerRects()
	{
		Start("android");
		Program.Run(8f);
		Ads.OnError("no fill", AdTypes.BANNER, "banner");
		Assert.Equal(new Rect(0, 0, 1, 1), Program.MainCamera.rect);
		AdsManager.HideBannerAd();
		Ads.ShowBannerAd();
		Program.Run(1.5f);
		Assert.Equal(0f, Program.MainCamera.rect.y);
	}

	[Fact]
	public void TheEndOfARaceShowsAnInterstitialButNotWhileAnAdShows()
	{
		Start("android");
		Program.Run(1f);
		EventManager.OnEndRace();
		Program.Run(7f);
		Assert.DoesNotContain("score-menu", Log);
		EventManager.OnEndRace();
		Program.Run(1f);
		Assert.Contains("score-menu OnShow", Log);
	}

	[Fact]
	public void AFirstInterstitialClosedQuicklyBlocksNoLaterOne()
	{
		Start("android");
		Program.Run(1f);
		UnityPlugin.close();
		Program.Run(7f);
		EventManager.OnEndRace();
		Program.Run(1f);
		Assert.Contains("score-menu OnShow", Log);
	}

	[Fact]
	public void NoInterstitialIsShownWithNoAdsSaved()
	{
		Directory.CreateDirectory(SaveFolder);
		File.WriteAllText(Path.Combine(SaveFolder, "settings.txt"), "NoAds=True");
		Start("android");
		Program.Run(8f);
		EventManager.OnEndRace();
		Program.Run(1f);
		Assert.DoesNotContain("firstAd OnShow", Log);
		Assert.DoesNotContain("score-menu", Log);
	}

	[Fact]
	public void ARewardOnTheScorePanelDoublesCoinsAndSkipsTheNextInterstitial()
	{
		Start("android");
		Program.Run(8f);
		int doubled = 0;
		EventManager.DoubleScoreCoins += (sender, e) => doubled++;
		EventManager.OnDeadEnd();
		AdsManager.ShowIncentiviced("score");
		Program.Run(5f);
		EventManager.OnEndRace();
		Program.Run(1f);
		Assert.Equal(1, doubled);
		Assert.DoesNotContain("score-menu", Log);
		EventManager.OnEndRace();
		Program.Run(1f);
		Assert.Contains("score-menu OnShow", Log);
	}

	[Fact]
	public void ARewardedVideoOnTheSaveMePanelRevivesThePlayer()
	{
		Start("android");
		Program.Run(8f);
		int paused = 0, saved = 0;
		EventManager.PauseSaveMeTimer += (sender, e) => paused++;
		EventManager.SaveMe += (sender, e) => saved++;
		EventManager.OnRaceDead();
		AdsManager.ShowIncentiviced("save-me");
		Program.Run(1f);
		Assert.Equal(1, paused);
		Assert.True(AudioListener.pause);
		Program.Run(4f);
		Assert.Equal(1, saved);
		Assert.False(UIManager.Instance.IsPanelSaveMe());
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void AClosedVideoIsFetchedAgainAndOneNotReadyIsFetchedAndReported()
	{
		Start("android");
		Program.Run(8f);
		AdsManager.ShowIncentiviced("save-me");
		Program.Run(5f);
		Assert.True(MobusiMediation.isRewardedVideoReady());
		AdsManager.ShowIncentiviced("save-me");
		AdsManager.ShowIncentiviced("save-me");
		Assert.Contains("Video not available", Log);
		Assert.True(MobusiMediation.isRewardedVideoReady());
	}

	[Fact]
	public void ARewardedErrorOnTheSaveMePanelEndsTheSaveMe()
	{
		Start("android");
		Program.Run(8f);
		EventManager.OnRaceDead();
		Ads.OnError("failed", AdTypes.VIDEOREWARDED, "save-me");
		Assert.True(UIManager.Instance.IsPanelScore());
		Assert.Contains("Video not available", Log);
	}

	[Fact]
	public void AndroidCallbacksReachTheDelegateOneEveryTenthOfASecond()
	{
		Start("android");
		Program.Run(0.1f);
		var queue = UnityEngine.Object.FindObjectOfType<MobusiGameObject>().adEvents;
		Assert.Equal(4, queue.Count);
		Assert.Equal(0, Count("RunEvent"));
		Program.Run(0.1f);
		Assert.Equal(1, Count("RunEvent"));
		Program.Run(0.3f);
		Assert.Equal(4, Count("RunEvent"));
		Assert.Empty(queue);
	}

	[Fact]
	public void IOSCallbacksReachTheDelegateWithTheirTypeAndTheBannerSize()
	{
		Start("ios");
		Program.Run(8f);
		AssertLoggedInOrder("firstAd OnShow", "firstAd OnClose", ":banner OnShow");
		Assert.Equal(new Vector2(320, 50), MobusiMediation.bannerSize);
		EventManager.OnRaceDead();
		AdsManager.ShowIncentiviced("save-me");
		Program.Run(5f);
		Assert.Contains("GAMESTATUS - SaveMe", Log);
	}

	[Fact]
	public void TheTestAdsButtonHidesItselfAndAClickStartsTestMode()
	{
		Start("android");
		Program.Run(0.1f);
		Assert.False(Program.TestAdsButton.activeSelf);
		Program.TestAdsButton.SendMessage("OnClick");
		Assert.True(UnityPlugin.testMode);
	}
}
