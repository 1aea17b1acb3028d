// Stand-in for the Unity engine (UnityEngine): logging, saved preferences, JSON, resources and
// Unity's remote-settings server (read from the JSON file that REMOTE_SETTINGS names).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public sealed class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();
        /// <summary>
        /// Always true here; Unity gives true only in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => true;

        static void Write(string level, object message)
        {
            if (unityLogger.logEnabled)
            {
                Console.WriteLine(level + message);
            }
        }

        public static void Log(object message) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        /// <summary>
        /// Only the message is printed, without type or stack trace, whereas Unity's LogException
        /// logs the whole exception.
        /// </summary>
        public static void LogException(Exception exception) => Write("Exception: ", exception.Message);
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "the-game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    /// <summary>Kept in a JSON file under Application.persistentDataPath, written at each change.</summary>
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JToken> Read() => File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(FilePath))
            : new Dictionary<string, JToken>();

        static T Get<T>(string key, T defaultValue) => Read().TryGetValue(key, out var value) ? value.ToObject<T>() : defaultValue;

        static void Set(string key, JToken value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs, Formatting.Indented));
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft rules apply, so public properties and dictionaries are written, unlike
        /// Unity's JsonUtility, which writes only serializable fields.
        /// </summary>
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    /// <summary>Loads the files of the Resources folder beside the program, by name without extension.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            var file = Directory.Exists(folder)
                ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            // Whatever T is, the file is read as text, and any T that a TextAsset cannot be cast
            // to gets null, unlike Unity, which loads any asset type.
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = path } as T;
        }
    }

    /// <summary>Unity's remote settings: the keys of the JSON file that REMOTE_SETTINGS names, if any.</summary>
    public static class RemoteSettings
    {
        public static event Action Updated;

        static JObject Values
        {
            get
            {
                var file = Environment.GetEnvironmentVariable("REMOTE_SETTINGS");
                return string.IsNullOrEmpty(file) ? new JObject() : JObject.Parse(File.ReadAllText(file));
            }
        }

        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var value) ? value.ToObject<T>() : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);

        internal static void Reset() => Updated = null;

        internal static void RaiseUpdated()
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("REMOTE_SETTINGS")))
            {
                Updated?.Invoke();
            }
        }
    }
}
