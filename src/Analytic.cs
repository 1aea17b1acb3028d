/*
 * Sends gameplay and ad events to GameAnalytics, Facebook app events and Firebase Analytics from
 * one singleton. Awake initializes GameAnalytics and activates the Facebook SDK, initializing it
 * first if needed and again on every resume. It also checks Firebase dependencies asynchronously
 * and only logs the result. Start, finish and second-chance events go to GameAnalytics, and to
 * Facebook when it is initialized. Ad and level events go to Firebase only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using GameAnalyticsSDK;
using UniRx;
using Firebase;
using Firebase.Analytics;

public class Analytic : MonoBehaviour
{
    private static Analytic _instance;
    public static Analytic Instance => _instance;

    private void Awake()
    {
        _instance = this;
        Init();
    }

    void FBAppActivate()
    {
        // ActivateApp needs an initialized SDK, so otherwise the call is deferred to the FB.Init
        // completion callback.
        if(FB.IsInitialized)
        {               
			FB.ActivateApp();
        }
        else
        {
            FB.Init(() => {
                FB.ActivateApp();
            });
        }
    }
    
    public void Init()
    {
        Debug.LogFormat("<color=#00cccc>[Analytic::Init]</color> Init Analytic module...");
        GameAnalytics.Initialize();

        FBAppActivate();
        
        Observable.EveryApplicationPause().Subscribe(a =>
        {
            // EveryApplicationPause emits true on pause and false on resume, so activation repeats
            // only on resume.
            if(!a)
                FBAppActivate();
        });

        // A ContinueWith callback can run off the main thread. This one only reads the status and
        // writes logs.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available) {
                // Create and hold a reference to your FirebaseApp.
                Firebase.FirebaseApp app = Firebase.FirebaseApp.DefaultInstance;
                if(app == null)
                {
                    Debug.LogFormat("<color=#00cccc>[Analytic::Init]</color> FirebaseApp NULL");
                }
                else
                {
                    // Logs only whether ApiKey is present, never its value.
                    Debug.LogFormat("<color=#00cccc>[Analytic::Init]</color> app ApiKey: {0}", string.IsNullOrEmpty(app.Options.ApiKey) ? "not set" : "set");
                    Debug.LogFormat("<color=#00cccc>[Analytic::Init]</color> app AppId: {0}", app.Options.AppId);
                    Debug.LogFormat("<color=#00cccc>[Analytic::Init]</color> app ProjectId: {0}", app.Options.ProjectId);
                }
            } else {
                Debug.LogFormat("<color=#00cccc>[Analytic::Init]</color> Could not resolve all Firebase dependencies: {0}", dependencyStatus);
            }
        });
    }

    public void StartGame()
    {
        Debug.LogFormat("<color=#00cccc>[Analytic::StartGame]</color>");

        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start,"game");

        // Facebook events are dropped, not queued, until FB.Init has completed.
        if(FB.IsInitialized)
        {
            FB.LogAppEvent(
            "StartGame");
        }
    }

    public void FinishGame(int score)
    {
        Debug.LogFormat("<color=#00cccc>[Analytic::FinishGame]</color> Score:{0}", score);

        // The score is passed as the progression event's numeric value.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete,"game", score);

        if(FB.IsInitialized)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("score", score);
            
            FB.LogAppEvent(
            "FinishGame", null, parameters);
        }
    }

    public void SecondChance()
    {
        Debug.LogFormat("<color=#00cccc>[Analytic::SecondChance]</color>");

        GameAnalytics.NewDesignEvent ("ScondChance");

        if(FB.IsInitialized)
        {
            FB.LogAppEvent(
            "ScondChance");
        }
    }

    /// <summary>
    /// Called by AdUnityController only when a rewarded video finishes.
    /// </summary>
    public void RewardedVideoShown()
    {
        Debug.LogFormat("<color=#00cccc>[Analytic::RewardedVideoShown]</color>");

        FirebaseAnalytics.LogEvent("fullads_show");
    }

    /// <summary>
    /// Called by both ad controllers after an interstitial closes or plays.
    /// </summary>
    public void InterstitialVideoShown()
    {
        Debug.LogFormat("<color=#00cccc>[Analytic::InterstitialVideoShown]</color>");

        FirebaseAnalytics.LogEvent("videoads_show");
    }

    public void LevelUp(int level)
    {
        Debug.LogFormat("<color=#00cccc>[Analytic::FinishGame]</color> Level:{0}", level);

        FirebaseAnalytics.LogEvent("level_up",
        "level", level);
    }

    public void GameFail(int level)
    {
        Debug.LogFormat("<color=#00cccc>[Analytic::FinishGame]</color> Level:{0}", level);

        FirebaseAnalytics.LogEvent("game_fail",
        "level", level);
    }
}
