using UnityEngine;
using UnityEngine.UI;

#if UNITY_ANALYTICS
using UnityEngine.Analytics;
#endif
using Facebook.Unity;

public class FailLevelScreen : ScreenBase
{
    [SerializeField] Text levelProgressText = null;
    [SerializeField] Text recordTitleText = null;
    [SerializeField] Text recordValueText = null;
    [SerializeField] GameObject secondChanceRoot = null;
    [SerializeField] Image secondChanceTimerImage = null;
    [SerializeField] float secondChanceTimerValue = 3f;
    [SerializeField] Transform restartText;
    float secondChanceCounter;

    private void Update ()
    {
        if (secondChanceRoot.activeSelf == true)
        {
            secondChanceCounter -= Time.deltaTime;
            secondChanceTimerImage.fillAmount = secondChanceCounter / secondChanceTimerValue;
            if (secondChanceCounter <= 0f)
            {
                secondChanceRoot.SetActive(false);
                if (AdFbController.Instance.IsInterstitialVideoCanShow)
                {
                    AdFbController.Instance.ShowInterstitialVideo();
                }
            }
        }
        
    }

    protected override void AfterShow()
    {
        restartText.gameObject.SetActive(false);
        if (GameData.Instance.CurrentScore > GameData.Instance.BestScore)
        {
            GameData.Instance.BestScore = GameData.Instance.CurrentScore;
            recordValueText.text = GameData.Instance.BestScore.ToString();
            recordTitleText.gameObject.SetActive(true);
            recordValueText.gameObject.SetActive(true);
        }
        else
        {
            recordTitleText.gameObject.SetActive(false);
            recordValueText.gameObject.SetActive(false);
        }
        int progress = (int)( (float)PlayerControl.Instance.CurrentStep / GamePlayManager.Instance.CurrentCheckpointsNumber * 100f );
        levelProgressText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("screen.faillevel.progress"), progress);

        if (AdUnityController.Instance.IsRewardVideoAvailable())
        {
            secondChanceCounter = secondChanceTimerValue;
            secondChanceTimerImage.fillAmount = 1f;
            secondChanceRoot.SetActive(true);
        }
        else
        {
            secondChanceRoot.SetActive(false);
            if (AdFbController.Instance.IsInterstitialVideoCanShow)
            {
                AdFbController.Instance.ShowInterstitialVideo();
            }
        }
        Invoke(nameof(ShowRestartText), 1f);
    }
    public void ShowRestartText() {
        restartText.gameObject.SetActive(true);
    }
    public void OnScreenTap()
    {
        secondChanceRoot.SetActive(false);
        Analytic.Instance.FinishGame(GameData.Instance.CurrentScore);
        Hide();
        GamePlayManager.Instance.StartCurrentLevel();
    }

    public void OnSecondChanceClick()
    {
        Debug.Log("OnSecondChanceClick");
        secondChanceRoot.SetActive(false);
        AdUnityController.Instance.ShowRewardedVideo(OnAdResult);
    }

    private void OnAdResult(bool result)
    {
        if (result)
        {
            Analytic.Instance.SecondChance();
            Hide();
            GamePlayManager.Instance.ContinueLevel();
        }else{
            OnScreenTap();
        }
        
    }
    
}
