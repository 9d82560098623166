/*
 * Runs interstitial, banner and rewarded-video ads through the MobusiMediation SDK, acting as its
 * delegate so the SDK's load, show, close, error and reward callbacks drive the flags here. On
 * mobile, Start fetches all three ad kinds and starts two coroutines: DelayedShowCarousel sets
 * carouselEnded once any promotion carousel is done, and AdMobPremium waits for that and for the
 * first interstitial to load or fail before showing it. Closing or failing that first interstitial
 * then starts the banner, whose height pushes the viewport of every camera not tagged BlackCamera
 * upward. The static showingAd flag is shared by all paths and blocks new interstitial requests
 * while one is on screen.
 */
using UnityEngine;
using System.Collections;
using System;
using AlleTro;
using Parse;
using System.Collections.Generic;
using UnityEngine.UI;

public class AdsManager : MonoBehaviour, MobusiMediationDelegate
{

	private const string BLACK_CAMERA_TAG = "BlackCamera";

	/// <summary>
	/// Set by OnShow and the premium path, and cleared on close or error; while true, ShowPromotion
	/// requests nothing.
	/// </summary>
	private static bool showingAd = false;
	/// <summary>
	/// Set when a rewarded video doubles score coins; EndRaceHandler reads it once to skip the
	/// end-of-race interstitial, then clears it.
	/// </summary>
	private static bool doubleCoins;
	/// <summary>
	/// Upper bound in seconds for WaitForBanner's polling loop.
	/// </summary>
	private float bannerTimeOut = 30f;
	/// <summary>
	/// These three flags together form AdMobPremium's exit condition.
	/// </summary>
	private bool carouselEnded = false;
	private bool PremiumAdLoaded = false;
	private bool PremiumAdFailed = false;
	private float currentBannerWaitTime=0f;

	private static float screenDPI;

	/// <summary>
	/// Stays true until the first interstitial closes or fails; that event starts Game Center init
	/// and the banner.
	/// </summary>
	private bool firstAd = true;
	private static bool initBanner = false;

	/// <summary>
	/// Banner heights in screen pixels, chosen by isTablet when the banner loads and divided by
	/// Screen.height in ChangeCamerasRect.
	/// </summary>
	private static float bannerHeightPhone = 75;
	private static float bannerHeightTablet = 90;

	public static Rect BannerRect
	{
		get;
		private set;
	}

	public static bool IsShowed
	{
		get;
		private set;
	}

	/// <summary>
	/// Size recorded when the banner loads and applied when it is shown; it is zeroed on a banner
	/// error.
	/// </summary>
	private static Rect lastBannerRect;

	private void Awake()
	{
		EventManager.EndRace += EndRaceHandler;
	}

	void Start () {
		if(AppEventHandler.IsiOSorAndroid){      
			string appId = "YOUR_MEDIATION_APP_ID";
			MobusiMediation.InitWithAppId(appId,this);
			MobusiMediation.SetLogging(true);

			MobusiMediation.FetchBannerAd();
			MobusiMediation.FetchInterstitialAd ();
			MobusiMediation.FetchRewardedVideoAd ();

			IsShowed = false;

			// Cached only here, so isTablet depends on Start having run on a mobile platform.
			screenDPI = Screen.dpi;

			StartCoroutine(AdMobPremium());
			StartCoroutine(DelayedShowCarousel());

		}
	}

	private void HandleOnAdLoaded(object sender, EventArgs args)
	{
		Debug.Log(">> HandleOnAdLoaded");
		if (AppEventHandler.IsiOSorAndroid && !Database.LoadNoAds())
		{
			PremiumAdLoaded = true;
		}
	}

