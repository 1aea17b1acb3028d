/*
 * Passes the AppsFlyer dev key and app id to the AppsFlyer SDK in Start, then initializes it.
 */
using UnityEngine;

public class AppsFlyerController : MonoBehaviour
{
    private string appsFlyerId = "YOUR_APPSFLYER_DEV_KEY";

    // Use this for initialization
    void Start()
    {
        Debug.LogFormat("<color=#00cccc>[AppsFlyerController::Start]</color> Init AppsFlyer");
        AppsFlyer.setAppsFlyerKey(appsFlyerId);
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.init(appsFlyerId, "AppsFlyerTrackerCallbacks");
    }
}
