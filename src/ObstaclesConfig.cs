/*
 * Keeps a shared obstacle config list behind a static instance and finds an entry by id, returning
 * null when none matches.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using I2.Loc;

public class ObstacesConfigData
{
    public List<ObstacleConfig> obstacles = new List<ObstacleConfig>();
}

public class ObstaclesConfig 
{
    public static ObstaclesConfig Current = new ObstaclesConfig();
    public ObstacesConfigData Obstacles = new ObstacesConfigData();

    internal static ObstacleConfig Get(string name)
    {
        return Current.Obstacles.obstacles.Find(f => f.id == name);
    }
}
