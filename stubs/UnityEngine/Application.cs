// Stand-in for the Unity engine: Application, Debug, Screen, Input, PlayerPrefs, Time, the small enums
// (KeyCode, LogType, NetworkReachability) and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        // The network is always there (the game's server is reached through GAME_SERVER_HOST).
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        // The program's directory.
        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
        }

        /// <summary>
        /// Starts at 30 in this stub, where Unity starts at -1, the platform's default rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = 30;

        // Sends OnApplicationQuit, saves PlayerPrefs and ends PlayerLoop.Run.
        public static void Quit()
        {
            if (PlayerLoop.Quit) return;
            PlayerLoop.SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
            PlayerLoop.quitRequested = true;
        }

        // The scene is built at the start of the next frame; the operation is done after that.
        public static AsyncOperation LoadLevelAsync(string name)
        {
            return PlayerLoop.QueueSceneLoad(name);
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers != null) handlers(condition, stackTrace, type);
        }

        internal static void ClearLogHandlers() { logMessageReceived = null; }
    }

    public static class Debug
    {
        [ThreadStatic] static bool inHandler;

        public static void Log(object message) { Write(LogType.Log, Text(message), ""); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), ""); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), Environment.StackTrace); }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args), "");
        }

        /// <summary>
        /// Internal in this stub, unlike Unity's public Debug.LogException, so game code cannot
        /// call it.
        /// </summary>
        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? "");
        }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        // Prints with the level, then tells Application.logMessageReceived (not from inside a handler).
        static void Write(LogType type, string condition, string stackTrace)
        {
            string line = "[" + type + "] " + condition;
            if (type == LogType.Exception) line += Environment.NewLine + stackTrace;
            Console.WriteLine(line);
            if (inHandler) return;
            inHandler = true;
            try { Application.Raise(condition, stackTrace, type); }
            catch (Exception e) { Console.WriteLine("[Exception] in a log handler: " + e); }
            finally { inHandler = false; }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A plain stored value in this stub: setting it changes nothing, while in Unity it sets
        /// how long the device waits before the screen dims.
        /// </summary>
        public static int sleepTimeout { get; set; }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        // True during the frame after PlayerLoop.PressKey(key).
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
    }

    public static class Time
    {
        internal static double gameTime, realTime;
        internal static float delta;
        static float scale = 1f;

        public static float time { get { return (float)gameTime; } }
        public static float deltaTime { get { return delta; } }
        public static float realtimeSinceStartup { get { return (float)realTime; } }
        internal static int frameCount;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }
    }

    // Values in memory; the JSON file at PlayerLoop.PrefsPath is read on first use (again after
    // PlayerLoop.Reset) and written by Save and on quit.
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;

        public static void SetInt(string key, int value) { Set(key, value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static string GetString(string key) { return Get(key, ""); }

        public static bool HasKey(string key)
        {
            lock (gate) return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (gate) Values.Remove(key);
        }

        public static void DeleteAll()
        {
            lock (gate) Values.Clear();
        }

        public static void Save()
        {
            lock (gate)
            {
                var file = new Dictionary<string, Dictionary<string, object>>
                {
                    ["int"] = new Dictionary<string, object>(),
                    ["float"] = new Dictionary<string, object>(),
                    ["string"] = new Dictionary<string, object>(),
                };
                foreach (var pair in Values)
                    file[pair.Value is int ? "int" : pair.Value is float ? "float" : "string"][pair.Key] = pair.Value;
                string path = PlayerLoop.PrefsPath;
                string dir = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                File.WriteAllText(path, JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true }));
            }
        }

        // Forget the values in memory: the next use reads the file again.
        internal static void Unload()
        {
            lock (gate) values = null;
        }

        static void Set(string key, object value)
        {
            lock (gate) Values[key] = value;
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (gate) return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null) values = Load(PlayerLoop.PrefsPath);
                return values;
            }
        }

        static Dictionary<string, object> Load(string path)
        {
            var result = new Dictionary<string, object>();
            if (!File.Exists(path)) return result;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (JsonProperty kind in doc.RootElement.EnumerateObject())
                        foreach (JsonProperty p in kind.Value.EnumerateObject())
                        {
                            if (kind.Name == "int") result[p.Name] = p.Value.GetInt32();
                            else if (kind.Name == "float") result[p.Name] = p.Value.GetSingle();
                            else result[p.Name] = p.Value.GetString();
                        }
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
            {
                Debug.LogWarning("PlayerPrefs: unreadable file " + path + ": " + e.Message);
            }
            return result;
        }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2,
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
