/*
 * Level-complete screen that reports the final score, shows the passed level number, then runs an
 * ad chain: an interstitial if one can show, then either an offer block for a rewarded video or an
 * automatic close after three seconds. Closing through WaitForHide restarts the current level via
 * the game play manager.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CompleteLevelScreen : ScreenBase
{
    [SerializeField] Text titleText;
    [SerializeField] Transform adBlock;
    [SerializeField] float secondsForShow = 5f;

    protected override void AfterShow()
    {
        Analytic.Instance.FinishGame(GameData.Instance.CurrentScore);
        // The number shown is CurrentLevel minus one, e.g. a CurrentLevel of 5 displays 4.
        titleText.text = string.Format(LocalizationManager.GetTranslation("screen.completelevel.levelpassed"), GameData.Instance.CurrentLevel - 1);
        if (AdFbController.Instance.IsInterstitialVideoCanShow)
        {
            AdFbController.Instance.ShowInterstitialVideo(OnInterstitialFinish);
        }
        else
        {
            CheckRewardVideo();
        }
    }

    public void ShowRewardVideo()
    {
        // A completed video sets the flag PlayerControlHold reads at its next StartGame to begin
        // in god mode; the screen closes either way.
        AdUnityController.Instance.ShowRewardedVideo((bool x) =>
        {
            if (x)
            {
                GameData.Instance.RewardAdWatched = true;
            }
            WaitForHide();
        });
    }

    private void WaitForHide()
    {
        Hide(null);
        GamePlayManager.Instance.StartCurrentLevel(false);
    }

    private void CheckRewardVideo()
    {

        if (AdUnityController.Instance.IsRewardVideoAvailable())
        {
            adBlock.gameObject.SetActive(true);
        }
        else
        {
            // Invoke looks the method up by name, so this string must match WaitForHide exactly.
            Invoke("WaitForHide", 3f);
            adBlock.gameObject.SetActive(false);
        }
    }

    private void OnInterstitialFinish(bool result)
    {
        CheckRewardVideo();
    }
}
