// Stand-in for Facebook's Audience Network (AudienceNetwork), an ad service: nothing is shown. A load
// succeeds at once and a shown ad is closed at once; ADS=none makes every load fail, ADS=skip destroys the
// ad's activity without its close. A disposed ad sends nothing more.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public delegate void FBInterstitialAdBridgeCallback();
    public delegate void FBInterstitialAdBridgeErrorCallback(string error);

    public class InterstitialAd
    {
        readonly string placementId;
        bool disposed;

        public FBInterstitialAdBridgeCallback InterstitialAdDidLoad;
        public FBInterstitialAdBridgeErrorCallback InterstitialAdDidFailWithError;
        public FBInterstitialAdBridgeCallback InterstitialAdWillLogImpression;
        public FBInterstitialAdBridgeCallback InterstitialAdDidClick;
        public FBInterstitialAdBridgeCallback interstitialAdDidClose;
        public FBInterstitialAdBridgeCallback InterstitialAdActivityDestroyed;

        public InterstitialAd(string placementId) => this.placementId = placementId;

        public void Register(GameObject gameObject) { }

        public void LoadAd()
        {
            var failed = Environment.GetEnvironmentVariable("ADS") == "none";
            Console.WriteLine("[AudienceNetwork] LoadAd " + placementId + (failed ? ": no fill" : ": loaded"));
            if (failed)
            {
                InterstitialAdDidFailWithError?.Invoke("No fill");
            }
            else
            {
                InterstitialAdDidLoad?.Invoke();
            }
        }

        public bool Show()
        {
            Console.WriteLine("[AudienceNetwork] Show " + placementId);
            InterstitialAdWillLogImpression?.Invoke();
            if (!disposed && Environment.GetEnvironmentVariable("ADS") != "skip")
            {
                interstitialAdDidClose?.Invoke();
            }
            if (!disposed)
            {
                InterstitialAdActivityDestroyed?.Invoke();
            }
            return true;
        }

        public void Dispose() => disposed = true;
    }
}
