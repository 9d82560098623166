/*
 * Sets up platform services at startup: it detects whether the app runs on iOS or Android, wires
 * native Bridge events for Game Center sign-in, score loading and disconnection, and configures a
 * Google Analytics component before activating it. Sign-in is tried at most maxConnectionAttemps
 * times unless the player was connected before. A successful sign-in loads the leaderboard score,
 * which is reconciled with the local highscore and used to unlock achievements. Persistent state
 * lives in Database and is written to disk on pause, on quit and after connection changes.
 */
using UnityEngine;
using AlleTro;
using System;

public class AppEventHandler : MonoBehaviour
{
	private GoogleAnalyticsV3 googleAnalytics;
	/// <summary>
	/// Set in Awake; code that reads IsiOSorAndroid before this Awake runs sees false.
	/// </summary>
	private static bool isiOSorAndroid = false;
	private static bool enterBackground = false;

	private int maxConnectionAttemps = 3;

	public static bool IsiOSorAndroid
	{
		get
		{
			return isiOSorAndroid;
		}
	}

	public static bool EnterBackground
	{
		get
		{ 
			return enterBackground; 
		}
	}


	void Awake()
	{
		isiOSorAndroid = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		InitIOS ();
		InitAndroid ();
		EventManager.InitGameCenter += initGameCenterHandler;

		GameObject analyticsGameObject = new GameObject ("AnalyticsObject");
		// The object is kept inactive so the tracking fields are set before the component's Awake
		// runs on activation.
		analyticsGameObject.SetActive (false);
		googleAnalytics = analyticsGameObject.AddComponent<GoogleAnalyticsV3> ();
		googleAnalytics.IOSTrackingCode = googleAnalytics.androidTrackingCode = AppEventHandlerData.Instance.AnalyticsTrackingCode;
		googleAnalytics.productName = AppEventHandlerData.Instance.GameName;
		googleAnalytics.bundleIdentifier = AppEventHandlerData.Instance.BundleId;
		googleAnalytics.bundleVersion = AppEventHandlerData.Instance.BundleVersion;
		analyticsGameObject.SetActive (true);

		InitOneAudience ();
	}

	private void InitIOS ()
	{
	}

	private void InitAndroid ()
	{
		Bridge.EnableImmersiveMode ();
		Bridge.addEventListener ("PLAYER_DISCONNECTED");
		Bridge.OnPlayerDisconnected += OnPlayerDisconnected;
		Bridge.addEventListener ("GAME_CENTER_PLAYER_AUTHENTICATED");
		Bridge.addEventListener ("GAME_CENTER_LEADERBOARD_SCORE_LOADED");
		Bridge.OnGameCenterAuth += OnGameCenterAuth;
		Bridge.OnScoreLoaded += OnScoreLoaded;
		initGameCenter ();
	}

	void InitOneAudience(){
		if (isiOSorAndroid) {
			GetComponent<OneAudienceUnity>().init ("YOUR_ONEAUDIENCE_APP_KEY");
		}
	}

	void initGameCenterHandler(object sender, EventArgs e)
	{
		initGameCenter ();
	}

	private void initGameCenter()
	{
		// An already-connected player is handled as an immediate successful sign-in.
		if (Bridge.IsPlayerConnected) 
		{ 
			OnGameCenterAuth (true);
		}
		int connectionAttemps = Database.LoadPlayerConnectionAttemps ();
		// The attempt count is persisted and raised before each try; after 3 failed tries the
		// count is no longer below 3, so sign-in is only tried again if the player was connected
		// before.
		if (Database.LoadPlayerConnected () || connectionAttemps < maxConnectionAttemps)
		{
			connectionAttemps++;
			Database.SavePlayerConnectionAttemps(connectionAttemps);
			Database.SaveToDisk ();
			Bridge.initGameCenterManager ();
		}
	}

	void initPurchases()
	{
	}

	void Start()
	{
		initPurchases ();
		if (isiOSorAndroid) {
			Bridge.StartSessionGoogleAnalytics(googleAnalytics);
		}
		
		// Products whose prize is 0 are unlocked by index at every launch.
		for (int i = 0; i < AppEventHandlerData.Instance.PlayerProducts.Length; i++) {
			if (AppEventHandlerData.Instance.PlayerProducts [i].prize == 0) {
				EventManager.OnUnlockPlayer (i);
			}
		}
	}

	void OnApplicationPause(bool paused)
	{
		Database.SaveToDisk ();
	}

	void OnApplicationDidEnterBackground ()
	{
	}
		
	// Called when app is suspended by OS (home button/sleep button pressed)
	void OnApplicationWillResignActive () { 
	}

	void OnApplicationQuit()
	{
		Database.SaveToDisk ();
	}

	void Update ()
	{
		if (Input.GetKeyUp (KeyCode.Escape)) {
			// The Escape key, the Android back button, opens a confirm dialog; the app quits only
			// on Yes.
			Dialog dialog = Dialog.Create ("Quit", "Are you sure you want to quit app?", "Yes", "No");
			dialog.OnComplete += OnQuitDialogComplete;
		}
	}

	private void OnQuitDialogComplete (bool result) {
		if (result) {
			Application.Quit ();
		}
	}

	public static bool IsPlayerGameCenterAuthenticated()
	{
		return Database.LoadPlayerConnected();
	}

	private void OnGameCenterAuth(bool resultIsSucceeded)
	{
		if (resultIsSucceeded) {
			Database.SavePlayerConnected (true);
			// A leaderboard request saved before sign-in is honored once and then cleared.
			if (Database.LoadShowingLeaderboard ()) {
				Database.SaveShowingLeaderboard (false);
				Bridge.showLeaderboard (AppEventHandlerData.Instance.LeaderboardId);
			}
			Bridge.loadCurrentPlayerScore (AppEventHandlerData.Instance.LeaderboardId);
		}
	}

	private void OnScoreLoaded(bool resultIsSucceeded, int loadedScore)
	{
		if (resultIsSucceeded) {
			// Example: remote 200 and local 150 saves 200, and the next check then reports
			// nothing; remote 120 and local 150 reports 150 to the leaderboard.
			if (loadedScore > Database.LoadHighscore ()) {
				Database.SaveHighscore (loadedScore);
				Database.SaveToDisk ();
				EventManager.OnUpdateUIHighscore();
			}
			if (Database.LoadHighscore () > 0 && Database.LoadHighscore () > loadedScore) {
				Bridge.reportScore (Database.LoadHighscore (), AppEventHandlerData.Instance.LeaderboardId);
			}
			// AchievementPoints and Achievements are read as parallel arrays; each threshold the
			// highscore meets unlocks the achievement at the same index.
			for (int i = 0; i < AppEventHandlerData.Instance.AchievementPoints.Length; i++) {
				if (Database.LoadHighscore () >= AppEventHandlerData.Instance.AchievementPoints [i]) {
					Bridge.UnlockAchievement (AppEventHandlerData.Instance.Achievements [i]);
				}
			}
		}
	}

	private void OnPlayerDisconnected()
	{
		Database.SavePlayerConnected(false);
		Database.SaveToDisk ();
	}
		
}
