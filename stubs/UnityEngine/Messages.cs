// Stand-in for the Unity engine: how the engine calls scripts' messages by name (Awake, Update, SendMessage,
// Invoke ...), which fields it serializes (a scene's or prefab's inspector values), and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Messages
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, MethodInfo[]> cache = new Dictionary<string, MethodInfo[]>();

        // Methods of that name with at most one parameter, from the script's class up to MonoBehaviour.
        static MethodInfo[] Methods(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            if (cache.TryGetValue(key, out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Declared))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
                        && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            return cache[key] = list.ToArray();
        }

        static MethodInfo Pick(Type type, string name, object arg, bool hasArg)
        {
            MethodInfo[] ms = Methods(type, name);
            if (ms.Length == 0) return null;
            MethodInfo none = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
            MethodInfo one = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && Fits(m.GetParameters()[0].ParameterType, arg))
                ?? ms.FirstOrDefault(m => m.GetParameters().Length == 1);
            return hasArg ? (one ?? none) : (none ?? one);
        }

        static bool Fits(Type p, object arg) => arg == null ? !p.IsValueType : p.IsInstanceOfType(arg);

        static object[] Args(MethodInfo m, object arg, bool hasArg)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0) return null;
            Type p = ps[0].ParameterType;
            if (!hasArg || arg == null) return new[] { p.IsValueType ? Activator.CreateInstance(p) : null };
            if (p.IsInstanceOfType(arg)) return new[] { arg };
            try { return new[] { Convert.ChangeType(arg, p) }; }
            catch (Exception) { return new[] { arg }; }
        }

        public static bool Call(MonoBehaviour mb, string name) => Call(mb, name, null, false);

        /// <summary>Calls the script's method by name (private too); a coroutine method is started. An exception is logged.</summary>
        public static bool Call(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            MethodInfo m = Pick(mb.GetType(), name, arg, hasArg);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, Args(m, arg, hasArg));
                if (result is IEnumerator routine && Object.Alive(mb)) Engine.StartCoroutine(mb, routine, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": " + e.Message); }
            return true;
        }

        public static IEnumerator CallForEnumerator(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Pick(mb.GetType(), name, arg, arg != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            try { return (IEnumerator)m.Invoke(mb, Args(m, arg, arg != null)); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        public static bool Send(GameObject go, string name, object arg, bool hasArg, bool requireReceiver)
        {
            // As in the engine, messages are not sent to inactive objects.
            if (!go.activeInHierarchy) return false;
            bool found = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) found |= Call(mb, name, arg, hasArg);
            if (!found && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
            return found;
        }

        public static void Broadcast(GameObject go, string name, object arg, bool hasArg, bool requireReceiver)
        {
            bool found = false;
            foreach (GameObject g in go.Tree().ToArray())
                if (g.activeInHierarchy) found |= Send(g, name, arg, hasArg, false);
            if (!found && requireReceiver) Debug.LogError("BroadcastMessage " + name + " has no receiver!");
        }
    }

    /// <summary>The engine's serialization rules: which fields an inspector (a scene, a prefab) sets and Instantiate copies.</summary>
    internal static class Serialization
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                        && (f.IsPublic || f.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField"))
                        && IsSerializable(f.FieldType))
                        yield return f;
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
            return IsPlainClass(t);
        }

        static bool IsElement(Type t) => !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t);

        static bool IsPlainClass(Type t) =>
            t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
            && !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
            && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

        /// <summary>A new script's serialized fields as the engine gives them: "" strings, empty arrays and lists, [Serializable] objects.</summary>
        internal static void InitDefaults(object o) => InitDefaults(o, 0);

        static void InitDefaults(object o, int depth)
        {
            if (o is Component && !(o is MonoBehaviour)) return;
            foreach (FieldInfo f in SerializedFields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
                else if (IsPlainClass(t) && depth < 7)
                {
                    // Nested [Serializable] objects are built down to seven levels here, and a
                    // deeper field stays null; the engine's serializer goes down to ten levels.
                    object v = Activator.CreateInstance(t, true);
                    InitDefaults(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        /// <summary>
        /// Gives each unset GameObject or Component field of the object's scripts, and of the [Serializable]
        /// objects that their fields hold, a blank object of that type (a child GameObject, carrying that
        /// component, named after the script's field), as a scene or prefab with missing art would; the blank
        /// scripts get their own blanks in turn, down to a few levels; below the last, a script field stays unset
        /// rather than get a script whose own fields are unset, and so does a field naming the part's owner.
        /// </summary>
        internal static void FillBlanks(GameObject go) => FillBlanks(go, 0);

        const int BlankDepth = 3;

        /// <summary>Whether an object above the part carries a script of that type: a field naming it is the part's
        /// reference to its owner, which the code sets (a blank owner would ask for blank parts of its own).</summary>
        static bool OwnedBy(GameObject go, Type t)
        {
            for (Transform p = go.transform.parentTransform; !ReferenceEquals(p, null); p = p.parentTransform)
                if (p.gameObject.components.Any(c => t.IsInstanceOfType(c))) return true;
            return false;
        }

        static void FillBlanks(GameObject go, int depth)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour) FillBlanks(go, c, null, depth);
        }

        static void FillBlanks(GameObject go, object o, string holder, int depth)
        {
            foreach (FieldInfo f in SerializedFields(o.GetType()))
            {
                Type t = f.FieldType;
                object held = f.GetValue(o);
                if (holder == null && held != null && IsPlainClass(t)) { FillBlanks(go, held, f.Name, depth); continue; }
                if (!(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) || t.IsAbstract
                    || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
                if (!ReferenceEquals(held, null) || (depth + 1 >= BlankDepth && typeof(MonoBehaviour).IsAssignableFrom(t))) continue;
                if (typeof(MonoBehaviour).IsAssignableFrom(t) && OwnedBy(go, t)) continue;
                var blank = new GameObject(holder ?? f.Name, go.isAsset) { standIn = true };
                blank.transform.SetParent(go.transform, false);
                object value = t == typeof(GameObject) ? blank : t == typeof(Transform) ? (object)blank.transform : blank.AddComponent(t);
                f.SetValue(o, value);
                if (depth + 1 < BlankDepth && value is MonoBehaviour) FillBlanks(blank, depth + 1);
            }
        }
    }

    /// <summary>Instantiate: a copy of an object with its children, its components and their serialized fields.</summary>
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // This is a plain member copy, so fields holding arrays, lists or other objects
                // stay shared with the original. The engine's Instantiate gives the copy its own
                // serialized data instead.
                var copy = (Object)memberwiseClone.Invoke(original, null);
                copy.NewInstanceId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(source, map, pairs);
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
            clone.name = source.name + "(Clone)";
            if (parent != null) clone.transform.SetParent(parent, false);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            if (clone.activeInHierarchy)
                foreach (GameObject g in clone.Tree().ToArray())
                    if (g.activeInHierarchy)
                        foreach (Component c in g.components.ToArray()) Engine.Activate(c);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, isStatic = src.isStatic, standIn = src.standIn };
            g.selfActive = src.selfActive;
            if (src.transform.GetType() != typeof(Transform))
                g.SetTransform((Transform)Activator.CreateInstance(src.transform.GetType(), true));
            Transform st = src.transform, gt = g.transform;
            gt.localPos = st.localPos; gt.localRot = st.localRot; gt.localScl = st.localScl;
            map[src] = g;
            map[st] = gt;
            pairs.Add(new KeyValuePair<Component, Component>(st, gt));
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = g;
                g.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
                if (copy is MonoBehaviour mb) Engine.Register(mb);
            }
            foreach (Transform child in st.children)
            {
                GameObject cg = CloneTree(child.gameObject, map, pairs);
                cg.transform.parentTransform = gt;
                gt.children.Add(cg.transform);
            }
            return g;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).isEnabled = sb.isEnabled;
            if (src is MonoBehaviour)
            {
                foreach (FieldInfo f in Serialization.SerializedFields(src.GetType()))
                    f.SetValue(dst, Copy(f.GetValue(src), map, 0));
                return;
            }
            // A stand-in component keeps all its values; a transform only those below Transform (RectTransform's).
            Type stop = src is Transform ? typeof(Transform) : src is Behaviour ? typeof(Behaviour) : typeof(Component);
            for (Type t = src.GetType(); t != null && t != stop; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (!f.IsInitOnly) f.SetValue(dst, Remap(f.GetValue(src), map));
            if (src is Animation animation) ((Animation)dst).CopyStates(animation);
        }

        static object Remap(object v, Dictionary<object, object> map) =>
            v is Object o && map.TryGetValue(o, out object mapped) ? mapped : v;

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object) return Remap(v, map);
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(Copy(item, map, depth));
                return copy;
            }
            // Past seven levels of nested plain objects the copy gets null, where the engine's
            // serialization limit is ten levels.
            if (depth >= 7) return null;
            object o2 = Activator.CreateInstance(v.GetType(), true);
            foreach (FieldInfo f in Serialization.SerializedFields(v.GetType()))
                f.SetValue(o2, Copy(f.GetValue(v), map, depth + 1));
            return o2;
        }
    }
}