	IEnumerator AdMobPremium()
	{
		// Keeps polling while the carousel is still up, or while the interstitial has neither
		// loaded nor failed; it exits only when carouselEnded is true and one of the two flags is
		// set.
		while (!carouselEnded || ((!PremiumAdFailed) && (!PremiumAdLoaded)))
		{
			Debug.Log (">> Waiting one more second");
			yield return new WaitForSeconds (1);
		}
		yield return new WaitForSeconds(1);
		if (PremiumAdLoaded)
		{
			PremiumAd();
			// Set after PremiumAd so the request itself is not blocked by ShowPromotion's
			// showingAd check.
			showingAd = true;
		}
		else
		{
			// On failure a "main-menu" interstitial is still requested.
			ShowPromotion("main-menu");
		}
	}

	IEnumerator DelayedShowCarousel()
	{
		// Defers the carousel lookup by at least one frame.
		yield return new WaitForSeconds(0);
		var carouselView = FindObjectOfType<CarouselPromotionsViewController>();
		if (carouselView != null)
		{
			var cam = carouselView.transform.Find("UI Root/CarouselView").GetComponent<Camera>();
			// The carousel camera stays off until the callback reports whether the carousel is
			// actually shown.
			cam.enabled = false;
			// The first callback fires with whether the carousel appeared, and the second when it
			// closes; both end the carousel phase the same way.
			carouselView.ShowIfMustShowOnStart(shown => 
				{
					cam.enabled = true;
					if (!shown)
					{
						cam.enabled = false;
						carouselEnded = true;
						PremiumAd();
					}
				},
				() => 
				{
					cam.enabled = false;
					carouselEnded = true;
					PremiumAd();
				},
				5f);
		}
		else
		{
			carouselEnded = true;
			PremiumAd();
		}
	}

	public void ShowBannerAd()
	{
		Debug.Log ("MobusiMediation: ShowBannerAd");
		StartCoroutine (WaitForBanner ());
	}

	/// <summary>
	/// Waits for banner to be loaded for 30 seconds maximum.
	/// </summary>
	IEnumerator WaitForBanner(){
		currentBannerWaitTime = 0f;
		// The wait counter runs from 0 through 30 inclusive, so with the default timeout this
		// waits about 31 seconds, and then shows the banner whether or not it is ready.
		while (!MobusiMediation.isBannerReady () && (currentBannerWaitTime <= bannerTimeOut)) {
			yield return new WaitForSeconds (1);
			currentBannerWaitTime += 1f;
		}
		MobusiMediation.ShowBannerWithZone ("banner");

		// The cameras shift only on the first switch to shown; if no banner has loaded yet,
		// lastBannerRect is zero and the cameras stay full screen.
		if (!IsShowed)
		{
			BannerRect = lastBannerRect;
			ChangeCamerasRect (BannerRect);
		}

		IsShowed = true;
	}

	public static void HideBannerAd()
	{
		Debug.Log ("MobusiMediation: HideBannerAd");
		BannerRect = new Rect (0, 0, 0, 0);
		ChangeCamerasRect (BannerRect);
		IsShowed = false;
		MobusiMediation.HideBanner ();
	}

	public static void ChangeCamerasRect(Rect rect)
	{
		var cameras = Camera.allCameras;

		Rect newRect;

		// A zero-sized rect restores the full viewport.
		if (rect.width <= 0 && rect.height <= 0)
		{
			newRect = new Rect(0, 0, 1, 1);
		}
		else
		{
			// Example: a 90 px banner on a 1080 px tall screen gives y = 0.083, so the cameras
			// start 8.3% up from the bottom, leaving that strip for the banner.
			float height = rect.height / Screen.height;
			newRect = new Rect(0, height, 1, 1);
			Debug.Log("New y-axis height of cameras: " + newRect.y);
		}


		for (int i = 0; i < cameras.Length; i++)
		{
			// Cameras tagged BlackCamera keep whatever rect they already have.
			if (!cameras[i].CompareTag(BLACK_CAMERA_TAG))
			{
				cameras[i].rect = newRect;
			}
		}
	}

	public static bool isTablet()
	{
		// Diagonal in inches from the pixel size and DPI; for example, 1080x1920 at 440 dpi gives
		// about 2.45 by 4.36 inches, a diagonal of about 5.0, so the device counts as a phone.
		float xInches = Screen.width / screenDPI;
		float yInches = Screen.height / screenDPI;
		float screenSizeInches = Mathf.Sqrt(Mathf.Pow(xInches, 2) + Mathf.Pow(yInches, 2));
		return screenSizeInches >= 6.5;
	}

