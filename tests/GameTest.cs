/*
 * Sets up each game test with its own temporary save folder, cleared ad and remote-settings
 * variables, and a seeded random state, and gives tests helpers to drive the game and read its
 * state. The constructor points PERSISTENT_DATA_PATH at the fresh folder before any Start call.
 * Dispose clears the variables, resets the static movement speed and deletes the folder.
 * ServeRemoteConfig pairs a loopback HTTP server with a remote.json that names its URLs, so a
 * later Start can download config from it. Parallel runs are turned off because tests share static
 * game state and process-wide environment variables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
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
        // Clearing ADS and REMOTE_SETTINGS means a test runs without an ads mode or remote
        // settings unless it sets them itself.
        Environment.SetEnvironmentVariable("ADS", null);
        Environment.SetEnvironmentVariable("REMOTE_SETTINGS", null);
    }

    /// <summary>Starts the game. With seed 1 the first level can be run through in one hold; with seed 8
    /// the ball passes the first checkpoint and dies on the next obstacle.</summary>
    protected static string Start(int seed = 1)
    {
        // Seeding Unity's random generator before GameHost.Start fixes the course, so the same
        // seed gives the same layout.
        UnityEngine.Random.InitState(seed);
        return GameHost.Start();
    }

    protected static string Run(params string[] lines)
    {
        // Only the screen after the last line is returned; with no lines the result is null.
        string screen = null;
        foreach (var line in lines)
        {
            screen = GameHost.Run(line);
        }
        return screen;
    }

    protected static GameData Data => GameData.Instance;
    protected static bool PlayerAlive => PlayerControl.Instance.transform.GetChild(0).gameObject.activeSelf;
    protected static T Shown<T>() where T : Object => Object.FindObjectsOfType<T>().FirstOrDefault();

    protected static GameObject[] Active(string prefix) => Object.FindObjectsOfType<Transform>()
        .Where(t => t.name.StartsWith(prefix) && t.name.EndsWith("(Clone)")).Select(t => t.gameObject).ToArray();

    protected static void SetAds(string mode) => Environment.SetEnvironmentVariable("ADS", mode);

    /// <summary>Serves the files on 127.0.0.1 and writes the remote settings that point the game at them.</summary>
    protected HttpListener ServeRemoteConfig(int version, string config, string obstacles)
    {
        // Binding port 0 lets the OS pick a free port, and the probe is stopped so that
        // HttpListener can take the same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        var files = new Dictionary<string, string> { ["/config.json"] = config, ["/obstacles.json"] = obstacles };
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    // GetContext blocks until a request arrives and throws HttpListenerException
                    // once the listener is stopped. The catch absorbs that throw, so the loop can
                    // see that IsListening is false and end.
                    var context = listener.GetContext();
                    var body = System.Text.Encoding.UTF8.GetBytes(files[context.Request.Url.AbsolutePath]);
                    context.Response.OutputStream.Write(body);
                    context.Response.Close();
                }
                catch (HttpListenerException)
                {
                }
            }
        }) { IsBackground = true }.Start();
        WriteRemoteSettings(version, url);
        return listener;
    }

    protected void WriteRemoteSettings(int version, string url)
    {
        var file = Path.Combine(dataPath, "remote.json");
        File.WriteAllText(file, $"{{\"PlayerMovementSpeed\": 5, \"ConfigVersion\": {version}, \"configURL\": \"{url}config.json\", " +
            $"\"obstacleConfigVersion\": {version}, \"obstacleConfigURL\": \"{url}obstacles.json\"}}");
        Environment.SetEnvironmentVariable("REMOTE_SETTINGS", file);
    }

    protected static string Resource(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", name + ".json"));

    public void Dispose()
    {
        // The static speed is put back to 4 so that a value set during one test does not carry
        // into the next.
        ConfigData.PlayerMovementSpeed = 4f;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
        Environment.SetEnvironmentVariable("REMOTE_SETTINGS", null);
        Environment.SetEnvironmentVariable("ADS", null);
        Directory.Delete(dataPath, true);
    }
}
