/*
 * Bridges an iOS native ad mediation layer to a managed MobusiMediationDelegate. RegisterDelegates
 * passes seven static callbacks to native code through statically linked entry points. When native
 * code fires a callback, the callback parses its string arguments and forwards them to the
 * delegate held by the shared instance that SetDelegate creates. SetDelegate therefore has to run
 * before any callback arrives.
 */
using System.Runtime.InteropServices;
using AOT;
using UnityEngine;
using UnityEngine.UI;


public class MobusiIOSDelegate
{
    /// <summary>
    /// All the static callbacks read this field without a null check, so a callback that arrives
    /// before SetDelegate throws NullReferenceException.
    /// </summary>
    private static MobusiIOSDelegate sharedInstance;

    private MobusiMediationDelegate mediationDelegate;

    /// <summary>
    /// "__Internal" looks up these entry points in code linked into the iOS binary itself rather
    /// than in a separate library.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "_RegisterOnInitialized")]
    private static extern void _RegisterOnInitialized(OnInitializedDelegate callback);

    [DllImport("__Internal", EntryPoint = "_RegisterOnMediationLoaded")]
    private static extern void _RegisterOnMediationLoaded(OnMediationLoadedDelegate callback);

    [DllImport("__Internal", EntryPoint = "_RegisterOnErroronClose")]
    private static extern void _RegisterOnErroronClose(OnErrorDelegate callback);

    [DllImport("__Internal", EntryPoint = "_RegisterOnClick")]
    private static extern void _RegisterOnClick(OnClickDelegate callback);

    [DllImport("__Internal", EntryPoint = "_RegisterOnClose")]
    private static extern void _RegisterOnClose(OnCloseDelegate callback);

    [DllImport("__Internal", EntryPoint = "_RegisterOnShow")]
    private static extern void _RegisterOnShow(OnShowDelegate callback);

    [DllImport("__Internal", EntryPoint = "_RegisterOnReward")]
    private static extern void _RegisterOnReward(OnRewardDelegate callback);

    public MobusiIOSDelegate()
    {
    }

    /// <summary>
    /// Only the first call creates the shared instance and stores its delegate, and later calls
    /// leave that first delegate in place. The delegate is written to the newly created shared
    /// instance, not to the instance this method is called on.
    /// </summary>
    public void SetDelegate(MobusiMediationDelegate mDelegate)
    {
        if (sharedInstance == null)
        {
            sharedInstance = new MobusiIOSDelegate();
            sharedInstance.mediationDelegate = mDelegate;
        }
    }

    private delegate void OnClickDelegate(string type, string name, string extra);

    private delegate void OnCloseDelegate(string type, string name, string extra);

    private delegate void OnErrorDelegate(string type, string name, string extra);

    /// <summary>
    /// MonoPInvokeCallback lets this static method be handed to native code under AOT compilation.
    /// The type string is parsed as the integer ad type, so "1" becomes AdTypes value 1, and a
    /// non-numeric string makes int.Parse throw FormatException. The name argument is not used, and
    /// the fixed text "error" is sent instead.
    /// </summary>
    [MonoPInvokeCallback(typeof(OnErrorDelegate))]
    protected static void OnError(string type, string name, string extra)
    {
        sharedInstance.mediationDelegate.OnError("error", (MobusiMediation.AdTypes) int.Parse(type), extra);
    }

    private delegate void OnInitializedDelegate(string state);

    private delegate void OnMediationLoadedDelegate(string name, string type, string extra);

    private delegate void OnRewardDelegate(string type, string name, string extra);

    private delegate void OnShowDelegate(string type, string name, string extra, string width, string height);

    [MonoPInvokeCallback(typeof(OnInitializedDelegate))]
    protected static void OnInitialized(string state)
    {
    }

    /// <summary>
    /// In this callback the type comes as the second argument, unlike the other callbacks, and it
    /// is the only value forwarded.
    /// </summary>
    [MonoPInvokeCallback(typeof(OnMediationLoadedDelegate))]
    protected static void OnMediationLoaded(string name, string type, string extra)
    {
        sharedInstance.mediationDelegate.OnMediationLoaded((MobusiMediation.AdTypes) int.Parse(type));
    }

    [MonoPInvokeCallback(typeof(OnCloseDelegate))]
    protected static void OnClose(string type, string name, string extra)
    {
        sharedInstance.mediationDelegate.OnClose((MobusiMediation.AdTypes) int.Parse(type), name, extra);
    }

    [MonoPInvokeCallback(typeof(OnClickDelegate))]
    protected static void OnClick(string type, string name, string extra)
    {
        sharedInstance.mediationDelegate.OnClick((MobusiMediation.AdTypes) int.Parse(type), name, extra);
    }

    /// <summary>
    /// Width and height are parsed into the static bannerSize before the delegate is called, so the
    /// handler already sees the new size; for example, "320" and "50" give (320, 50).
    /// </summary>
    [MonoPInvokeCallback(typeof(OnShowDelegate))]
    protected static void OnShow(string type, string name, string extra, string width, string height)
    {
        MobusiMediation.bannerSize = new Vector2(int.Parse(width), int.Parse(height));
        sharedInstance.mediationDelegate.OnShow((MobusiMediation.AdTypes) int.Parse(type), name, extra);
    }

    [MonoPInvokeCallback(typeof(OnRewardDelegate))]
    protected static void OnReward(string type, string name, string extra)
    {
        sharedInstance.mediationDelegate.OnReward((MobusiMediation.AdTypes) int.Parse(type), name, extra);
    }

    /// <summary>
    /// Stores the delegate on this instance, although the callbacks read only the shared instance's
    /// delegate. Each static method is then passed to its native registration entry point.
    /// </summary>
    public void RegisterDelegates(MobusiMediationDelegate mDelegate)
    {
        mediationDelegate = mDelegate;

        _RegisterOnInitialized(OnInitialized);
        _RegisterOnMediationLoaded(OnMediationLoaded);
        _RegisterOnErroronClose(OnError);
        _RegisterOnClick(OnClick);
        _RegisterOnClose(OnClose);
        _RegisterOnShow(OnShow);
        _RegisterOnReward(OnReward);
    }
}