	void EndRaceHandler (object sender, EventArgs e)
	{
		// A race that ended with a coin-doubling reward shows no score-menu interstitial.
		if (!doubleCoins) {
			ShowPromotion ("score-menu");
		}
		doubleCoins = false;
	}

	void PremiumAd()
	{
		// The analytics label gets "_ftue" appended until the first race is done.
		Bridge.logEventGoogleAnalytics("Ads", "Show Static", "main-menu" + (Database.IsFirstRaceDone() ? string.Empty : "_ftue"), null);
		ShowPromotion ("firstAd");
	}

	void OnApplicationDidBecomeActive()
	{
	}

	IEnumerator showPromotionDelayed() {
		Debug.Log (">> showPromotionDelayed");
		yield return new WaitForSeconds (4);
		ShowPromotion ("main-menu");
	}

	public static void ShowPromotion(string tag, bool showBeforeTutorial=false)
	{
		// Requests nothing off mobile, when the no-ads option is saved, or while another ad is
		// showing.
		if (AppEventHandler.IsiOSorAndroid && !Database.LoadNoAds() && !showingAd) 
		{
			MobusiMediation.ShowInterstitialWithZone (tag);
		}
	}

	public static void ShowIncentiviced(string id)
	{
		// The save-me timer pauses only when a video is about to play; otherwise a new fetch is
		// started and the player is told.
		if (MobusiMediation.isRewardedVideoReady ()) 
		{
			EventManager.OnPauseSaveMeTimer ();
			MobusiMediation.ShowVideoRewardedWithZone (id);
		} 
		else
		{
			MobusiMediation.FetchRewardedVideoAd ();
			Bridge.showMessage("Video not available", "Oops, sorry but we are out of videos. Please try again later."); 
		}
	}

	//////////////////////////
	// iOS badges callbacks //
	//////////////////////////

	private void badgeCountRequestSucceededEvent(int badgeCount)
	{
		//nothing to do here...
	}

	private void badgeCountRequestFailedEvent(string error)
	{
		//nothing to do here...
	}

	///
	/// MOBUSI CALLBACKS
	///
	public void OnMediationLoaded (MobusiMediation.AdTypes adType)
	{
		switch(adType)
		{
		case MobusiMediation.AdTypes.BANNER:
			Debug.Log(  "MobusiMediation : banner loaded");
			if(isTablet())
			{					
				Debug.Log ("MobusiMediation : isTablet");
				// The recorded height comes from the loaded banner's device class; width stays 0
				// because only the height is used.
				BannerRect = lastBannerRect = new Rect(0, 0, 0, bannerHeightTablet);
			}
			else
			{
				Debug.Log ("MobusiMediation : isPhone");
				BannerRect = lastBannerRect = new Rect(0, 0, 0, bannerHeightPhone);
			}
			// If WaitForBanner already showed the banner before it finished loading, the cameras
			// are shifted now.
			if (IsShowed)
			{
				BannerRect = lastBannerRect;
				ChangeCamerasRect (BannerRect);
				Debug.Log("MobusiMediation : bannerRect size: "+BannerRect);
			}
			break;
		case MobusiMediation.AdTypes.INTERSTITIAL:
			// Lets AdMobPremium leave its wait loop and show the first interstitial.
			if(firstAd){
				PremiumAdLoaded = true;
			}
			break;
		case MobusiMediation.AdTypes.VIDEOREWARDED:
			break;
		}
	}

