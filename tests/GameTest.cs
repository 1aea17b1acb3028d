using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the example's own scene, with a fresh save folder and a fixed course.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Directory.CreateTempSubdirectory("game-test").FullName;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("ADS", null);
        Environment.SetEnvironmentVariable("REMOTE_SETTINGS", null);
    }

    /// <summary>Starts the game; with seed 1 the first level's obstacles let the ball through.</summary>
    protected static string Start(int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        return GameHost.Start();
    }

    protected static string Run(params string[] lines) => lines.Select(GameHost.Run).Last();

    protected static GameData Data => GameData.Instance;
    protected static bool PlayerAlive => PlayerControl.Instance.transform.GetChild(0).gameObject.activeSelf;
    protected static T Shown<T>() where T : Object => Object.FindObjectsOfType<T>().FirstOrDefault();
    protected static GameObject[] Active(string prefix) =>
        Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith(prefix) && t.name.EndsWith("(Clone)")).Select(t => t.gameObject).ToArray();

    public void Dispose()
    {
        ConfigData.PlayerMovementSpeed = 4f;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
        Directory.Delete(dataPath, true);
    }
}
