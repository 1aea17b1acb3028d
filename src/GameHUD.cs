/*
 * In-game HUD screen showing current and best score, level progress and a sound toggle.
 * InitByStartLevel resets the progress bar, writes the localized best score and shows the
 * start-only elements, which OnPlayerStartFirstMove hides again. Each successful step refreshes
 * the progress bar, rewrites the score and spawns a floating added-score view from the "Scores"
 * pool. Compliments come from the "Compliments" pool. Score values are read from the GameData
 * singleton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class GameHUD : ScreenBase
{
    [SerializeField] List<GameObject> elementsForHideAfterStep = null;
    [SerializeField] Text currentScoreText = null;
    [SerializeField] Text bestScoreText = null;
    [SerializeField] RectTransform addedScoresSpawnPoint = null;
    [SerializeField] RectTransform ComplimentSpawnPoint = null;
    [SerializeField] GameObject addedScoresPrefab = null;
    [SerializeField] GameObject complimentPrefab = null;
    [SerializeField] Image soundOnOffImage = null;
    [SerializeField] Sprite soundOnSprite = null;
    [SerializeField] Sprite soundOffSprite = null;
    [SerializeField] LevelProgressView levelProgressView = null;

    /// <summary>
    /// Refreshes the sound icon on every show, since the mute state may have changed while the HUD
    /// was hidden.
    /// </summary>
    protected override void AfterShow()
    {
        CheckSoundBtn();
    }

    public void InitByStartLevel()
    {
        levelProgressView.Init();
        // The "hud.bestscore" translation is used as a format string, so it needs a {0}
        // placeholder for the score.
        bestScoreText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("hud.bestscore"), GameData.Instance.BestScore);
        ShowHudComponentsForLevelStart();
    }

    public void OnSoundBtnClick()
    {
        // Toggles mute, then redraws the icon so it matches the new state.
        SoundManager.Instance.SfxMute(!SoundManager.Instance.IsSfxMute);
        CheckSoundBtn();
    }

    public void OnNoAdsBtnClick()
    {
    }

    public void OnPlayerSkinsBtnClick()
    {
        ScreensManager.ShowScreen(EScreenType.PlayerSkinsScreen);
    }

    public void OnPlayerStartFirstMove()
    {
        HideHudComponentsForLevelStart();
    }

    public void OnPlayerNextStepSuccess(int step, int addedScoresValue)
    {
        levelProgressView.UpdateLevelProgress();
        // Shows GameData's current score rather than a sum computed here; addedScoresValue only
        // feeds the floating number.
        UpdateCurrentScoreAnimText(addedScoresValue);
    }

    public void UpdateCurrentScoreText()
    {
        currentScoreText.text = GameData.Instance.CurrentScore.ToString();
    }

    private void CheckSoundBtn()
    {
        if (SoundManager.Instance.IsSfxMute)
        {
            soundOnOffImage.sprite = soundOffSprite;
        }
        else
        {
            soundOnOffImage.sprite = soundOnSprite;
        }
    }

    private void UpdateCurrentScoreAnimText(int addedScoresValue)
    {
        currentScoreText.text = GameData.Instance.CurrentScore.ToString();
        PlayAddedScores(addedScoresValue);
    }

    private void ShowHudComponentsForLevelStart()
    {
        foreach(GameObject go in elementsForHideAfterStep)
        {
            go.SetActive(true);
        }
    }

    private void HideHudComponentsForLevelStart()
    {
        foreach (GameObject go in elementsForHideAfterStep)
        {
            go.SetActive(false);
        }
    }

    private void PlayAddedScores(int addedScoresValue)
    {
        // The spawned instance is parented under the spawn point and gets its score only after
        // Spawn returns.
        AddedScoresView addedScores = PoolManager.Pools["Scores"].Spawn(addedScoresPrefab, addedScoresSpawnPoint).GetComponent<AddedScoresView>();
        addedScores.gameObject.transform.localPosition = addedScoresSpawnPoint.localPosition;
        addedScores.Scores = addedScoresValue;
    }
    
    public void ShowCompliment(string compliment)
    {
        ComplimentsView view = PoolManager.Pools["Compliments"].Spawn(complimentPrefab, ComplimentSpawnPoint).GetComponent<ComplimentsView>();
        view.gameObject.transform.localPosition = ComplimentSpawnPoint.localPosition;
        view.Phrase = compliment;
    }
}
