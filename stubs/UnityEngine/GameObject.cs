// Stand-in for the Unity engine: GameObject (components, activity, tags, lookup by name and tag).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroy, m_IsAsset;
        Transform m_Transform;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            Attach(m_Transform);
            EngineLoop.s_Objects.Add(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        public int layer { get; set; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.gameObject.m_ActiveSelf || t.gameObject.m_IsAsset) return false;
                return !m_Destroyed;
            }
        }
        public bool CompareTag(string tag) => m_Tag == tag;

        /// <summary>
        /// On a destroyed object this call just returns, while Unity throws a
        /// MissingReferenceException.
        /// </summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            var before = new List<KeyValuePair<Behaviour, bool>>();
            CollectStates(before);
            m_ActiveSelf = value;
            EngineLoop.ApplyStateChanges(before);
        }

        // Records, for every behaviour below this object, whether it is live (active and enabled) now.
        internal void CollectStates(List<KeyValuePair<Behaviour, bool>> list)
        {
            bool act = activeInHierarchy;
            foreach (Component c in m_Components)
                if (c is Behaviour b) list.Add(new KeyValuePair<Behaviour, bool>(b, act && b.m_Enabled));
            foreach (Transform ch in m_Transform.m_Children) ch.gameObject.CollectStates(list);
        }

        // Runs Awake/OnEnable on the scripts of a freshly built (cloned) tree.
        internal void AwakeTree()
        {
            var list = new List<KeyValuePair<Behaviour, bool>>();
            CollectStates(list);
            for (int i = 0; i < list.Count; i++) list[i] = new KeyValuePair<Behaviour, bool>(list[i].Key, false);
            EngineLoop.ApplyStateChanges(list);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) EngineLoop.s_Behaviours.Add(mb);
        }

        internal static Component CreateComponent(Type t)
        {
            if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) throw new ArgumentException("Cannot add component of type " + t);
            return (Component)Activator.CreateInstance(t, true);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            Component c = CreateComponent(componentType);
            Attach(c);
            if (c is Behaviour b && activeInHierarchy)
                EngineLoop.ApplyStateChanges(new List<KeyValuePair<Behaviour, bool>> { new KeyValuePair<Behaviour, bool>(b, false) });
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && TypeNameIs(c.GetType(), type)) return c;
            return null;
        }
        static bool TypeNameIs(Type t, string name)
        {
            for (; t != null; t = t.BaseType) if (t.Name == name || t.FullName == name) return true;
            return false;
        }
        public T[] GetComponents<T>() { var l = new List<T>(); Collect(l, false, false); return l.ToArray(); }

        void Collect<T>(List<T> l, bool children, bool includeInactive)
        {
            if (!includeInactive && children && !activeInHierarchy) return;
            foreach (Component c in m_Components) if (!c.m_Destroyed && c is T t) l.Add(t);
            if (children) foreach (Transform ch in m_Transform.m_Children) ch.gameObject.Collect(l, true, includeInactive);
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var l = new List<T>(); Collect(l, true, includeInactive);
            return l.Count > 0 ? l[0] : default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(l, true, includeInactive); return l.ToArray(); }

        /// <summary>
        /// With no receiving method, nothing happens here, while Unity's default options log an
        /// error that the message has no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) EngineLoop.CallByName(mb, methodName, value);
        }

        // "a/b/c" from a root, or any active object of that name.
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            foreach (GameObject go in EngineLoop.s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (slash < 0) { if (go.name == path) return go; continue; }
                if (go.m_Transform.m_Parent != null || go.name != path.Substring(0, slash)) continue;
                Transform t = go.m_Transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (GameObject go in EngineLoop.s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy) l.Add(go);
            return l.ToArray();
        }

        // Destroys this object, its children and components now (OnDisable, then OnDestroy on scripts).
        internal void DestroyHierarchy(bool detach)
        {
            if (m_Destroyed) return;
            if (detach)
            {
                var states = new List<KeyValuePair<Behaviour, bool>>();
                CollectStates(states);
                m_ActiveSelf = false;
                EngineLoop.ApplyStateChanges(states);
                if (m_Transform.m_Parent != null) m_Transform.m_Parent.m_Children.Remove(m_Transform);
            }
            foreach (Transform ch in m_Transform.m_Children.ToArray()) ch.gameObject.DestroyHierarchy(false);
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) EngineLoop.OnDestroyed(mb);
                c.m_Destroyed = true;
            }
            m_Destroyed = true;
            EngineLoop.s_Objects.Remove(this);
        }
    }
}
