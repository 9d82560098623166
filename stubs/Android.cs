// Stand-ins for the Java side on Android, reached through AndroidJavaClass by their Java names: Unity's player
// activity and the Mobusi ad network's Unity plug-in. No ad is fetched over a network: a fetch loads at once,
// and a shown ad stays on screen until the person (the host) calls close.
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static UnityPlayer currentActivity = new UnityPlayer();

		public void runOnUiThread(AndroidJavaRunnable runnable)
		{
			runnable();
		}
	}
}

namespace com.mobusi.mediationlayer.plugin.unity
{
	/// <summary>Type codes: 0 banner, 1 interstitial, 2 video, 3 rewarded video.</summary>
	public static class UnityPlugin
	{
		private static AndroidJavaProxy listener;
		private static bool[] loaded = new bool[4];
		/// <summary>The full-screen ad on screen, or -1.</summary>
		public static int onScreen = -1;
		private static string onScreenZone;
		public static bool testMode;

		public static void init(object activity, string appId, AndroidJavaProxy unityListener)
		{
			listener = unityListener;
			loaded = new bool[4];
			onScreen = -1;
			listener.Invoke("onInit", new object[] { true });
		}

		public static void setLogging(bool logging)
		{
		}

		public static void initTest(object activity, string appId)
		{
			testMode = true;
			Debug.Log("UnityPlugin: test mode for " + appId);
		}

		public static void fetch(object activity, int type)
		{
			loaded[type] = true;
			listener.Invoke("onMediationTypeLoad", new object[] { type });
		}

		public static bool isAdTypeLoaded(int type)
		{
			return loaded[type];
		}

		public static void showBanner(object activity, string zoneId)
		{
			show(0, zoneId);
		}

		public static void showInterstitial(object activity, string zoneId)
		{
			show(1, zoneId);
		}

		public static void showVideo(object activity, string zoneId)
		{
			show(2, zoneId);
		}

		public static void showRewardedVideo(object activity, string zoneId)
		{
			show(3, zoneId);
		}

		public static void hide(object activity)
		{
		}

		private static void show(int type, string zoneId)
		{
			if (!loaded[type])
			{
				listener.Invoke("onError", new object[] { "no ad loaded", type, zoneId });
				return;
			}
			if (type != 0)
			{
				loaded[type] = false;
				onScreen = type;
				onScreenZone = zoneId;
			}
			listener.Invoke("onShow", new object[] { type, "mobusi", zoneId, type == 0 ? 320 : 0, type == 0 ? 50 : 0 });
		}

		/// <summary>The person closes the full-screen ad; a rewarded video rewards first.</summary>
		public static void close()
		{
			int type = onScreen;
			if (type < 0)
			{
				return;
			}
			onScreen = -1;
			if (type == 3)
			{
				listener.Invoke("onReward", new object[] { type, "mobusi", onScreenZone });
			}
			listener.Invoke("onClose", new object[] { type, "mobusi", onScreenZone });
		}
	}
}
