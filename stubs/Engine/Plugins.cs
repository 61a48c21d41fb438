// Stand-in for the plug-ins and the device: Unity Ads (UnityEngine.Advertisements), Google Mobile Ads
// (GoogleMobileAds.Api), Simple Android Notifications (Assets.SimpleAndroidNotifications) and the
// Android Java bridge (AndroidJavaClass/AndroidJavaObject). Ads answer as a service with no ad;
// notifications and Java calls are kept in lists that the player and tests can read.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool ready;

        // Not in Unity Ads, for tests: one ad is ready, and shown it finishes (the reward).
        public static void Ready() { ready = true; }

        public static bool IsReady() { return ready; }

        // Without a ready ad, showing one fails at once.
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult r = ready ? ShowResult.Finished : ShowResult.Failed;
            ready = false;
            if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(r);
        }

        [ModuleInitializer]
        internal static void Hook() { EngineLoop.onReset += () => ready = false; }
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class Reward : EventArgs { }

    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    // A request never fills: LoadAd raises OnAdFailedToLoad, nothing is ever loaded or shown.
    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs());
        }
        public bool IsLoaded() { return false; }
        public void Show() { }

        [ModuleInitializer]
        internal static void Hook() { UnityEngine.EngineLoop.onReset += () => instance = null; }
    }

    public class InterstitialAd
    {
        public InterstitialAd(string adUnitId) { }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs());
        }
        public bool IsLoaded() { return false; }
        public void Show() { }
        public void Destroy() { }
    }
}

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Message }

    public static class NotificationManager
    {
        // Not in the plug-in: the notifications sent and not yet cancelled, for the player and tests.
        public static readonly List<NotificationParams> sent = new List<NotificationParams>();
        static int lastId;

        public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            sent.Add(new NotificationParams { Id = ++lastId, Delay = delay, Title = title, Message = message, Ticker = message, SmallIcon = smallIcon, SmallIconColor = smallIconColor });
        }

        public static void CancelAll() { sent.Clear(); }

        [ModuleInitializer]
        internal static void Hook() { UnityEngine.EngineLoop.onReset += () => { sent.Clear(); lastId = 0; }; }
    }
}

namespace UnityEngine
{
    // The Java bridge does nothing on this machine: it records each call made on it, as text.
    public class AndroidJavaObject
    {
        // Not in Unity: every construction and call, e.g. "android.content.Intent.Call(setType, text/plain)".
        public static readonly List<string> calls = new List<string>();
        internal readonly string javaName;

        public AndroidJavaObject(string className, params object[] args)
        {
            javaName = className;
            Record("new " + className, args);
        }
        private protected AndroidJavaObject(string javaName, bool proxy) { this.javaName = javaName; }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Record(javaName + ".Call<" + typeof(ReturnType).Name + ">", Prepend(methodName, args));
            return Result<ReturnType>(javaName + "." + methodName + "()");
        }
        public void Call(string methodName, params object[] args) { Record(javaName + ".Call", Prepend(methodName, args)); }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Record(javaName + ".GetStatic<" + typeof(FieldType).Name + ">", new object[] { fieldName });
            return Result<FieldType>(javaName + "." + fieldName);
        }

        // A Java object or string handed back stands for what gave it; any other value is the default.
        static T Result<T>(string from)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(from, true);
            if (typeof(T) == typeof(string)) return (T)(object)from;
            return default(T);
        }
        static object[] Prepend(string m, object[] args)
        {
            object[] a = new object[(args == null ? 0 : args.Length) + 1];
            a[0] = m;
            if (args != null) args.CopyTo(a, 1);
            return a;
        }
        static void Record(string what, object[] args)
        {
            string[] s = new string[args == null ? 0 : args.Length];
            for (int i = 0; i < s.Length; i++) s[i] = args[i] is AndroidJavaObject j ? j.javaName : args[i] == null ? "null" : args[i].ToString();
            calls.Add(what + "(" + string.Join(", ", s) + ")");
        }

        [ModuleInitializer]
        internal static void Hook() { EngineLoop.onReset += calls.Clear; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { calls.Add("class " + className); }
    }
}
