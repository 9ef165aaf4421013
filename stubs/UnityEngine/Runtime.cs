// Stand-in for Unity's runtime statics: Debug (to the console), Time (the simulated clock),
// Application, PlayerPrefs (a file in persistentDataPath), Screen, Input, SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Debug
    {
        static void Write(LogType type, string message)
        {
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + message);
            Application.RaiseLog(message, type == LogType.Log ? "" : Environment.StackTrace, type);
        }
        public static void Log(object message) { Write(LogType.Log, Convert.ToString(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, Convert.ToString(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, Convert.ToString(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.ToString()); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            unscaledTime += step;
            time += deltaTime;
            frameCount++;
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string message, string stack, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(message, stack, type);
        }

        /// <summary>Folder for saved data: $GAME_DATA_PATH, else a folder under the temp directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>Read-only data shipped with the program: the StreamingAssets folder beside it.</summary>
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// Always Android, whatever machine runs it, unlike Unity, which reports the real platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } } // the game's platform
        /// <summary>
        /// Always reports a local network connection, unlike Unity, which reports the real
        /// connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static bool isLoadingLevel { get { return SceneManagement.SceneManager.IsLoading; } }
        public static bool isQuitting { get; private set; }
        public static void Quit()
        {
            isQuitting = true;
            // Unlike Unity, which closes the player, this only sets isQuitting and sends
            // OnApplicationQuit to every MonoBehaviour.
            foreach (GameObject go in GameObject.All.ToArray())
                foreach (MonoBehaviour mb in go.Components.OfType<MonoBehaviour>().ToArray())
                    PlayerLoop.CallMessage(mb, "OnApplicationQuit", null);
        }
        /// <summary>
        /// Only logs the link, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) _values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                        }
                }
                return _values;
            }
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
        }
        /// <summary>
        /// Each set writes the whole file at once, unlike Unity, which writes to disk on Save or on
        /// quit.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v; int r; return Values.TryGetValue(key, out v) && int.TryParse(v, out r) ? r : defaultValue; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        /// <summary>
        /// The fullscreen flag is ignored here.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32 }

    /// <summary>Input with nothing pressed; a test or the start may press a key for one frame (PressKey).</summary>
    public static class Input
    {
        static KeyCode _key;
        static int _downFrame = -2;
        public static Vector3 mousePosition { get; set; }
        /// <summary>The key goes down in the next frame and up in the frame after.</summary>
        public static void PressKey(KeyCode key) { _key = key; _downFrame = Time.frameCount; }
        public static bool GetKeyDown(KeyCode key) { return key == _key && Time.frameCount == _downFrame; }
        public static bool GetKeyUp(KeyCode key) { return key == _key && Time.frameCount == _downFrame + 1; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed 4096, unlike Unity, which reports the device's memory.
        /// </summary>
        public static int systemMemorySize { get { return 4096; } }
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
        /// <summary>
        /// A fixed "PC", unlike Unity, which reports the device model.
        /// </summary>
        public static string deviceModel { get { return "PC"; } }
        public static string processorType { get { return Environment.ProcessorCount + " cores"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }
}
