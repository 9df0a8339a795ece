// Stand-in for Unity's engine services (UnityEngine): Time, Input, Application, PlayerPrefs
// (kept in a file under Application.persistentDataPath), Debug, Screen, QualitySettings (its
// level kept with the PlayerPrefs), Cursor, Resources (the host's assets), Physics and GUI.
// Plain: they keep the values set on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        internal static void Advance(float dt) { deltaTime = dt * timeScale; }
        internal static void Reset() { timeScale = 1f; deltaTime = 0f; }
    }

    public enum KeyCode
    {
        None, Tab, Return, Escape, Space, Delete, Comma, Minus, Period,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, LeftControl,
        Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        internal static void NextFrame() { before = now; now = new HashSet<KeyCode>(held); }
        internal static void Clear() { held.Clear(); axes.Clear(); now.Clear(); before.Clear(); }

        static KeyCode Named(string name)
        {
            switch (name)
            {
                case "left ctrl": return KeyCode.LeftControl;
                default: return Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
            }
        }

        public static bool GetKey(KeyCode k) => now.Contains(k);
        public static bool GetKeyDown(KeyCode k) => now.Contains(k) && !before.Contains(k);
        public static bool GetKeyUp(KeyCode k) => !now.Contains(k) && before.Contains(k);
        public static bool GetKey(string name) => GetKey(Named(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Named(name));
        public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => GetKeyUp(KeyCode.Mouse0 + b);
        public static bool anyKeyDown => now.Any(k => !before.Contains(k));
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static Vector2 mouseScrollDelta => new Vector2(0, GetAxis("Mouse ScrollWheel"));
    }

    public enum SystemLanguage { Chinese, ChineseSimplified, English, Finnish, French, German, Japanese, Korean, Russian, Spanish, Swedish }

    public static class Application
    {
        /// <summary>From the setting UNITY_PERSISTENT_DATA_PATH, else a folder under the user's data.</summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") is string p && p != ""
                ? p
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StiltFella");
        public static bool isEditor => false;
        public static bool quitting { get; private set; }
        public static void Quit() { quitting = true; Debug.Log("Application.Quit"); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    prefs = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        static void Set(string key, string value)
        {
            Prefs[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        internal static void Unload() { prefs = null; }
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, "i" + value);
        public static void SetString(string key, string value) => Set(key, "s" + value);
        public static int GetInt(string key, int defaultValue = 0) =>
            Prefs.TryGetValue(key, out var v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Prefs.TryGetValue(key, out var v) && v[0] == 's' ? v.Substring(1) : defaultValue;
    }

    public static class Debug
    {
        /// <summary>What was logged since the last clean slate, for the host to read.</summary>
        public static readonly List<string> log = new List<string>();
        public static void Log(object message)
        {
            log.Add(message?.ToString());
            Console.WriteLine(message);
        }
    }

    public struct Resolution
    {
        public int width, height;
        public override string ToString() => $"{width} x {height}";
    }

    public static class Screen
    {
        public static Resolution[] resolutions = { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };
        public static bool fullScreen = true;
        public static int width = 1920, height = 1080;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
        /// <summary>The engine keeps the level between runs, here with the PlayerPrefs.</summary>
        public static int GetQualityLevel() => PlayerPrefs.GetInt("UnityGraphicsQuality");
        public static void SetQualityLevel(int level) => PlayerPrefs.SetInt("UnityGraphicsQuality", level);
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Resources
    {
        public static Object Load(string path) => Host.assets.TryGetValue(path, out var o) ? o : null;
        public static Object Load(string path, Type type)
        {
            var o = Load(path);
            return o is GameObject go && !typeof(GameObject).IsAssignableFrom(type) ? go.GetComponent(type) : type.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object[] LoadAll(string path, Type type) =>
            Host.assets.Where(p => p.Key.StartsWith(path + "/"))
                .Select(p => Load(p.Key, type)).Where(o => o != null).ToArray();
    }

    public static class Physics
    {
        /// <summary>Pairs of colliders that the physics engine would not let touch.</summary>
        public static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) ignored.Add((a, b)); else ignored.Remove((a, b));
        }
    }

    public static class GUI
    {
        /// <summary>The labels drawn in this frame's OnGUI, for the host to read.</summary>
        public static readonly List<string> shown = new List<string>();
        public static void Label(Rect r, string text) => shown.Add(text);
        public static void Box(Rect r, string text) => shown.Add(text);
    }
}
