/*
 * Loads the game and obstacle configs from bundled JSON at Awake. On each Remote Settings update,
 * it then decides per config whether to reuse a cached file or download a new one. A PlayerPrefs
 * version equal to the remote version means the file in persistentDataPath is current. Otherwise
 * the URL from remote settings is downloaded, written to disk and applied, and the version is
 * stored only if parsing succeeds. The movement speed is read directly from remote settings on
 * each update.
 */
using UnityEngine;
using UniRx;
using System.IO;
using Newtonsoft.Json;

public class ConfigManager : MonoBehaviour
{
   
    private void Awake()
    {
        this.FetchLocal();

        // Subscribing after the local load means remote data overwrites the bundled defaults,
        // never the reverse.
        RemoteSettings.Updated += RS_Updated;
    }

    private void RS_Updated()
    {
        Debug.Log("RS updated callback");
        FetchRemote();
    }

    private void FetchLocal()
    {
        Debug.Log("ConfigManager: FetchLocal");

        TextAsset configTextAsset = Resources.Load<TextAsset>("LuckyStepDefaultConfig");        
        var configData = JsonConvert.DeserializeObject<ConfigData>(configTextAsset.text);
        ConfigData.Current = configData;

        TextAsset obstaclesConfigTextAsset = Resources.Load<TextAsset>("LuckyStepObstacleConfig");
        var obstaclesConfig = JsonConvert.DeserializeObject<ObstaclesConfig>(obstaclesConfigTextAsset.text);
        ObstaclesConfig.Current = obstaclesConfig;
    }

    
    private void FetchRemote()
    {
        // The current speed is the default, so a missing key keeps it.
        ConfigData.PlayerMovementSpeed = RemoteSettings.GetFloat(GameConstants.PlayerMovementSpeedKey, ConfigData.PlayerMovementSpeed);
		
        int remoteConfigVersion = RemoteSettings.GetInt(GameConstants.ConfigVersionKey, 0);
        // The defaults differ (0 remote, -1 local), so an install that never stored a version
        // cannot match and fetches the first time.
        int localConfigVersion = PlayerPrefs.GetInt(GameConstants.ConfigVersionKey, -1);
        var forceFetch = true;

        if (remoteConfigVersion == localConfigVersion)
        {
            var fileContent = LoadFromFile(GameConstants.filename);
            if (fileContent != null && fileContent.Length > 0)
            {
                this.ApplyConfigFromText(fileContent);
                forceFetch = false;
            }

            fileContent = LoadFromFile(GameConstants.obstacleFilename);
            if (fileContent != null && fileContent.Length > 0)
            {
                this.ApplyObstacleConfigFromText(fileContent);
                forceFetch = false;
            }

        }

        if (forceFetch)
        {
            var url = RemoteSettings.GetString(GameConstants.configUrlKey);
            // The lambda captures this copy because remoteConfigVersion is reassigned below for
            // the obstacle config, possibly before the download finishes.
            var fetchedConfigVersion = remoteConfigVersion;
            Debug.Log("Fetching config from: " + url);
            ObservableWWW.Get(url)
                        .Subscribe(
                        r => {
                            string fileName = Path.Combine(Application.persistentDataPath, GameConstants.filename);
                            // The file is written before parsing, but the version is stored only
                            // on success, so a rejected download is fetched again on the next
                            // update.
                            File.WriteAllText(fileName, r);
                            var applied = this.ApplyConfigFromText(r);

                            if (applied)
                            {
                                PlayerPrefs.SetInt(GameConstants.ConfigVersionKey, fetchedConfigVersion);
                            }

                        },
                        er => { Debug.LogException(er); }
                    );
        }

        remoteConfigVersion = RemoteSettings.GetInt(GameConstants.obstacleConfigVersion, 0);
        localConfigVersion = PlayerPrefs.GetInt(GameConstants.obstacleConfigVersion, -1);
        forceFetch = true;

        if (remoteConfigVersion == localConfigVersion)
        {

            var fileContent = LoadFromFile(GameConstants.obstacleFilename);
            if (fileContent != null && fileContent.Length > 0)
            {
                this.ApplyObstacleConfigFromText(fileContent);
                forceFetch = false;
            }

        }

        if (forceFetch)
        {
            var url = RemoteSettings.GetString(GameConstants.obstacleConfigUrlKey);
            Debug.Log("Fetching config from: " + url);
            ObservableWWW.Get(url)
                        .Subscribe(
                        r => {
                            string fileName = Path.Combine(Application.persistentDataPath, GameConstants.obstacleFilename);
                            File.WriteAllText(fileName, r);
                            var applied = this.ApplyObstacleConfigFromText(r);

                            if (applied)
                            {
                                // Captures remoteConfigVersion, which is not reassigned after this
                                // point.
                                PlayerPrefs.SetInt(GameConstants.obstacleConfigVersion, remoteConfigVersion);
                            }

                        },
                        er => { Debug.LogException(er); }
                    );
        }

    }

    private string LoadFromFile(string filename)
    {
        string filePath = Path.Combine(Application.persistentDataPath, filename);
        // A missing file gives null, which callers treat the same as empty content.
        if (!File.Exists(filePath)) return null;

        return File.ReadAllText(filePath);
    }

    private bool ApplyConfigFromText(string text)
    {
        var confData = JsonConvert.DeserializeObject<ConfigData>(text);

        if (Debug.isDebugBuild) Debug.LogWarning("Fetched remote config: " + confData);

        // A null result leaves Current unchanged and returns false. Malformed JSON throws from
        // DeserializeObject instead.
        if (confData != null)
        {
            ConfigData.Current = confData;
            return true;
        }

        return false;
    }

    private bool ApplyObstacleConfigFromText(string text)
    {
        var confData = JsonConvert.DeserializeObject<ObstaclesConfig>(text);

        if (Debug.isDebugBuild) Debug.LogWarning("Fetched remote config: " + confData);

        if (confData != null)
        {
            ObstaclesConfig.Current = confData;
            return true;
        }

        return false;
    }

}
