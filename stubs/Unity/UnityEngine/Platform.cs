// Stands in for UnityEngine's platform services: Debug, Time, Input, Screen, Application, PlayerPrefs, SystemInfo.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Writes to EngineHost.Log (the player log).</summary>
    public static class Debug
    {
        /// <summary>
        /// Nothing is logged while EngineHost.Log is unset; Unity's Debug.Log always reaches its
        /// log.
        /// </summary>
        public static void Log(object message) => EngineHost.Log?.Invoke(message?.ToString() ?? "Null");
        /// <summary>
        /// Warnings, errors and exceptions only get a text prefix on the same channel; Unity logs
        /// them with their own LogType.
        /// </summary>
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogException(Exception exception) => Log("Exception: " + exception);
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.dt;
        public static int frameCount => Engine.frame;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        public static Vector3 mousePosition => EngineHost.MousePosition;
        public static bool GetKeyDown(KeyCode key) => Engine.KeyDown(key);
    }

    public static class Screen
    {
        public static int width => (int)EngineHost.ScreenSize.x;
        public static int height => (int)EngineHost.ScreenSize.y;
        /// <summary>
        /// Always the whole screen; on devices with cutouts Unity gives a smaller rectangle.
        /// </summary>
        public static Rect safeArea => new Rect(0, 0, width, height);
    }

    public static class Application
    {
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static string identifier => "com.standin.ludo";

        /// <summary>LUDO_DATA_DIR if set, else a folder under the user's local application data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("LUDO_DATA_DIR");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LudoStandIn");
                return Directory.CreateDirectory(p).FullName;
            }
        }

        /// <summary>The stand-in's "Assets" folder, kept inside persistentDataPath.</summary>
        public static string dataPath => Directory.CreateDirectory(Path.Combine(persistentDataPath, "Assets")).FullName;

        /// <summary>
        /// Only logs and sets QuitRequested; Unity's player shuts down.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); EngineHost.QuitRequested = true; }
        /// <summary>
        /// Only logs; Unity opens the URL.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    /// <summary>Kept in persistentDataPath/playerprefs.json, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string file;

        static Dictionary<string, string> D
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (data is null || f != file)
                {
                    file = f;
                    data = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)) : new Dictionary<string, string>();
                }
                return data;
            }
        }

        internal static void Reload() => data = null;
        static void Put(string key, string value) { D[key] = value; Save(); }
        static string Get(string key, string kind) => D.TryGetValue(key, out var v) && v.StartsWith(kind) ? v.Substring(2) : null;

        public static void Save() { if (data is not null) File.WriteAllText(file, JsonSerializer.Serialize(data)); }
        public static void DeleteAll() { D.Clear(); Save(); }
        public static int GetInt(string key, int defaultValue = 0) => Get(key, "i:") is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => Put(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
    }

    public static class SystemInfo
    {
        /// <summary>Made once (a new Guid) and kept in persistentDataPath, so each data folder is its own device.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "device_id");
                if (!File.Exists(f)) File.WriteAllText(f, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(f).Trim();
            }
        }
    }
}
