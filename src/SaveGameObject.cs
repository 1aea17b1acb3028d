/*
 * Serializable save-game record whose constructor sets new-player defaults, level 1 with the Ball
 * skin, and which JsonUtility serializes.
 */
using UnityEngine;

[System.Serializable]
public class SaveGameObject
{
    public int currentLevel;
    public int currentScore;
    public int bestScore;
    public EPlayerSkin playerSkin;
    public int adShowedCounter;

    public SaveGameObject()
    {
        currentLevel = 1;
        currentScore = 0;
        bestScore = 0;
        playerSkin = EPlayerSkin.Ball;
        adShowedCounter = 0;
    }

    public string GetJSON()
    {
        return JsonUtility.ToJson(this);
    }
}
