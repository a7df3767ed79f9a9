// Stand-in for the Unity engine: the runtime that plays the engine's part. It keeps the scene's objects,
// runs the frame loop on simulated time (Awake, OnEnable, Start, Update, LateUpdate, coroutines, Invoke,
// Destroy at the end of the frame, scene swaps) and builds scenes from a table of scene name -> the
// project's MonoBehaviours that the scene's root objects carry. The Player and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static partial class Engine
    {
        /// <summary>Simulated seconds per frame.</summary>
        public static float FrameStep = 1f / 30f;

        /// <summary>
        /// The scenes: scene name -> its root objects. An entry is "Type" (a root object named Type carrying
        /// that MonoBehaviour) or "Object name=TypeA+TypeB"; a type may carry the values that the scene's
        /// inspector set on it: "Type{field=value;field2=value}". Types are looked up by name when the scene
        /// loads; a type not in the build is logged and skipped.
        /// </summary>
        public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>();
        /// <summary>Scene names in build order, for Application.LoadLevel(index).</summary>
        public static readonly List<string> SceneOrder = new List<string>();

        public static void AddScene(string name, params string[] roots)
        {
            if (!Scenes.ContainsKey(name)) SceneOrder.Add(name);
            Scenes[name] = roots;
        }

        // ---- clock ----
        public static int FrameCount { get; private set; }
        public static float Now { get; private set; }          // Time.time
        public static float RealNow { get; private set; }      // Time.realtimeSinceStartup
        public static float DeltaTime { get; private set; }
        public static float TimeScale = 1f;
        public static float LevelLoadTime { get; private set; }

        public static string LoadedScene { get; private set; } = "";
        public static int LoadedSceneIndex { get; private set; } = -1;
        public static bool QuitRequested { get; internal set; }
        internal static bool Building;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static string pendingScene;
        static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();

        internal enum Wait { NextFrame, Seconds, EndOfFrame, Until }

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float at, repeat;
            public bool cancelled;
        }

        /// <summary>Back to an empty world at time 0: every object gone, no scene, nothing scheduled.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (ReferenceEquals(go.transform.parentTransform, null)) DestroyTree(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); pendingOps.Clear();
            pendingScene = null;
            FrameCount = 0; Now = 0; RealNow = 0; DeltaTime = 0; TimeScale = 1f; LevelLoadTime = 0;
            LoadedScene = ""; LoadedSceneIndex = -1; QuitRequested = false; Building = false;
            Resources.ClearCache();
            Input.Clear();
        }

        // ---- registry ----

        internal static void Register(GameObject go) => objects.Add(go);
        internal static void Register(MonoBehaviour mb)
        {
            if (!mb.gameObject.isAsset) behaviours.Add(mb);
        }
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed).ToArray();

        /// <summary>The scene's root objects (no parent), in creation order.</summary>
        public static GameObject[] Roots() => objects.Where(g => !g.destroyed && ReferenceEquals(g.transform.parentTransform, null)).ToArray();

        // ---- scenes ----

        /// <summary>Called with the scene's name each time a scene has been loaded.</summary>
        public static event Action<string> SceneLoaded;

        /// <summary>Asks for a scene; it is swapped in at the end of the current frame.</summary>
        public static void RequestScene(string name) { pendingScene = name; }
        internal static void RequestScene(string name, AsyncOperation op) { pendingScene = name; pendingOps.Add(op); }

        /// <summary>Swaps in a scene now: what the engine does at the end of a frame after LoadLevel.</summary>
        public static bool LoadScene(string name)
        {
            if (!Scenes.TryGetValue(name, out string[] entries))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it is not in the Player's scene table");
                return false;
            }
            Console.WriteLine("[engine] loading scene " + name);
            foreach (GameObject root in Roots())
                if (!root.keepOnLoad) DestroyTree(root);
            LoadedScene = name;
            LoadedSceneIndex = SceneOrder.IndexOf(name);
            LevelLoadTime = Now;

            var roots = new List<GameObject>();
            Building = true;
            try
            {
                foreach (string entry in entries)
                {
                    string objectName = InspectorValues.TypeName(entry), typeNames = entry;
                    int eq = entry.IndexOf('=');
                    if (eq >= 0 && (entry.IndexOf('{') < 0 || eq < entry.IndexOf('{'))) { objectName = entry.Substring(0, eq).Trim(); typeNames = entry.Substring(eq + 1); }
                    else eq = -1;
                    var types = new List<KeyValuePair<Type, string>>();
                    foreach (string typeSpec in typeNames.Split('+').Select(s => s.Trim()).Where(s => s.Length > 0))
                    {
                        string typeName = InspectorValues.TypeName(typeSpec);
                        Type t = FindType(typeName, typeof(Component));
                        if (t == null) Console.WriteLine("[engine] scene " + name + ": no class " + typeName + " in the build, skipped");
                        else types.Add(new KeyValuePair<Type, string>(t, typeSpec));
                    }
                    if (types.Count == 0 && eq < 0) continue;
                    var go = new GameObject(objectName);
                    // A scene's "Main Camera" carries the MainCamera tag, as the engine's default camera does.
                    if (objectName == "Main Camera") go.tag = "MainCamera";
                    foreach (var t in types) InspectorValues.Set(go.AddComponent(t.Key), t.Value);
                    roots.Add(go);
                }
                foreach (GameObject go in roots) Serialization.FillBlanks(go);
            }
            finally { Building = false; }
            foreach (GameObject go in roots)
            {
                var scripts = go.components.OfType<MonoBehaviour>().Select(mb => mb.GetType().Name).ToArray();
                if (scripts.Length > 0) Console.WriteLine("[engine] " + go.name + ": Awake " + string.Join(", ", scripts));
                ActivateTree(go);
            }
            Console.WriteLine("[engine] scene " + name + " loaded");
            SceneLoaded?.Invoke(name);
            return true;
        }

        // ---- activation and messages ----

        static void ActivateTree(GameObject root)
        {
            foreach (GameObject g in root.Tree().ToArray())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray()) Activate(c);
        }

        /// <summary>Awake (once) and OnEnable for a script on an active object.</summary>
        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || mb.gameObject.isAsset) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, "Awake");
            }
            if (mb.enabled && !mb.enableCalled && mb.gameObject.activeInHierarchy && !mb.destroyed)
            {
                mb.enableCalled = true;
                Messages.Call(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.enableCalled) return;
            mb.enableCalled = false;
            Messages.Call(mb, "OnDisable");
        }

        /// <summary>Runs a change of activation or parenting below <paramref name="go"/> and calls the messages it causes.</summary>
        internal static void ChangeActivation(GameObject go, Action change)
        {
            if (go == null || go.isAsset) { change(); return; }
            var before = go.Tree().Select(g => new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy)).ToArray();
            change();
            if (Building) return;
            foreach (var kv in before)
            {
                bool now = kv.Key.activeInHierarchy;
                if (now == kv.Value) continue;
                foreach (Component c in kv.Key.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (now) Activate(mb);
                    else
                    {
                        Deactivate(mb);
                        StopCoroutines(mb, x => true);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || Building || ReferenceEquals(mb.gameObject, null) || mb.gameObject.isAsset) return;
            if (!mb.gameObject.activeInHierarchy || !mb.awoken) return;
            if (mb.enabled) Activate(mb);
            else Deactivate(mb);
        }

        // ---- destroying ----

        internal static void QueueDestroy(Object obj, float delay) => destroyQueue.Add(new KeyValuePair<Object, float>(obj, Now + delay));

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go) { DestroyTree(go); return; }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
                return;
            }
            if (obj is Component c)
            {
                if (c is MonoBehaviour mb) EndBehaviour(mb);
                c.gameObject?.components.Remove(c);
                c.destroyed = true;
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            GameObject[] tree = go.Tree().ToArray();
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb) EndBehaviour(mb);
            go.transform.parentTransform?.children.Remove(go.transform);
            go.transform.parentTransform = null;
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            Deactivate(mb);
            if (mb.awoken) Messages.Call(mb, "OnDestroy");
            mb.destroyed = true;
            StopCoroutines(mb, c => true);
            CancelInvokes(mb, null);
            behaviours.Remove(mb);
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = mb, method = method, at = Now + Math.Max(0f, delay), repeat = repeat });
        }
        internal static void CancelInvokes(MonoBehaviour mb, string method)
        {
            foreach (InvokeEntry e in invokes)
                if (ReferenceEquals(e.owner, mb) && (method == null || e.method == method)) e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method) =>
            invokes.Any(e => !e.cancelled && ReferenceEquals(e.owner, mb) && (method == null || e.method == method));

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled || e.at > Now) continue;
                if (!Object.Alive(e.owner)) { e.cancelled = true; continue; }
                if (e.repeat > 0f) e.at += e.repeat; else e.cancelled = true;
                if (!Messages.Call(e.owner, e.method))
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, mb) && which(c)) c.done = true;
            coroutines.RemoveAll(c => c.done);
        }

        static void Step(Coroutine c)
        {
            if (c.done) return;
            object current;
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
                current = c.routine.Current;
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
                return;
            }
            c.scheduledFrame = FrameCount;
            c.until = null;
            c.waitingOn = current;
            switch (current)
            {
                case WaitForSeconds w:
                    c.wait = Wait.Seconds; c.resumeAt = Now + w.seconds; break;
                case WaitForEndOfFrame _:
                    c.wait = Wait.EndOfFrame; break;
                case Coroutine other:
                    c.wait = Wait.Until; c.until = () => other.done; break;
                case IEnumerator nested:
                    Coroutine child = StartCoroutine(c.owner, nested, null);
                    c.waitingOn = child;
                    c.wait = Wait.Until; c.until = () => child == null || child.done; break;
                case WWW www:
                    c.wait = Wait.Until; c.until = () => www.isDone; break;
                case AsyncOperation op:
                    c.wait = Wait.Until; c.until = () => op.isDone; break;
                default:
                    c.wait = Wait.NextFrame; break;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!Object.Alive(c.owner) || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                bool resume;
                if (endOfFrame) resume = c.wait == Wait.EndOfFrame;
                else switch (c.wait)
                {
                    case Wait.NextFrame: resume = c.scheduledFrame < FrameCount; break;
                    case Wait.Seconds: resume = Now >= c.resumeAt; break;
                    case Wait.Until: resume = c.scheduledFrame < FrameCount && c.until(); break;
                    default: resume = false; break;
                }
                if (resume) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- the frame ----

        /// <summary>One frame: Start, FixedUpdate (one physics step a frame, none while time stands still), Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines, Destroy, scene swap.</summary>
        public static void Frame()
        {
            FrameCount++;
            RealNow += FrameStep;
            DeltaTime = FrameStep * TimeScale;
            Now += DeltaTime;
            Input.BeginFrame();

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started || !mb.awoken || mb.destroyed || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                Messages.Call(mb, "Start");
            }
            if (TimeScale > 0) CallAll("FixedUpdate");
            CallAll("Update");
            RunInvokes();
            RunCoroutines(false);
            CallAll("LateUpdate");
            RunCoroutines(true);

            foreach (var kv in destroyQueue.ToArray())
            {
                if (kv.Value > Now) continue;
                destroyQueue.Remove(kv);
                DestroyNow(kv.Key);
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
                foreach (AsyncOperation op in pendingOps) op.finished = true;
                pendingOps.Clear();
            }
            Input.EndFrame();
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Messages.Call(mb, message);
        }

        internal static void CallOnAll(string message, object arg, bool hasArg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) Messages.Call(mb, message, arg, hasArg);
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        /// <summary>Runs frames until <paramref name="seconds"/> of simulated time have passed.</summary>
        public static void RunFor(float seconds)
        {
            float end = RealNow + seconds;
            while (RealNow < end - FrameStep / 2 && !QuitRequested) Frame();
        }

        /// <summary>
        /// Runs frames until nothing is pending (no scene to load, no timed wait, download or one-off Invoke due,
        /// no script still to start, nothing to destroy) for a short while, or until <paramref name="maxSeconds"/>.
        /// </summary>
        public static void Settle(float maxSeconds = 60f)
        {
            float end = RealNow + maxSeconds;
            int quiet = 0;
            while (!QuitRequested && RealNow < end)
            {
                Frame();
                if (Pending(end)) quiet = 0;
                else if (++quiet >= 30) break;
            }
        }

        static bool Pending(float end)
        {
            if (pendingScene != null || destroyQueue.Any(kv => kv.Value <= end)) return true;
            if (invokes.Any(e => !e.cancelled && e.repeat <= 0f && e.at <= end)) return true;
            if (behaviours.Any(mb => !mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled)) return true;
            return coroutines.Any(c => Waiting(c, end, 0));
        }

        static bool Waiting(Coroutine c, float end, int depth)
        {
            if (c.done || depth > 20) return false;
            switch (c.waitingOn)
            {
                case WaitForSeconds _: return c.resumeAt <= end;
                case WaitForEndOfFrame _: return true;
                case WWW www: return !www.isDone;
                case AsyncOperation op: return !op.isDone;
                case Coroutine other: return other != null && Waiting(other, end, depth + 1);
                default: return false;
            }
        }

        // ---- types by name ----

        static bool gameAssemblyLoaded;
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        /// <summary>A class by name (the game's scripts first, then the stand-ins), of the given base type.</summary>
        public static Type FindType(string name, Type baseType)
        {
            if (!gameAssemblyLoaded)
            {
                gameAssemblyLoaded = true;
                try { Assembly.Load(new AssemblyName("Assembly-CSharp")); } catch (Exception) { }
            }
            string key = baseType.FullName + ":" + name;
            if (typeCache.TryGetValue(key, out Type found)) return found;
            var all = AppDomain.CurrentDomain.GetAssemblies()
                .OrderBy(a => a.GetName().Name == "Assembly-CSharp" ? 0 : a == typeof(Engine).Assembly ? 1 : 2);
            foreach (Assembly a in all)
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                found = types.FirstOrDefault(t => (t.Name == name || t.FullName == name) && baseType.IsAssignableFrom(t) && !t.IsAbstract);
                if (found != null) break;
            }
            if (found != null) typeCache[key] = found;
            return found;
        }

        // ---- screen, input, log ----

        public static int ScreenWidth = 1024, ScreenHeight = 768;

        /// <summary>Every Debug message: text, stack trace, the engine's log type number (0 error, 2 warning, 3 log, 4 exception).</summary>
        public static Action<string, string, int> LogWritten;

        /// <summary>A key press for the next frame (a KeyCode name: Escape, Return, A, Alpha1 ...).</summary>
        public static void PressKey(string keyName) => Input.QueueKey(keyName);
        /// <summary>A mouse click for the next frame at a screen position.</summary>
        public static void Click(int button, Vector3 position) => Input.QueueClick(button, position);

        // ---- files ----

        /// <summary>The file that PlayerPrefs are kept in.</summary>
        public static string PlayerPrefsPath { get { return PlayerPrefs.FilePath; } set { PlayerPrefs.FilePath = value; } }

        static string resourcesPath;
        /// <summary>The folder Resources.Load reads (src/Resources, found by walking up from the program's folder).</summary>
        public static string ResourcesPath
        {
            get
            {
                if (resourcesPath != null) return resourcesPath;
                for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "src", "Resources");
                    if (Directory.Exists(candidate)) return resourcesPath = candidate;
                }
                return null;
            }
            set { resourcesPath = value; Resources.ClearCache(); }
        }

        /// <summary>Answers for web hosts that a stand-in serves (host -> (url, post data) -> reply text); other hosts are offline.</summary>
        public static readonly Dictionary<string, Func<string, byte[], string>> WebHosts = new Dictionary<string, Func<string, byte[], string>>(StringComparer.OrdinalIgnoreCase);

        static string tempRoot;
        /// <summary>The folder under the temp dir where the Player keeps its files (prefs, persistent data).</summary>
        public static string TempRoot
        {
            get
            {
                if (tempRoot == null) tempRoot = Path.Combine(Path.GetTempPath(), "hexgame-player");
                Directory.CreateDirectory(tempRoot);
                return tempRoot;
            }
        }

        static string persistentDataPath;
        /// <summary>Application.persistentDataPath; settable so that tests can use a fresh folder.</summary>
        public static string PersistentDataPath
        {
            get
            {
                if (persistentDataPath == null) persistentDataPath = Path.Combine(TempRoot, "persistent");
                Directory.CreateDirectory(persistentDataPath);
                return persistentDataPath;
            }
            set { persistentDataPath = value; }
        }

        /// <summary>Points prefs and persistent data at a fresh folder (for tests).</summary>
        public static void UseDataFolder(string folder)
        {
            Directory.CreateDirectory(folder);
            PersistentDataPath = Path.Combine(folder, "persistent");
            PlayerPrefs.FilePath = Path.Combine(folder, "playerprefs.json");
        }
    }
}
