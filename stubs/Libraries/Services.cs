// Plain stand-ins for the outside services that the game reports to: Facebook, GameAnalytics, Firebase,
// AppsFlyer and the device's haptics. Each prints one line for what it is asked and sends nothing.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete)
        {
            Console.WriteLine("[Facebook] Init");
            IsInitialized = true;
            // The callback runs at once inside Init, unlike the Facebook SDK, which calls it once
            // initialization completes.
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Console.WriteLine("[Facebook] ActivateApp");

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            Console.WriteLine("[Facebook] LogAppEvent " + logEvent);
    }
}

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    }

    public static class GameAnalytics
    {
        public static void Initialize() => Console.WriteLine("[GameAnalytics] Initialize");

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01) =>
            Console.WriteLine("[GameAnalytics] Progression " + progressionStatus + " " + progression01);

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score) =>
            Console.WriteLine("[GameAnalytics] Progression " + progressionStatus + " " + progression01 + " score " + score);

        public static void NewDesignEvent(string eventName) => Console.WriteLine("[GameAnalytics] Design " + eventName);
    }
}

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public sealed class AppOptions
    {
        public string ApiKey => "";
        public string AppId => "";
        public string ProjectId => "";
    }

    public sealed class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();
        public AppOptions Options { get; } = new AppOptions();

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            Console.WriteLine("[Firebase] CheckAndFixDependencies: Available");
            // Always reports Available as an already completed task, whereas Firebase checks the
            // device's dependencies first.
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) => Console.WriteLine("[Firebase] LogEvent " + name);

        public static void LogEvent(string name, string parameterName, int parameterValue) =>
            Console.WriteLine("[Firebase] LogEvent " + name + " " + parameterName + "=" + parameterValue);
    }
}

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) => Console.WriteLine("[AppsFlyer] setAppsFlyerKey");
    public static void setAppID(string appleAppId) => Console.WriteLine("[AppsFlyer] setAppID");
    public static void init(string devKey, string callbackObject) => Console.WriteLine("[AppsFlyer] init");
}

public static class HapticFeedback
{
    public enum HapticForce
    {
        Light,
        Medium,
        Heavy
    }

    public static void DoHaptic(HapticForce force) => Console.WriteLine("[Haptic] " + force);
}
