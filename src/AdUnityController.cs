/*
 * Shows the Unity Ads placements "rewardedVideo" and "inter" and passes each result to the caller
 * as a bool. A non-failed interstitial logs analytics and starts a 30-second cooldown, which
 * IsInterstitialVideoCanShow combines with placement readiness.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdUnityController : MonoBehaviour
{
    private static AdUnityController _instance;
    public static AdUnityController Instance => _instance;

    private string gameId = "YOUR_UNITY_ADS_GAME_ID";

    private int interstitionPeriodSeconds = 30;
    private bool isInterstitionPeriodEnd = true;

    public bool IsInterstitialVideoCanShow
    {
        get
        {
            return this.IsInterstitialVideoAvailable() && this.isInterstitionPeriodEnd; //consider period control
        }
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(5);
        
    }

    private void Awake()
    {
        // The SDK is initialized before Instance is published.
        Advertisement.Initialize(gameId);
        _instance = this;
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    public void ShowRewardedVideo(Action<bool> result)
    {
        var options = new ShowOptions { resultCallback = a =>
        {
            if(a == ShowResult.Finished)
                Analytic.Instance.RewardedVideoShown();

            // Only Finished yields true, so a skipped video gives no reward. The result delegate
            // is called without a null check.
            result(a == ShowResult.Finished);
        }
        };
        Advertisement.Show("rewardedVideo", options);
    }

    public void ShowInterstitialVideo(Action<bool> result)
    {
        var options = new ShowOptions
        {
            resultCallback = a =>
            {
                // Skipped still counts as shown here: it logs analytics and starts the cooldown,
                // yet the caller receives false.
                if(a != ShowResult.Failed)
                {
                    Analytic.Instance.InterstitialVideoShown();
                    this.isInterstitionPeriodEnd = false;
                    this.Invoke("InterstitionPeriodFinish", this.interstitionPeriodSeconds);
                }

                if(result != null)
                {
                    result(a == ShowResult.Finished);
                }
                    
            }
        };
        Advertisement.Show("inter", options);
    }

    public bool IsRewardVideoAvailable()
    {
        return Advertisement.IsReady("rewardedVideo");
    }

    public bool IsInterstitialVideoAvailable()
    {
        return Advertisement.IsReady("inter");
    }

    /// <summary>
    /// Reached by name through Invoke after interstitionPeriodSeconds, and re-enables showing.
    /// </summary>
    public void InterstitionPeriodFinish()
    {
        this.isInterstitionPeriodEnd = true;
    }
}
