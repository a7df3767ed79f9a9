// Stand-in for the Unity engine (UnityEngine): Time on the stand-in's simulated clock, Application (scene
// loading through StandIn.Engine), Screen, Input fed by the Player, PlayerPrefs kept in a file, Debug to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => Engine.Now;
        public static float deltaTime => Engine.DeltaTime;
        public static float realtimeSinceStartup => Engine.RealNow;
        public static float timeSinceLevelLoad => Engine.Now - Engine.LevelLoadTime;
        public static int frameCount => Engine.FrameCount;
        public static float timeScale { get { return Engine.TimeScale; } set { Engine.TimeScale = value; } }
    }

    public static partial class Application
    {
        public static void LoadLevel(string name) => Engine.RequestScene(name);
        public static void LoadLevel(int index) => Engine.RequestScene(SceneName(index));
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.RequestScene(name, op);
            return op;
        }
        public static AsyncOperation LoadLevelAsync(int index) => LoadLevelAsync(SceneName(index));
        static string SceneName(int index) => index >= 0 && index < Engine.SceneOrder.Count ? Engine.SceneOrder[index] : "#" + index;

        public static string loadedLevelName => Engine.LoadedScene;
        public static int loadedLevel => Engine.LoadedSceneIndex;

        public static void Quit()
        {
            Console.WriteLine("[engine] Application.Quit");
            Engine.CallOnAll("OnApplicationQuit", null, false);
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// Only prints the URL to the console, where Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[engine] OpenURL " + url);
        /// <summary>
        /// Prints the call to the console instead of running the function in the page's JavaScript,
        /// as the Unity web player does.
        /// </summary>
        public static void ExternalCall(string functionName, params object[] args) =>
            Console.WriteLine("[engine] ExternalCall " + functionName + "(" + string.Join(", ", args.Select(a => a?.ToString() ?? "null")) + ")");
        /// <summary>
        /// Prints the script to the console instead of evaluating it in the page, as the Unity web
        /// player does.
        /// </summary>
        public static void ExternalEval(string script) => Console.WriteLine("[engine] ExternalEval " + script);

        public static bool isPlaying => true;
        public static string persistentDataPath => Engine.PersistentDataPath;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public static class Screen
    {
        public static int width => Engine.ScreenWidth;
        public static int height => Engine.ScreenHeight;
        /// <summary>
        /// refreshRate is always 60 here, whatever the display reports in Unity.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = Engine.ScreenWidth, height = Engine.ScreenHeight, refreshRate = 60 };
        public static int sleepTimeout { get; set; } = -2;
        /// <summary>
        /// Always 132 here, where Unity reports the dpi of the device's screen.
        /// </summary>
        public static float dpi => 132f;
    }

    /// <summary>Keys, mouse and finger as the Player feeds them: a key pressed is down for one frame and up the next.</summary>
    public static partial class Input
    {
        static readonly List<string> queuedKeys = new List<string>();
        static readonly HashSet<string> keysDown = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<string> keysUp = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static readonly List<int> queuedButtons = new List<int>();
        static readonly HashSet<int> buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();

        public static Vector3 mousePosition { get; internal set; }

        internal static void QueueKey(string key) => queuedKeys.Add(key);
        internal static void QueueClick(int button, Vector3 position) { queuedButtons.Add(button); mousePosition = position; }

        internal static void BeginFrame()
        {
            keysUp.Clear(); keysUp.UnionWith(keysDown);
            keysDown.Clear(); keysDown.UnionWith(queuedKeys);
            keysUp.ExceptWith(keysDown);
            queuedKeys.Clear();
            // A click of the first button is also a finger: down this frame, lifted the next.
            if (touchList.Length > 0 && touchList[0].phase == TouchPhase.Began) touchList = new[] { new Touch { position = touchList[0].position, phase = TouchPhase.Ended, tapCount = 1 } };
            else touchList = new Touch[0];
            // Unity on a desktop reports no touches for mouse clicks, so touchCount can be 1 here
            // where it would be 0 there.
            if (queuedButtons.Contains(0)) touchList = new[] { new Touch { position = new Vector2(mousePosition.x, mousePosition.y), phase = TouchPhase.Began, tapCount = 1 } };
            buttonsUp.Clear(); buttonsUp.UnionWith(buttonsDown);
            buttonsDown.Clear(); buttonsDown.UnionWith(queuedButtons);
            buttonsUp.ExceptWith(buttonsDown);
            queuedButtons.Clear();
        }
        internal static void EndFrame() { }
        internal static void Clear()
        {
            queuedKeys.Clear(); keysDown.Clear(); keysUp.Clear();
            queuedButtons.Clear(); buttonsDown.Clear(); buttonsUp.Clear();
            touchList = new Touch[0];
        }

        static string Key(string name) => name.Replace(" ", "");
        public static bool GetKeyDown(string name) => keysDown.Contains(Key(name));
        /// <summary>
        /// Reads the same set as GetKeyDown, and a key stays in that set for one frame only, so
        /// GetKey is true only on the frame of the press, not for as long as the key is held, as in
        /// Unity.
        /// </summary>
        public static bool GetKey(string name) => keysDown.Contains(Key(name));
        public static bool GetKeyUp(string name) => keysUp.Contains(Key(name));
        public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => buttonsUp.Contains(button);
        /// <summary>
        /// Always 0 here, where Unity gives the axis value from the input manager's keys, sticks or
        /// mouse.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        static Touch[] touchList = new Touch[0];
        public static int touchCount => touchList.Length;
    }

    /// <summary>PlayerPrefs kept in a JSON file (StandIn.Engine.PlayerPrefsPath), written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string filePath;

        internal static string FilePath
        {
            get { return filePath ?? (filePath = Path.Combine(Engine.TempRoot, "playerprefs.json")); }
            set { filePath = value; values = null; }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    var stored = JsonConvert.DeserializeObject<Dictionary<string, string[]>>(File.ReadAllText(FilePath));
                    foreach (var kv in stored ?? new Dictionary<string, string[]>())
                    {
                        string type = kv.Value[0], v = kv.Value[1];
                        values[kv.Key] = type == "int" ? int.Parse(v) : type == "float" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
                    }
                }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            var stored = Values.ToDictionary(kv => kv.Key, kv => kv.Value is int i ? new[] { "int", i.ToString() }
                : kv.Value is float f ? new[] { "float", f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) }
                : new[] { "string", (string)kv.Value });
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(stored, Formatting.Indented));
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    /// <summary>Debug: messages to the console (errors marked), and to the callbacks that Application registers.</summary>
    public static partial class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// The context is ignored, where the Unity Editor uses it to highlight that object when the
        /// message is clicked.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception)
        {
            string message = exception.GetType().FullName + ": " + exception.Message;
            for (Exception inner = exception.InnerException; inner != null; inner = inner.InnerException)
                message += " ---> " + inner.GetType().FullName + ": " + inner.Message;
            Exception innermost = exception;
            while (innermost.InnerException != null) innermost = innermost.InnerException;
            Write(LogType.Exception, message, innermost == exception ? exception.StackTrace : innermost.StackTrace + Environment.NewLine + "  (rethrown)" + Environment.NewLine + exception.StackTrace);
        }
        public static void LogException(Exception exception, Object context) => LogException(exception);
        /// <summary>
        /// Draws nothing, where Unity draws these lines in the Editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }

        static void Write(LogType type, object message) => Write(type, message?.ToString() ?? "Null", null);

        static void Write(LogType type, string message, string stackTrace)
        {
            string condition = message;
            string mark = type == LogType.Error ? "ERROR " : type == LogType.Warning ? "WARNING " : type == LogType.Exception ? "EXCEPTION " : "";
            if (type == LogType.Exception && stackTrace != null)
            {
                // The frames of the reflection call that ran the message say nothing about the fault.
                var frames = stackTrace.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => !l.TrimStart().StartsWith("at System.Reflection."));
                message += Environment.NewLine + string.Join(Environment.NewLine, frames);
            }
            Console.WriteLine(mark + message);
            Engine.LogWritten?.Invoke(condition, stackTrace ?? "", (int)type);
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => Environment.StackTrace;
    }
}
