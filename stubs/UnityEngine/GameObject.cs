// Stand-in for the Unity engine (UnityEngine): GameObject, a named node of the scene carrying components,
// with activation, tags and layers, Find, Add/GetComponent(s) and messages by name.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool keepOnLoad;
        // An asset (a prefab that Resources.Load gives): outside the scene; nothing is found in it or called on it.
        internal bool isAsset;
        /// <summary>
        /// Part of a prefab whose file is not at hand (Resources gave a blank): a script or other component
        /// (particles, renderer ...) that is asked of it and that it lacks is added then, blank, as the prefab
        /// would have carried it.
        /// </summary>
        internal bool standIn;
        Transform ownTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            SetTransform(new Transform());
            if (!asset) Engine.Register(this);
        }

        internal void SetTransform(Transform t)
        {
            t.gameObject = this;
            if (ReferenceEquals(ownTransform, null)) components.Insert(0, t);
            else components[components.IndexOf(ownTransform)] = t;
            ownTransform = t;
        }

        public Transform transform => ownTransform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when a tag not defined
        /// in the project is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public bool activeSelf => selfActive;
        public bool activeInHierarchy
        {
            get
            {
                if (!selfActive || destroyed) return false;
                Transform p = ownTransform.parentTransform;
                return ReferenceEquals(p, null) || p.gameObject.activeInHierarchy;
            }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            Engine.ChangeActivation(this, () => selfActive = value);
        }

        public void SetActiveRecursively(bool state)
        {
            Engine.ChangeActivation(this, () =>
            {
                foreach (GameObject g in Tree()) g.selfActive = state;
            });
        }

        public bool CompareTag(string tag) => this.tag == tag;

        // This object and all below it, parents before children.
        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in ownTransform.children.ToArray())
                foreach (GameObject g in child.gameObject.Tree()) yield return g;
        }

        // ---- finding objects ----

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) return null;
                bool fromRoot = name.StartsWith("/");
                foreach (GameObject go in Engine.SceneObjects())
                {
                    if (go.name != parts[0] || !go.activeInHierarchy) continue;
                    if (fromRoot && !ReferenceEquals(go.transform.parentTransform, null)) continue;
                    Transform t = go.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// A tag nobody uses gives null or an empty array in this stub, where Unity throws for a
        /// tag not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(string className)
        {
            Type t = Engine.FindType(className, typeof(Component));
            if (t == null)
            {
                Debug.LogError("AddComponent: no component class named " + className);
                return null;
            }
            return AddComponent(t);
        }
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(ownTransform)) return ownTransform;
                var t = (Transform)Activator.CreateInstance(componentType, true);
                ownTransform.MoveInto(t);
                SetTransform(t);
                return t;
            }
            foreach (RequireComponent need in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (need.m_Type0 != null && GetComponent(need.m_Type0) == null) AddComponent(need.m_Type0);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            Serialization.InitDefaults(c);
            if (c is MonoBehaviour mb) Engine.Register(mb);
            if (!isAsset && !Engine.Building && activeInHierarchy) Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return StandInPart(type);
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (c.GetType().Name == type && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => ComponentsInChildren(type, includeInactive).FirstOrDefault() ?? StandInPart(type);

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            Component[] found = ComponentsInChildren(type, includeInactive).ToArray();
            if (found.Length > 0) return found;
            Component part = StandInPart(type);
            return part == null ? found : new[] { part };
        }

        /// <summary>The script or component of that type added to a stand-in prefab part, with its own blanks, or null.</summary>
        Component StandInPart(Type type)
        {
            if (!standIn || isAsset || destroyed || type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || typeof(Transform).IsAssignableFrom(type)) return null;
            // A part carries one script of a kind: a menu asked whether it is another menu (a script of the same
            // project base as one it carries) is not.
            foreach (Component own in components)
                for (Type b = own.GetType().BaseType; b != null && b.Assembly == own.GetType().Assembly && b.Assembly != typeof(GameObject).Assembly; b = b.BaseType)
                    if (b.IsAssignableFrom(type)) return null;
            Component c;
            bool building = Engine.Building;
            Engine.Building = true;
            try
            {
                c = AddComponent(type);
                Serialization.FillBlanks(this);
            }
            finally { Engine.Building = building; }
            if (!building && activeInHierarchy)
                foreach (GameObject g in Tree().ToArray())
                    foreach (Component part in g.components.ToArray()) Engine.Activate(part);
            return c;
        }

        IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in components.ToArray())
                if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            foreach (Transform child in ownTransform.children.ToArray())
            {
                if (!includeInactive && !child.gameObject.selfActive) continue;
                foreach (Component c in child.gameObject.ComponentsInChildren(type, includeInactive)) yield return c;
            }
        }

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type) => ComponentsInParent(type, false).FirstOrDefault();
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => ComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();

        IEnumerable<Component> ComponentsInParent(Type type, bool includeInactive)
        {
            for (Transform t = ownTransform; !ReferenceEquals(t, null); t = t.parentTransform)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        // ---- messages ----

        public void SendMessage(string methodName) => Messages.Send(this, methodName, null, false, true);
        public void SendMessage(string methodName, object value) => Messages.Send(this, methodName, value, true, true);
        public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null);
        public void SendMessageUpwards(string methodName, object value)
        {
            bool found = false;
            for (Transform t = ownTransform; !ReferenceEquals(t, null); t = t.parentTransform)
                found |= Messages.Send(t.gameObject, methodName, value, value != null, false);
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) => Messages.Broadcast(this, methodName, null, false, true);
        public void BroadcastMessage(string methodName, object parameter) => Messages.Broadcast(this, methodName, parameter, true, true);
    }
}
