// Stand-in for UnityEngine's Time, Application, Screen, QualitySettings, SleepTimeout, Debug,
// PlayerPrefs, RuntimePlatform and SendMessageOptions (the engine is not here): plain state; time is
// the game loop's time that EngineHost advances.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double clock, unscaledClock, fixedClock, levelLoadedAt;
        internal static bool inFixed;
        static float delta, unscaledDelta;
        public static float time => (float)(inFixed ? fixedClock : clock);
        public static float deltaTime => inFixed ? fixedDeltaTime : delta;
        public static float unscaledTime => (float)unscaledClock;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float fixedTime => (float)fixedClock;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup => (float)unscaledClock;
        public static float timeSinceLevelLoad => (float)(clock - levelLoadedAt);
        public static int frameCount { get; private set; }

        internal static void Advance(float d)
        {
            unscaledDelta = d; delta = d * timeScale;
            clock += delta; unscaledClock += d; frameCount++;
        }
        internal static void LevelLoaded() => levelLoadedAt = clock;
        internal static void Reset()
        {
            clock = unscaledClock = fixedClock = levelLoadedAt = 0; delta = unscaledDelta = 0; inFixed = false; frameCount = 0;
            fixedDeltaTime = 0.02f; timeScale = 1f;
        }
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".yoyo-game");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string temporaryCachePath => Directory.CreateDirectory(Path.Combine(persistentDataPath, "cache")).FullName;
        /// <summary>
        /// Fixed values in this stub: the platform always reads as Android, isEditor as false and
        /// isMobilePlatform as true, on whatever machine runs it. Unity reports the real platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// OpenURL and Quit only print a line to the console here. Unity opens the link or ends the
        /// application.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);
        public static void Quit() => Console.WriteLine("[Quit]");
    }

    public static class Screen
    {
        public static int width { get; private set; } = 540;
        public static int height { get; private set; } = 960;
        public static float dpi => 320f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
        internal static void Reset() { width = 540; height = 960; sleepTimeout = SleepTimeout.SystemSetting; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.WriteLine("[Exception] " + exception);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static float GetFloat(string key, float defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static void DeleteAll() => prefs.Clear();
        /// <summary>
        /// Does nothing in this stub: preferences live only in the in-memory dictionary and are
        /// gone when the process exits, where Unity writes them to disk.
        /// </summary>
        public static void Save() { }
    }
}
