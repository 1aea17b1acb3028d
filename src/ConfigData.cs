/*
 * Holds the level configuration deserialized from JSON. ConfigManager swaps in the static Current
 * instance, and remote settings can override the static movement speed. GetObstaclesForLevel turns
 * obstacle chances into a list of entries sized from checkpointsNumber. GetLevelConfigData finds a
 * level by id and falls back to the last entry past the end of the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigData
{
    public static ConfigData Current = new ConfigData();
    public LevelsConfigData levelsConfigData;

    public static float PlayerMovementSpeed = 4f;

    public ConfigData()
    {
        levelsConfigData = new LevelsConfigData();
    }

    public class LevelsConfigData
    {
        public List<LevelConfigData> levelsConfigList;
    }

    public class LevelConfigData
    {
        public int levelId;
        public int skinId;
        public int checkpointsNumber;
        public List<ObstacleData> obstaclesConfigList;

        /// <summary>
        /// Each obstacle with chance above 0 adds floor(chance/100 × checkpointsNumber) copies,
        /// with a minimum of one. Any shortfall is filled with the highest-chance obstacle. For
        /// example, 10 checkpoints with chances 50 and 25 give 5 + 2 = 7 entries, then 3 more of
        /// the first. The minimum of one can push the total past checkpointsNumber. If no chance is
        /// positive, indexing [0] throws.
        /// </summary>
        public List<ObstacleData> GetObstaclesForLevel()
        {
            List<ObstacleData> r = new List<ObstacleData>();

            var obstaclesWithChance = obstaclesConfigList.FindAll(x => x.chance > 0);
            var maxChanceObstacle = obstaclesWithChance[0];

            foreach (var item in obstaclesWithChance)
            {

                // A strict comparison, so on a tie the earlier obstacle stays the filler.
                if (item.chance > maxChanceObstacle.chance)
                    maxChanceObstacle = item;


                var i = (int)(((float)item.chance / 100) * checkpointsNumber);
                if (i == 0)
                {
                    i = 1;
                }

                for (var j = 0; j < i; j++)
                {
                    var oData = new ObstacleData();
                    oData.obstacleId = item.obstacleId;
                    oData.chance = item.chance;

                    r.Add(oData);
                }

            }

            if (r.Count < checkpointsNumber)
            {
                var diff = checkpointsNumber - r.Count;
                for (var i = 0; i < diff; i++)
                {
                    var oData = new ObstacleData();
                    oData.obstacleId = maxChanceObstacle.obstacleId;
                    oData.chance = maxChanceObstacle.chance;
                    r.Add(oData);
                }
            }

            return r;
        }
    }

    public class ObstacleData
    {
        public int obstacleId; //id препятствия
        public int chance; //шанс появления на уровне.
    }

    public static LevelConfigData GetLevelConfigData(int levelId)
    {
        var confData = ConfigData.Current;

        // A levelId above the list count returns the last entry, so later levels repeat it.
        // Otherwise the lookup is by levelId and yields null when nothing matches.
        if (levelId > confData.levelsConfigData.levelsConfigList.Count)
        {
            return confData.levelsConfigData.levelsConfigList[confData.levelsConfigData.levelsConfigList.Count - 1];
        }

        LevelConfigData r = confData.levelsConfigData.levelsConfigList.Find(x => x.levelId == levelId);
        return r;
    }
}