	public void OnError (string description, MobusiMediation.AdTypes adType, string zoneId)
	{
		Debug.Log(  "MobusiMediation :"+zoneId +" OnError "+description+" "+adType);
		switch(adType)
		{
		case MobusiMediation.AdTypes.INTERSTITIAL:
		case MobusiMediation.AdTypes.VIDEOINTERSTITIAL:
			// A failed first interstitial also ends the premium phase: it starts the banner and
			// makes AdMobPremium fall back to "main-menu".
			if(firstAd){
				EventManager.OnInitGameCenter();
				ShowBannerAd();
				PremiumAdFailed = true;
				firstAd = false;
			}
			showingAd = false;
			break;
		case MobusiMediation.AdTypes.VIDEOREWARDED:
			showingAd = false;
			Bridge.showMessage("Video not available", "Oops, sorry but we are out of videos. Please try again later."); 
			// A rewarded failure during save-me ends the run instead of reviving.
			if (UIManager.Instance.IsPanelSaveMe ()) {
				EventManager.OnDeadEnd ();
			}
			if (Database.LoadSound ()) {
				EventManager.OnUnpauseAudioListener ();
			}
			break;
		case MobusiMediation.AdTypes.BANNER:
			Debug.Log(  "MobusiMediation: error "+description);
			// Zeroing both rects means a later WaitForBanner leaves the cameras at full screen.
			lastBannerRect = BannerRect = new Rect (0, 0, 0, 0);
			ChangeCamerasRect(BannerRect);
			break;
		}
	}

	public void OnClick (MobusiMediation.AdTypes adType, string provider, string zoneId)
	{
		Debug.Log(  "MobusiMediation :"+zoneId +" OnClick");
	}

	public void OnClose (MobusiMediation.AdTypes adType, string provider, string zoneId)
	{
		Debug.Log(  "MobusiMediation :"+zoneId +" OnClose");
		switch(adType)
		{
		case MobusiMediation.AdTypes.VIDEOINTERSTITIAL:
		case MobusiMediation.AdTypes.INTERSTITIAL:
			if(firstAd){
				EventManager.OnInitGameCenter();
				ShowBannerAd();
				firstAd = false;
			}	
			showingAd = false;
			if (Database.LoadSound ()) {
				EventManager.OnUnpauseAudioListener ();
			}
			// A new interstitial is fetched after each close so the next ShowPromotion has one
			// ready.
			MobusiMediation.FetchInterstitialAd ();
			break;
		case MobusiMediation.AdTypes.VIDEOREWARDED:
			if (Database.LoadSound ()) {
				EventManager.OnUnpauseAudioListener ();
			}
			MobusiMediation.FetchRewardedVideoAd ();
			showingAd = false;
			break;
		}
	}

	public void OnShow (MobusiMediation.AdTypes adType, string provider, string zoneId)
	{
		Debug.Log(  "MobusiMediation :"+zoneId +" OnShow");
		switch(adType)
		{
		case MobusiMediation.AdTypes.INTERSTITIAL:
		case MobusiMediation.AdTypes.VIDEOINTERSTITIAL:
		case MobusiMediation.AdTypes.VIDEOREWARDED:
			if (Database.LoadSound ()) {
				EventManager.OnPauseAudioListener ();
			}
			showingAd = true;
			break;
		}
	}

	public void OnReward (MobusiMediation.AdTypes adType, string provider, string zoneId)
	{
		Debug.Log(  "MobusiMediation :"+zoneId +" onReward");
		Bridge.logEventGoogleAnalytics("Ads", "Show Rewarded", zoneId + (Database.IsFirstRaceDone() ? string.Empty : "_ftue"), null);
		// During gameplay on the save-me panel the reward revives the player; on the score panel
		// it doubles coins and marks doubleCoins for EndRaceHandler.
		if (!GameplayData.Offgame && UIManager.Instance.IsPanelSaveMe ()) {
			Debug.Log ("GAMESTATUS - SaveMe");
			EventManager.OnSaveMe (false); 
			UIManager.Instance.OpenPanelGameplay ();  
		} else { 
			if (UIManager.Instance.IsPanelScore ()) {
				Debug.Log ("GAMESTATUS - Double coins");         
				EventManager.OnDoubleScoreCoins ();  
				doubleCoins = true;
			} 
		}
		if (Database.LoadSound ()) {
			EventManager.OnUnpauseAudioListener ();
		}
	}
}
