/*
 * Carries ad events from an Android Java mediation plugin back to a managed
 * MobusiMediationDelegate. MobusiMediationAndroid posts calls to the plugin onto the Android UI
 * thread and registers MobusiMediationListener, a Java interface proxy. Each listener callback
 * wraps its event in an AdEvent and pushes it onto a synchronized queue. MobusiGameObject, a
 * hidden component that persists across scenes, drains that queue from a coroutine on Unity's main
 * thread and passes each event to RunEvent, which maps it to a delegate method.
 * InitMobusiWithAppId must run first, because it sets the activity, the plugin class and the queue
 * owner that the other calls use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MobusiGameObject : MonoBehaviour
{
    /// <summary>
    /// The queue is synchronized because the listener enqueues from Java threads while the
    /// coroutine dequeues on the main thread.
    /// </summary>
    public Queue adEvents = Queue.Synchronized(new Queue());
    private AdEvent e;
    private MobusiMediationAndroid mobusiInstance;


    /// <summary>
    /// Reuses any existing component in the scene, or else creates one on a hidden, unsaved object
    /// that survives scene loads. In both cases it rebinds the component to the given instance, so
    /// the latest caller receives all queued events.
    /// </summary>
    public static MobusiGameObject GetInstance(MobusiMediationAndroid mobusiInstance)
    {
        var instance = FindObjectOfType<MobusiGameObject>();

        if (instance == null)
        {
            var go = new GameObject(string.Empty);

            instance = go.AddComponent<MobusiGameObject>();

            go.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSaveInBuild;

            DontDestroyOnLoad(go);
        }

        instance.mobusiInstance = mobusiInstance;

        return instance;
    }

    private void Start()
    {
        StartCoroutine(CheckQueue());
    }

    /// <summary>
    /// Loops for the component's lifetime, checking every 0.1 seconds and dequeuing at most one
    /// event per check. Three events that arrive together are therefore delivered over about 0.3
    /// seconds, each on the main thread.
    /// </summary>
    public IEnumerator CheckQueue()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            if (adEvents.Count > 0)
            {
                e = (AdEvent) adEvents.Dequeue();
                mobusiInstance.RunEvent(e);
            }
        }
    }

    /// <summary>
    /// Removes only this component; its GameObject remains, and the coroutine stops along with the
    /// component.
    /// </summary>
    public void Destroy()
    {
        Destroy(this);
    }

    public enum AdStates
    {
        AdLoaded,
        AdFailed,
        AdCliked,
        AdClosed,
        AdShowed,
        AdReward
    }

    /// <summary>
    /// For AdFailed, provider holds the error description; for AdLoaded, both provider and zoneId
    /// are null.
    /// </summary>
    public class AdEvent
    {
        public MobusiGameObject.AdStates adState;
        public MobusiMediation.AdTypes adType;
        public string provider, zoneId;

        public AdEvent(AdStates _adState, MobusiMediation.AdTypes _adType, string _provider, string _zoneId)
        {
            adState = _adState;
            adType = _adType;
            provider = _provider;
            zoneId = _zoneId;
        }
    }
}

public class MobusiMediationAndroid : MobusiMediationObject
{
    private MobusiMediationDelegate delegateObject;

    /// <summary>
    /// activity, gate and mobusiGameObject stay null until InitMobusiWithAppId runs, so every other
    /// method depends on that call.
    /// </summary>
    private AndroidJavaClass unityPlayer;
    private AndroidJavaObject activity;
    private AndroidJavaClass gate;

    private MobusiGameObject mobusiGameObject;

    public void InitMobusiWithAppId(string appId, MobusiMediationDelegate delegateObject)
    {
        this.delegateObject = delegateObject;
        mobusiGameObject = MobusiGameObject.GetInstance(this);

        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        gate = new AndroidJavaClass("com.mobusi.mediationlayer.plugin.unity.UnityPlugin");

        // Both runnables go through runOnUiThread in this order, so logging is switched on before
        // init runs on the UI thread.
        activity.Call("runOnUiThread", new AndroidJavaRunnable(delegate { gate.CallStatic("setLogging", true); }));

        activity.Call("runOnUiThread",
            new AndroidJavaRunnable(delegate { gate.CallStatic("init", activity, appId, new MobusiMediationListener(mobusiGameObject)); }));
    }

    public void ShowBannerWithZoneId(string zoneId)
    {
        activity.Call("runOnUiThread", new AndroidJavaRunnable(delegate { gate.CallStatic("showBanner", activity, zoneId); }));
    }

    public void ShowInterstitialWithZoneId(string zoneId)
    {
        activity.Call("runOnUiThread",
            new AndroidJavaRunnable(delegate { gate.CallStatic("showInterstitial", activity, zoneId); }));
    }

    public void ShowVideoInterstitialWithZoneId(string zoneId)
    {
        activity.Call("runOnUiThread", new AndroidJavaRunnable(delegate { gate.CallStatic("showVideo", activity, zoneId); }));
    }

    public void ShowVideoRewardedWithZoneId(string zoneId)
    {
        activity.Call("runOnUiThread",
            new AndroidJavaRunnable(delegate { gate.CallStatic("showRewardedVideo", activity, zoneId); }));
    }

    public void SetLogging(bool status)
    {
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { gate.CallStatic("setLogging", status); }));
    }

    public void InitTest(string appId)
    {
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { gate.CallStatic("initTest", activity, appId); }));
    }

    public void Hide()
    {
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { gate.CallStatic("hide", activity); }));
    }

    /// <summary>
    /// The fetch and readiness methods pass the ad kind to the plugin as an integer: banner 0,
    /// interstitial 1, video 2, rewarded video 3.
    /// </summary>
    public void FetchBannerAd()
    {
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { gate.CallStatic("fetch", activity, 0); }));
    }

    public void FetchInterstitialAd()
    {
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { gate.CallStatic("fetch", activity, 1); }));
    }

    public void FetchVideoAd()
    {
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { gate.CallStatic("fetch", activity, 2); }));
    }

    public void FetchRewardedVideoAd()
    {
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { gate.CallStatic("fetch", activity, 3); }));
    }

    /// <summary>
    /// Unlike the other calls, the readiness checks run synchronously on the calling thread and
    /// return the plugin's answer directly.
    /// </summary>
    public bool IsBannerReady()
    {
        return gate.CallStatic<bool>("isAdTypeLoaded", 0);
    }

    public bool IsInterstitialReady()
    {
        return gate.CallStatic<bool>("isAdTypeLoaded", 1);
    }

    public bool IsVideoReady()
    {
        return gate.CallStatic<bool>("isAdTypeLoaded", 2);
    }

    public bool IsRewardedVideoReady()
    {
        return gate.CallStatic<bool>("isAdTypeLoaded", 3);
    }

    /// <summary>
    /// Called by the coroutine on the main thread. AdFailed sends the fixed text "Error" and the
    /// zoneId field, leaving out the stored description, while AdLoaded passes only the ad type.
    /// </summary>
    public void RunEvent(MobusiGameObject.AdEvent e)
    {

        Debug.Log("RunEvent");
        
        switch (e.adState)
        {
            case MobusiGameObject.AdStates.AdLoaded:
                delegateObject.OnMediationLoaded(e.adType);
                break;
            case MobusiGameObject.AdStates.AdFailed:
                delegateObject.OnError("Error", e.adType, e.zoneId);
                break;
            case MobusiGameObject.AdStates.AdCliked:
                delegateObject.OnClick(e.adType, e.provider, e.zoneId);
                break;
            case MobusiGameObject.AdStates.AdClosed:
                delegateObject.OnClose(e.adType, e.provider, e.zoneId);
                break;
            case MobusiGameObject.AdStates.AdShowed:
                delegateObject.OnShow(e.adType, e.provider, e.zoneId);
                break;
            case MobusiGameObject.AdStates.AdReward:
                delegateObject.OnReward(e.adType, e.provider, e.zoneId);
                break;
        }
    }

    /// <summary>
    /// AndroidJavaProxy implements the named Java interface, and the plugin calls these methods by
    /// name, so their names and parameter types must match that interface.
    /// </summary>
    class MobusiMediationListener : AndroidJavaProxy
    {
        private MobusiGameObject mobusiGameObject;

        public MobusiMediationListener(MobusiGameObject mobusiGameObject) : base(
            "com.mobusi.mediationlayer.plugin.unity.UnityPlugin$UnityPluginListener")
        {
            this.mobusiGameObject = mobusiGameObject;
        }

        void onInit(bool state)
        {
        }

        /// <summary>
        /// Each callback only enqueues an event; the delegate is called later by the coroutine.
        /// </summary>
        void onMediationTypeLoad(int type)
        {
            Debug.Log("Android onMediationLoaded");
            mobusiGameObject.adEvents.Enqueue(new MobusiGameObject.AdEvent(MobusiGameObject.AdStates.AdLoaded, (MobusiMediation.AdTypes) type,
                null, null));
        }

        void onClose(int type, string name, string extra)
        {
            Debug.Log("Android onClose");
            mobusiGameObject.adEvents.Enqueue(new MobusiGameObject.AdEvent(MobusiGameObject.AdStates.AdClosed, (MobusiMediation.AdTypes) type,
                name, extra));
        }

        void onClick(int type, string name, string extra)
        {
            Debug.Log("Android onClick");
            mobusiGameObject.adEvents.Enqueue(new MobusiGameObject.AdEvent(MobusiGameObject.AdStates.AdCliked, (MobusiMediation.AdTypes) type,
                name, extra));
        }

        /// <summary>
        /// The description comes first and the type second, matching the Java signature, and the
        /// description travels in the provider field.
        /// </summary>
        void onError(string description, int type, string extra)
        {
            Debug.Log("Android onError");
            mobusiGameObject.adEvents.Enqueue(new MobusiGameObject.AdEvent(MobusiGameObject.AdStates.AdFailed, (MobusiMediation.AdTypes) type,
                description, extra));
        }

        /// <summary>
        /// bannerSize is written here on the calling Java thread before the event is queued, so it
        /// is already set when OnShow reaches the delegate on the main thread.
        /// </summary>
        void onShow(int type, string name, string extra, int width, int height)
        {
            Debug.Log("Android onShow " + width + " " + height);
            MobusiMediation.bannerSize = new Vector2(width, height);
            mobusiGameObject.adEvents.Enqueue(new MobusiGameObject.AdEvent(MobusiGameObject.AdStates.AdShowed,
                (MobusiMediation.AdTypes) type, name, extra));
        }

        void onReward(int type, string name, string extra)
        {
            Debug.Log("Android onReward");
            mobusiGameObject.adEvents.Enqueue(new MobusiGameObject.AdEvent(MobusiGameObject.AdStates.AdReward,
                (MobusiMediation.AdTypes) type, name, extra));
        }
    }
}
