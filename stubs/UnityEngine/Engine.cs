// Stand-in for UnityEngine: Debug, Application, Screen, Input, PlayerPrefs and the other engine services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

    public interface ILogger { bool logEnabled { get; set; } void Log(object message); }
    class ConsoleLogger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public void Log(object message) { Debug.Log(message); }
    }

    public static partial class Debug
    {
        static readonly ConsoleLogger logger0 = new ConsoleLogger();
        public static ILogger logger { get { return logger0; } }
        public static bool isDebugBuild { get { return false; } }
        /// <summary>Where the log goes (standard output unless the host or a test says otherwise).</summary>
        public static TextWriter Out { get; set; } = Console.Out;
        /// <summary>Where errors and exceptions go (standard error unless said otherwise).</summary>
        public static TextWriter ErrorOut { get; set; } = Console.Error;

        static void Write(LogType type, object message)
        {
            if (!logger0.logEnabled && (type == LogType.Log || type == LogType.Warning)) return;
            var text = message == null ? "Null" : message.ToString();
            var line = type == LogType.Log ? text : type + ": " + text;
            lock (logger0) (type == LogType.Log || type == LogType.Warning ? Out : ErrorOut).WriteLine(line);
            Application.RaiseLog(text, type);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
    }

    public static partial class Application
    {
        static string dataFolder;
        /// <summary>The data folder (a setting): GAME_DATA_DIR, else a folder "data" beside the program. Tests set it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataFolder == null) dataFolder = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(AppContext.BaseDirectory, "data");
                Directory.CreateDirectory(dataFolder);
                return dataFolder;
            }
            set { dataFolder = value; PlayerPrefs.Reload(); }
        }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isPlaying { get { return true; } }
        public static string version { get; set; } = "1.0.0";
        public static int targetFrameRate { get; set; } = 30;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static string loadedLevelName { get { return PlayerLoop.ActiveScene; } }
        public static event Action<string, string, LogType> logMessageReceived;
        internal static void RaiseLog(string text, LogType type) { logMessageReceived?.Invoke(text, "", type); }
        /// <summary>URLs the game asked to open (no browser here).</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        public static void Quit() { QuitRequested = true; }
        public static bool QuitRequested { get; private set; }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
    }

    public static partial class Screen
    {
        public static int width { get; set; } = 1136;
        public static int height { get; set; } = 640;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Caching
    {
        public static bool CleanCache() { return true; }
    }

    public static class SystemInfo
    {
        public static bool supportsVibration { get { return true; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323 }

    /// <summary>Input state: set by the host or a test (a press lasts until the frame ends).</summary>
    public static partial class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
        static readonly bool[] mouse = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static List<Touch> Touches { get; } = new List<Touch>();
        public static int touchCount { get { return Touches.Count; } }
        public static Touch GetTouch(int i) { return Touches[i]; }
        public static Touch[] touches { get { return Touches.ToArray(); } }

        public static float GetAxis(string name) { return axes.TryGetValue(name, out var v) ? v : 0f; }
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static bool GetButton(string name) { return buttons.Contains(name); }
        public static bool GetButtonDown(string name) { return buttonsDown.Contains(name); }
        public static bool GetButtonUp(string name) { return buttonsUp.Contains(name); }
        public static bool GetMouseButtonDown(int b) { return mouseDown[b]; }
        public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }

        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetButton(string name, bool down)
        {
            if (down && buttons.Add(name)) buttonsDown.Add(name);
            if (!down && buttons.Remove(name)) buttonsUp.Add(name);
        }
        public static void SetMouseButton(int b, bool down)
        {
            if (down && !mouse[b]) mouseDown[b] = true;
            if (!down && mouse[b]) mouseUp[b] = true;
            mouse[b] = down;
        }
        internal static void EndFrame()
        {
            buttonsDown.Clear(); buttonsUp.Clear(); keysDown.Clear();
            Array.Clear(mouseDown, 0, 3); Array.Clear(mouseUp, 0, 3);
        }
        internal static void Reset()
        {
            axes.Clear(); buttons.Clear(); keys.Clear(); Touches.Clear(); Array.Clear(mouse, 0, 3); EndFrame();
        }
    }

    /// <summary>PlayerPrefs: kept in a file in the data folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    var j = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(FilePath));
                    foreach (var p in j.Properties())
                        values[p.Name] = p.Value.Type == Newtonsoft.Json.Linq.JTokenType.Integer ? (object)(int)p.Value
                            : p.Value.Type == Newtonsoft.Json.Linq.JTokenType.Float ? (object)(float)p.Value : (string)p.Value;
                }
                return values;
            }
        }
        internal static void Reload() { values = null; }
        static void Put(string key, object v) { Values[key] = v; Save(); }
        public static void Save() { File.WriteAllText(FilePath, Newtonsoft.Json.JsonConvert.SerializeObject(Values)); }
        public static void SetInt(string key, int value) { Put(key, value); }
        public static void SetFloat(string key, float value) { Put(key, value); }
        public static void SetString(string key, string value) { Put(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }
}
