// Stand-in for AlleTro.Bridge, the game's native bridge: Game Center sign-in, leaderboard and achievements,
// analytics, a native message box and immersive mode. The player signs in when asked unless the host says
// no (PlayerSignsIn), and the host signs them out (SignOut); the rest logs what it was asked.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlleTro
{
	public static class Bridge
	{
		public static bool PlayerSignsIn = true;
		private static List<string> listened = new List<string>();
		private static Dictionary<string, int> leaderboards = new Dictionary<string, int>();

		public static event Action OnPlayerDisconnected;
		public static event Action<bool> OnGameCenterAuth;
		public static event Action<bool, int> OnScoreLoaded;

		public static bool IsPlayerConnected { get; private set; }

		public static void addEventListener(string eventName)
		{
			listened.Add(eventName);
		}

		public static void initGameCenterManager()
		{
			log("initGameCenterManager");
			IsPlayerConnected = PlayerSignsIn;
			if (listened.Contains("GAME_CENTER_PLAYER_AUTHENTICATED") && OnGameCenterAuth != null)
			{
				log("player authenticated: " + IsPlayerConnected);
				OnGameCenterAuth(IsPlayerConnected);
			}
		}

		/// <summary>The host's part: the person signs out.</summary>
		public static void SignOut()
		{
			IsPlayerConnected = false;
			if (listened.Contains("PLAYER_DISCONNECTED") && OnPlayerDisconnected != null)
			{
				OnPlayerDisconnected();
			}
		}

		public static void loadCurrentPlayerScore(string leaderboardId)
		{
			int score;
			leaderboards.TryGetValue(leaderboardId, out score);
			log("loadCurrentPlayerScore " + leaderboardId + ": " + score);
			if (listened.Contains("GAME_CENTER_LEADERBOARD_SCORE_LOADED") && OnScoreLoaded != null)
			{
				OnScoreLoaded(true, score);
			}
		}

		public static void reportScore(int score, string leaderboardId)
		{
			log("reportScore " + score + " " + leaderboardId);
			leaderboards[leaderboardId] = score;
		}

		public static void showLeaderboard(string leaderboardId)
		{
			log("showLeaderboard " + leaderboardId);
		}

		public static void UnlockAchievement(string achievementId)
		{
			log("UnlockAchievement " + achievementId);
		}

		public static void logEventGoogleAnalytics(string category, string action, string label, object value = null)
		{
			log("logEventGoogleAnalytics " + category + " " + action + " " + label);
		}

		public static void StartSessionGoogleAnalytics(GoogleAnalyticsV3 analytics)
		{
			log("StartSessionGoogleAnalytics " + analytics.androidTrackingCode);
		}

		public static void showMessage(string title, string message)
		{
			log("showMessage " + title + ": " + message);
		}

		public static void EnableImmersiveMode()
		{
			log("EnableImmersiveMode");
		}

		private static void log(string message)
		{
			Debug.Log("Bridge: " + message);
		}
	}
}
