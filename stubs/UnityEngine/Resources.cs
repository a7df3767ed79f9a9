// Stand-in for the Unity engine (UnityEngine): Resources (src/Resources read from disk; a prefab with no
// file is a blank GameObject carrying the script of that name, and any other script asked of it later), and WWW / WWWForm (file URLs read, hosts
// that no stand-in serves answer with an error, as offline, a frame later).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using StandIn;

namespace StandIn
{
    public static partial class Engine
    {
        /// <summary>The Player's prefab table: prefab path -> the parts its art would carry (see Resources.Wire).</summary>
        public static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>();

        public static void AddPrefab(string path, params string[] parts) { Prefabs[path] = parts; }
    }
}

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly HashSet<string> textExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { ".txt", ".json", ".xml", ".csv", ".bytes", ".html", ".htm", ".yaml", ".yml", ".text" };

        internal static void ClearCache() => cache.Clear();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Object Load(string path) => Load(path, AskedType() ?? typeof(Object));

        /// <summary>
        /// The type that the caller casts the asset to ("(AudioClip)Resources.Load(path)" or "as AudioClip"), read
        /// from the caller's code after the call: the engine knows each asset's type, the stand-in learns it so
        /// from the cast. Null when the result is not cast.
        /// </summary>
        static Type AskedType()
        {
            StackFrame frame = new StackTrace(2, false).GetFrame(0);
            MethodBase caller = frame?.GetMethod();
            byte[] il = caller?.GetMethodBody()?.GetILAsByteArray();
            int at = frame?.GetILOffset() ?? -1;
            if (il == null || at < 0) return null;
            Type[] typeArgs = caller.DeclaringType != null && caller.DeclaringType.IsGenericType ? caller.DeclaringType.GetGenericArguments() : null;
            Type[] methodArgs = caller.IsGenericMethod ? caller.GetGenericArguments() : null;
            for (int i = Math.Max(0, at - 6); i <= Math.Min(il.Length - 10, at + 6); i++)
            {
                if (il[i] != 0x28) continue; // call
                MethodBase callee;
                try { callee = caller.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1), typeArgs, methodArgs); }
                catch (Exception) { continue; }
                if (callee.DeclaringType != typeof(Resources) || callee.Name != "Load") continue;
                if (il[i + 5] != 0x74 && il[i + 5] != 0x75) return null; // castclass, isinst
                try { return caller.Module.ResolveType(BitConverter.ToInt32(il, i + 6), typeArgs, methodArgs); }
                catch (Exception) { return null; }
            }
            return null;
        }
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            string key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out Object cached) && Object.Alive(cached)) return cached;
            Object asset = Find(path, type);
            if (asset != null) cache[key] = asset;
            return asset;
        }

        static Object Find(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string file = FindFile(path);
            bool wantsText = type == typeof(Object) || type == typeof(TextAsset);
            if (file != null && wantsText && textExtensions.Contains(Path.GetExtension(file)))
                return new TextAsset(name, File.ReadAllBytes(file));
            if (type == typeof(TextAsset)) return null;
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Prefab(path, name);
                if (type == typeof(Object) || type == typeof(GameObject)) return prefab;
                Component c = prefab.GetComponent(type);
                if (c == null && !type.IsAbstract)
                {
                    c = prefab.AddComponent(type);
                    Serialization.FillBlanks(prefab);
                }
                return c;
            }
            // Art, sound and the like are not written: a blank asset of the asked type stands for it.
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var blank = (Object)Activator.CreateInstance(type);
            blank.name = name;
            return blank;
        }

        static GameObject Prefab(string path, string name)
        {
            string key = "prefab:" + path;
            if (cache.TryGetValue(key, out Object cached) && Object.Alive(cached)) return (GameObject)cached;
            var prefab = new GameObject(name, true) { standIn = true };
            Type script = Engine.FindType(name, typeof(MonoBehaviour));
            if (script != null) prefab.AddComponent(script);
            if (Engine.PrefabScripts.TryGetValue(path, out string[] carried))
                foreach (string other in carried) { Type t = Engine.FindType(other, typeof(MonoBehaviour)); if (t != null) prefab.AddComponent(t); }
            Serialization.FillBlanks(prefab);
            if (Engine.Prefabs.TryGetValue(path, out string[] parts)) Wire(prefab, parts);
            cache[key] = prefab;
            return prefab;
        }

        /// <summary>The prefab's parts as the Player's prefab table gives them: "Part=Type{field=value;ref=@Name}"
        /// adds the scripts to the part of that name (made if missing; under "Parent/" when the name has one); @Name
        /// is a part of the prefab or its root; "Part>Name=..." gives the part (a field's blank) the name the art
        /// gives it; "Part!=..." is a part whose scripts are all named (one asked of it that it lacks is not there).</summary>
        static void Wire(GameObject prefab, string[] parts)
        {
            List<GameObject> tree = prefab.Tree().ToList();
            Func<string, GameObject> find = n => tree.FirstOrDefault(g => g.name == n);
            Func<string, GameObject> made = null;
            made = path =>
            {
                int slash = path.LastIndexOf('/');
                GameObject part = find(path.Substring(slash + 1));
                if (part != null && slash > 0) part.transform.SetParent(made(path.Substring(0, slash)).transform, false);
                if (part != null) return part;
                part = new GameObject(path.Substring(slash + 1), true) { standIn = true };
                part.transform.SetParent((slash > 0 ? made(path.Substring(0, slash)) : prefab).transform, false);
                tree.Add(part);
                return part;
            };
            foreach (string entry in parts)
            {
                int eq = entry.IndexOf('='), to = entry.IndexOf('>');
                bool whole = entry[eq - 1] == '!';
                GameObject part = made(entry.Substring(0, to > 0 && to < eq ? to : eq - (whole ? 1 : 0)).Trim());
                if (to > 0 && to < eq) part.name = entry.Substring(to + 1, eq - to - 1).TrimEnd('!').Trim();
                if (whole) part.standIn = false;
                foreach (string typeSpec in entry.Substring(eq + 1).Split('+'))
                {
                    Type t = Engine.FindType(InspectorValues.TypeName(typeSpec), typeof(Component));
                    if (t == null) continue;
                    InspectorValues.Set(part.GetComponent(t) ?? part.AddComponent(t), typeSpec, find);
                }
            }
        }

        static string FindFile(string path)
        {
            string root = Engine.ResourcesPath;
            if (root == null) return null;
            string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(path);
            string[] files = Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).ToArray();
            return files.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name)
                ?? files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Editor-only in the engine: nothing in a player.</summary>
        public static Object LoadAssetAtPath(string assetPath, Type type) => null;
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { finished = true };
    }

    public partial class WWW : IDisposable
    {
        readonly int startFrame;
        readonly byte[] data;
        readonly string failure;

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            startFrame = Engine.FrameCount;
            try
            {
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    string path = WebUtility.UrlDecode(url.Substring(5).Replace("+", "%2B"));
                    while (path.StartsWith("//")) path = path.Substring(1);
                    if (File.Exists(path)) data = File.ReadAllBytes(path);
                    else failure = "Couldn't open file " + path;
                    return;
                }
                string host = new Uri(url).Host;
                if (Engine.WebHosts.TryGetValue(host, out Func<string, byte[], string> serve))
                    data = Encoding.UTF8.GetBytes(serve(url, postData) ?? "");
                else failure = "Could not resolve host: " + host;
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        public string url { get; }
        /// <summary>Done one frame after it was made, as a download is never done at once.</summary>
        public bool isDone => Engine.FrameCount > startFrame;
        public float progress => isDone ? 1f : 0f;
        public string error => isDone ? failure : null;
        public byte[] bytes => isDone && data != null ? data : new byte[0];
        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public Dictionary<string, string> responseHeaders => new Dictionary<string, string>();
        public void Dispose() { }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))));
        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
    }
}
