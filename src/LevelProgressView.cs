/*
 * Level progress bar with labels for the current and next level numbers; Init resets it to empty
 * and UpdateLevelProgress fills it by the player's share of steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelProgressView : MonoBehaviour
{

    #region Serialize Fields
    [SerializeField] Text currentLevelText = null;
    [SerializeField] Text nextLevelText = null;
    [SerializeField] Image progressValueImage = null;
    #endregion
    
    #region Unity Methods
    void Start()
    {
        
    }
    
    void Update()
    {
        
    }
    #endregion

    #region Public Methods
    public void Init()
    {
        currentLevelText.text = GameData.Instance.CurrentLevel.ToString();
        nextLevelText.text = (GameData.Instance.CurrentLevel + 1).ToString();
            
        progressValueImage.fillAmount = 0.0f;
    }
    public void UpdateLevelProgress()
    {
       // The float cast avoids integer division: step 3 of 10 checkpoints gives 0.3 instead of 0.
       progressValueImage.fillAmount = (float)PlayerControl.Instance.CurrentStep / GamePlayManager.Instance.CurrentCheckpointsNumber;
    }
    #endregion

    #region Private Methods
    #endregion
}
