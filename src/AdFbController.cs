/*
 * Manages a single Audience Network interstitial. It loads one ad in advance, hands that ad off to
 * be shown, and reports the outcome through a one-shot callback. LoadInterstitial creates the ad
 * and wires up its events, and the load and fail handlers set the isLoaded and isLoading flags.
 * The close handler disposes the shown ad, logs analytics, starts a 30-second cooldown, answers
 * the callback with true and preloads the next ad. It runs either when the SDK reports the close
 * or when the WaitCloseAd timer forces it after an impression. A failed load retries after 30
 * seconds.
 */
using AudienceNetwork;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AdFbController : MonoBehaviour 
{
    [SerializeField] private string placementIdAndroid;
    [SerializeField] private string placementIdIOS;

    /// <summary>
    /// Assigned in Awake with no duplicate check, so the last instance to wake becomes Instance.
    /// </summary>
    private static AdFbController _instance;
    public static AdFbController Instance => _instance;

    private string PlacementId => placementIdAndroid;

    private InterstitialAd interstitialAd;
    /// <summary>
    /// Holds the ad on screen after ShowInterstitialAd hands it over, so interstitialAd is free for
    /// the next load. It is disposed on close or on destroy.
    /// </summary>
    private InterstitialAd shownAd;
    private bool isLoaded;
    /// <summary>
    /// Set by the close handler and reset by each successful load. WaitCloseAd and the
    /// activity-destroyed handler read it to tell whether the close was already handled.
    /// </summary>
    private bool didClose;
    private bool adIsViewed;
    private bool isLoading;

    /// <summary>
    /// Each path that invokes this callback also sets it to null, so one stored callback is
    /// answered at most once.
    /// </summary>
    private Action<bool> resultCallback;

    private Coroutine waitCloseAdCoroutine;

    private int interstitionPeriodSeconds = 30;
    private bool isInterstitionPeriodEnd = true;

    public bool IsAdReady => isLoaded;
    /// <summary>
    /// An ad can be loaded yet not showable. For example, 10 seconds after a close IsAdReady can
    /// already be true, because the next ad preloads at once, but this stays false until the
    /// 30-second cooldown ends.
    /// </summary>
    public bool IsInterstitialVideoCanShow
    {
        get
        {
            return this.IsAdReady && this.isInterstitionPeriodEnd; //consider period control
        }
    }

    #region Unity events methods
    private void Awake() 
    {
        _instance = this;
        InitAd();
    }

    void Start()
    {
    }

    void Update()
    {
    }
    #endregion

    #region Bizz logic
    public void InitAd()
    {
        Debug.LogFormat("<color=#7cf466>[AdFbController]</color> Init");
        this.LoadInterstitial();
	}


    /// <summary>
    /// Either shows the ready ad, with the callback answered later by the close handler, or answers
    /// false at once and starts a load if none is pending. The cooldown is not consulted here; only
    /// IsInterstitialVideoCanShow includes it.
    /// </summary>
    public void ShowInterstitialVideo(Action<bool> result = null)
    {
        Debug.LogFormat("<color=#7cf466>[AdFbController]</color> ShowAd");

        this.resultCallback = result;

        if (IsAdReady)
        {
            ShowInterstitialAd();
        }
        else
        {
            Debug.LogFormat("<color=#7cf466>[AdFbController]</color> Rewarded video not loaded");
            if (!isLoading)
                LoadInterstitial();

            if (this.resultCallback != null)
            {
                this.resultCallback?.Invoke(false);
                this.resultCallback = null;
            }
        }
    }

    public void LoadInterstitial()
    {
        // This guard means the click, close and retry paths start at most one request and never
        // replace a loaded ad.
        if (IsAdReady || isLoading)
            return;
        
        Debug.LogFormat("<color=#7cf466>[AdFbController]</color> Loading rewardedVideo ad... PlacementId: " + this.PlacementId);
        // Disposes an earlier ad object that never loaded, such as one whose load failed. A loaded
        // ad cannot reach this line because of the guard.
        this.interstitialAd?.Dispose();
        this.interstitialAd = new InterstitialAd(PlacementId);

        // Register OnLoad handler
        this.interstitialAd.Register(this.gameObject);
        this.interstitialAd.InterstitialAdDidLoad = delegate () {
            Debug.LogFormat("<color=#7cf466>[AdFbController]</color> Interstitial ad loaded.");
            this.isLoaded = true;
            this.isLoading = false;
            this.didClose = false;
            this.adIsViewed = false;
        };

        this.interstitialAd.InterstitialAdDidFailWithError = delegate (string error)
        {            
            Debug.Log("<color=#7cf466>[AdFbController]</color> Interstitial ad failed to load with error: " + error);
            this.isLoading = false;
            // isLoading is cleared first so that the retry, 30 seconds later, passes the guard in
            // LoadInterstitial.
            this.StartCoroutine(this.LoadInterstitialVideoWithDelay(30));
        };

        this.interstitialAd.InterstitialAdWillLogImpression = this.InterstitialVideoAdWillLogImpression;

        this.interstitialAd.InterstitialAdDidClick = this.InterstitialVideoAdDidClick;

        this.interstitialAd.interstitialAdDidClose = this.InterstitialVideoAdDidClose;

        this.interstitialAd.InterstitialAdActivityDestroyed = this.InterstitialVideoAdActivityDestroyed;

        // Set before LoadAd so a call made while loading returns early.
        this.isLoading = true;
        this.interstitialAd.LoadAd();
    }

    private void InterstitialVideoAdWillLogImpression()
    {        
        Debug.LogFormat("<color=#7cf466>[AdFbController]</color> InterstitialVideo ad logged impression.");
        this.adIsViewed = true;

        // Fallback: if the SDK has not reported a close 5 seconds after the impression,
        // WaitCloseAd calls the close handler itself.
        waitCloseAdCoroutine = StartCoroutine(WaitCloseAd(5f));
    }

    private void InterstitialVideoAdDidClick()
    {
        Debug.LogFormat("<color=#7cf466>[AdFbController]</color> InterstitialVideo ad clicked.");
        this.LoadInterstitial();
    }

    private void InterstitialVideoAdDidClose()
    {
        Debug.LogFormat("<color=#7cf466>[AdFbController]</color> Interstitial video ad did close. adIsViewed: " + this.adIsViewed);

        // Stops the fallback timer so a close reported by the SDK is not followed by a second,
        // forced close.
        if (waitCloseAdCoroutine != null)
        {
            this.StopCoroutine(waitCloseAdCoroutine);
            this.waitCloseAdCoroutine = null;
        }

        this.didClose = true;
        if (this.shownAd != null)
        {
            this.shownAd.Dispose();
            this.shownAd = null;
        }

        Analytic.Instance.InterstitialVideoShown();

        this.isInterstitionPeriodEnd = false;
        // Invoke finds the method by this name string, so renaming InterstitionPeriodFinish
        // silently ends the cooldown reset.
        this.Invoke("InterstitionPeriodFinish", interstitionPeriodSeconds);

        if (this.resultCallback != null)
        {
            this.resultCallback?.Invoke(true);
            this.resultCallback = null;
        }

        this.LoadInterstitial();
    }

    private void InterstitialVideoAdActivityDestroyed() {
        if (!didClose)
        {
            Debug.LogFormat("<color=#7cf466>[AdFbController]</color> Interstitial video activity destroyed without being closed first.");
            Debug.LogFormat("<color=#7cf466>[AdFbController]</color> Game should resume.");
        }
        else
        {
            Debug.LogFormat("<color=#7cf466>[AdFbController::InterstitialVideoAdActivityDestroyed]</color> Interstitial video activity destroyed.");
        }
    }
    
    /// <summary>
    /// Moves the ad to shownAd and nulls interstitialAd before Show. A load triggered during
    /// display then creates a separate object instead of disposing the one on screen.
    /// </summary>
    private void ShowInterstitialAd()
    {
        Debug.LogFormat("<color=#7cf466>[AdFbController]</color> Try show interstitial video...");

        if (isLoaded)
        {
            Debug.LogFormat("<color=#7cf466>[AdFbController]</color> Interstitial video loaded and start");
            this.isLoaded = false;
            this.shownAd = this.interstitialAd;
            this.interstitialAd = null;
            this.shownAd.Show();
        }
        else
        {
            if (!isLoading)
                LoadInterstitial();

            this.resultCallback?.Invoke(false);
            this.resultCallback = null;
            Debug.LogFormat("<color=#7cf466>[AdFbController]</color> Interstitial video not loaded");
        }
    }
    #endregion

    #region Unity events methods
    private void OnDestroy() {
        if (this.interstitialAd != null) {
            this.interstitialAd.Dispose();
        }
        this.shownAd?.Dispose();

        Debug.LogFormat("<color=#7cf466>[AdFbController]</color> InterstitialVideoAd was destroyed!");
    }
    #endregion

    #region Coroutine
    IEnumerator LoadInterstitialVideoWithDelay(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        this.LoadInterstitial();
    }

    IEnumerator WaitCloseAd(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // Cleared first so the close handler does not try to stop this coroutine while it is still
        // running.
        waitCloseAdCoroutine = null;

        if (!didClose)
        {
            Debug.LogFormat("<color=#86eefb>[AdFbController::WaitCloseAd]</color> Ad destoryed. Should call [InterstitialVideoAdDidClose]");
            this.InterstitialVideoAdDidClose();
        }
    }
    #endregion

    private void InterstitionPeriodFinish()
    {
        this.isInterstitionPeriodEnd = true;
    }
}
