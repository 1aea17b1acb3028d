/*
 * Holds the player's state in one shared instance. The level, best score and skin live in a
 * serializable save object that is stored as JSON in PlayerPrefs, while the current score, ad
 * counter and reward flag stay in memory only. Create builds the instance, which loads any saved
 * JSON at once, and Save must be called to persist changes. The sound and music switches are
 * stored as separate integer PlayerPrefs entries that default to on.
 */
using UnityEngine; 

public class GameData
{
    public SaveGameObject curSaveGameObject;
    public static GameData Instance { get; private set; }
    

    private int currentScore;
    private int adShowedCounter;
    private bool rewardAdWatched;

    private GameData()
    {
        // A fresh save object is made first, so the properties have a target when no saved JSON
        // exists.
        curSaveGameObject = new SaveGameObject();
        Load(); 
    }

    public int ADShowedCounter
    {
        get => adShowedCounter;
        set => adShowedCounter = value;
    }

    public int CurrentScore 
    { 
        get => currentScore; 
        set => currentScore = value; 
    }
    public int CurrentLevel
    {
        get => curSaveGameObject.currentLevel;
        set => curSaveGameObject.currentLevel = value;
    }
    public int BestScore
    {
        get => curSaveGameObject.bestScore;
        set => curSaveGameObject.bestScore = value;
    }
    public EPlayerSkin PlayerSkin
    {
        get => curSaveGameObject.playerSkin;
        set => curSaveGameObject.playerSkin = value;
    }

    public bool RewardAdWatched
    {
        get => rewardAdWatched;
        set => rewardAdWatched = value;
    }

    public static GameData Create()
    {
        // Each call replaces Instance with a new object, which reloads the saved state and resets
        // the in-memory score, counter and flag.
        Instance = new GameData();
        return Instance;
    }

    public void Save()
    {
        PlayerPrefs.SetString(Constants.PPF_PLAYERDATA_GAMESAVE_KEY, curSaveGameObject.GetJSON());
    }

    public void Load()
    {
        var json = PlayerPrefs.GetString(Constants.PPF_PLAYERDATA_GAMESAVE_KEY, string.Empty);
        // A missing or empty entry keeps the defaults made in the constructor.
        if (!string.IsNullOrEmpty(json))
        {
            curSaveGameObject = JsonUtility.FromJson<SaveGameObject>(json);
        }
    }

    public void SaveSfxIsOn(bool isOn)
    {
        PlayerPrefs.SetInt(Constants.PPF_SFX_ISON_KEY, isOn ? 1 : 0);
    }

    public bool GetSfxIsOn()
    {
        int val = PlayerPrefs.GetInt(Constants.PPF_SFX_ISON_KEY, 1);
        return val != 0;
    }

    public void SaveMusicIsOn(bool isOn)
    {
        PlayerPrefs.SetInt(Constants.PPF_MUSIC_ISON_KEY, isOn ? 1 : 0);
    }

    public bool GetMusicIsOn()
    {
        int val = PlayerPrefs.GetInt(Constants.PPF_MUSIC_ISON_KEY, 1);
        return val != 0;
    }
}
