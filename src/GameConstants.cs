/*
 * Keys and file names for ConfigManager: remote settings keys for URLs, versions and movement
 * speed, plus the cache file names in persistentDataPath.
 */
using UnityEngine;

public static class GameConstants
{
    public static string configUrlKey = "configURL";
    public static string obstacleConfigUrlKey = "obstacleConfigURL";
    public static string filename = "LuckyStepConfig.json";
    public static string obstacleFilename = "LuckyStepObstacleConfig.json";
    public static string ConfigVersionKey = "ConfigVersion";
    public static string obstacleConfigVersion = "obstacleConfigVersion";

    public static string PlayerMovementSpeedKey = "PlayerMovementSpeed";
}
