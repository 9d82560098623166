// The start: the host's part of a run. It builds the scene in code, as the game's scene holds it, sets the
// platform from its argument (android, ios or editor), runs game time as a person would, closing each ad a
// few seconds after it shows, and quits.
using System;
using System.IO;
using System.Runtime.InteropServices;
using com.mobusi.mediationlayer.plugin.unity;
using UnityEngine;

public static class Program
{
	private const float AdWatchSeconds = 3f;

	public static Camera MainCamera;
	public static SoundManager Sound;
	public static GameObject TestAdsButton;
	private static float adShownAt;
	private static bool iosLoaded;

	[DllImport("mobusi_ios")]
	private static extern int _HostOnScreen();

	[DllImport("mobusi_ios")]
	private static extern void _HostClose();

	[DllImport("mobusi_ios")]
	private static extern void _HostRunLoop();

	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "editor");
		// Start-up: the first interstitial shows and is closed, then Game Center and the banner start.
		Run(8f);
		Debug.Log("Host: main camera viewport " + MainCamera.rect);
		// The player dies, watches a rewarded video on the save-me panel, and the race later ends.
		EventManager.OnRaceDead();
		AdsManager.ShowIncentiviced("save-me");
		Run(5f);
		EventManager.OnEndRace();
		Run(5f);
		Application.Quit();
		string settings = Path.Combine(Application.persistentDataPath, "settings.txt");
		Debug.Log("Host: settings saved in " + settings + ": " + File.ReadAllText(settings).Replace(Environment.NewLine, " "));
	}

	/// <summary>Launches the game on the platform: android, ios or editor.</summary>
	public static void Start(string platform)
	{
		Application.platform = platform == "android" ? RuntimePlatform.Android
			: platform == "ios" ? RuntimePlatform.IPhonePlayer : RuntimePlatform.LinuxEditor;
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			loadIOS();
		}
		adShownAt = -1;
		BuildScene();
	}

	/// <summary>Links the iOS stand-in as "__Internal", as an iOS build links the plug-in into the player.</summary>
	private static void loadIOS()
	{
		if (!iosLoaded)
		{
			string library = Path.Combine(AppContext.BaseDirectory, "libmobusi_ios.so");
			NativeLibrary.SetDllImportResolver(typeof(MobusiIOSDelegate).Assembly,
				(name, assembly, path) => name == "__Internal" ? NativeLibrary.Load(library) : IntPtr.Zero);
			iosLoaded = true;
		}
		Engine.RunLoop = _HostRunLoop;
	}

	private static void BuildScene()
	{
		MainCamera = new GameObject("Main Camera").AddComponent<Camera>();
		new GameObject("Black Camera").AddComponent<Camera>().gameObject.tag = "BlackCamera";

		var carousel = new GameObject("Carousel");
		carousel.AddComponent<CarouselPromotionsViewController>();
		var uiRoot = new GameObject("UI Root");
		uiRoot.transform.parent = carousel.transform;
		var carouselView = new GameObject("CarouselView");
		carouselView.transform.parent = uiRoot.transform;
		carouselView.AddComponent<Camera>();

		var app = new GameObject("AppEventHandler");
		app.AddComponent<OneAudienceUnity>();
		app.AddComponent<AppEventHandler>();

		new GameObject("AdsManager").AddComponent<AdsManager>();
		new GameObject("UIManager").AddComponent<UIManager>();
		new GameObject("BossController").AddComponent<BossController>();

		// The sources are set before the manager is enabled, as the scene holds them.
		var sound = new GameObject("SoundManager");
		sound.SetActive(false);
		Sound = sound.AddComponent<SoundManager>();
		foreach (var field in typeof(SoundManager).GetFields())
		{
			if (field.FieldType == typeof(AudioSource))
			{
				field.SetValue(Sound, sound.AddComponent<AudioSource>());
			}
		}
		Sound.explosion = new[] { sound.AddComponent<AudioSource>(), sound.AddComponent<AudioSource>(), sound.AddComponent<AudioSource>() };
		sound.SetActive(true);

		var version = new GameObject("UIVersion");
		version.AddComponent<UILabel>();
		version.AddComponent<UIVersion>();

		TestAdsButton = new GameObject("UITestAds");
		TestAdsButton.AddComponent<UITestAds>();
	}

	/// <summary>Runs frames for that much game time, or until the game quits, closing each ad a few seconds after it shows.</summary>
	public static void Run(float seconds)
	{
		float end = Time.time + seconds;
		while (!Engine.HasQuit && Time.time < end)
		{
			Engine.Frame();
			if (adOnScreen() < 0)
			{
				adShownAt = -1;
			}
			else if (adShownAt < 0)
			{
				adShownAt = Time.time;
			}
			else if (Time.time - adShownAt >= AdWatchSeconds)
			{
				Debug.Log("Host: the person closes the ad");
				closeAd();
			}
		}
	}

	private static int adOnScreen()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			return UnityPlugin.onScreen;
		}
		return Application.platform == RuntimePlatform.IPhonePlayer ? _HostOnScreen() : -1;
	}

	private static void closeAd()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			UnityPlugin.close();
		}
		else
		{
			_HostClose();
		}
	}
}
