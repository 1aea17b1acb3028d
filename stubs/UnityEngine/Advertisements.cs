// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: nothing is shown. Ads are ready and
// play to the end; the environment variable ADS=none makes none ready, ADS=skip skips every video.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static string Mode => Environment.GetEnvironmentVariable("ADS");

        public static void Initialize(string gameId) => Console.WriteLine("[UnityAds] Initialize " + gameId);

        public static bool IsReady(string placementId) => Mode != "none";

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = !IsReady(placementId) ? ShowResult.Failed : Mode == "skip" ? ShowResult.Skipped : ShowResult.Finished;
            Console.WriteLine("[UnityAds] Show " + placementId + ": " + result);
            showOptions.resultCallback?.Invoke(result);
        }
    }
}
