// Stand-in for the Unity engine: GameObject (components, active state, lookup by name/tag, SendMessage).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_Active = true, m_DontDestroyOnLoad;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false)
        {
            m_Transform = new Transform { m_GameObject = this };
            m_Components.Add(m_Transform);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool withoutTransform)
        {
            this.name = name;
            s_All.Add(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity only accepts tags defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer, while Unity only allows layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => !m_Destroyed && m_Active && (m_Transform.m_Parent is null || m_Transform.m_Parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Active == value || m_Destroyed) return;
            m_Active = value;
            Refresh();
        }

        // Brings every script in this tree in line with its active/enabled state (Awake, OnEnable, OnDisable).
        internal void Refresh()
        {
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) mb.Sync();
            foreach (var child in m_Transform.m_Children.ToArray()) child.gameObject.Refresh();
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var child in m_Transform.m_Children.ToArray())
                foreach (var go in child.gameObject.Tree()) yield return go;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed);
        public T GetComponentInChildren<T>(bool includeInactive = false) => InChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren<T>(includeInactive).ToArray();

        IEnumerable<T> InChildren<T>(bool includeInactive)
        {
            foreach (var go in Tree())
                if (includeInactive || go.activeInHierarchy)
                    foreach (var c in go.m_Components.ToArray())
                        if (c is T t && !c.m_Destroyed) yield return t;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.m_Components)
                        if (c is T found && !c.m_Destroyed) return found;
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(m_Transform)) ReplaceTransform(type);
                return m_Transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.Register(mb);
                mb.Sync();
            }
            return c;
        }

        // A UI object's Transform becomes a RectTransform, keeping its place in the hierarchy.
        void ReplaceTransform(Type type)
        {
            var old = m_Transform;
            var nt = (Transform)Activator.CreateInstance(type, true);
            nt.m_GameObject = this;
            nt.m_LocalPosition = old.m_LocalPosition;
            nt.m_LocalRotation = old.m_LocalRotation;
            nt.m_LocalScale = old.m_LocalScale;
            nt.m_Parent = old.m_Parent;
            nt.m_Children = old.m_Children;
            foreach (var child in nt.m_Children) child.m_Parent = nt;
            if (nt.m_Parent != null) nt.m_Parent.m_Children[nt.m_Parent.m_Children.IndexOf(old)] = nt;
            m_Components[m_Components.IndexOf(old)] = nt;
            m_Transform = nt;
            old.m_Destroyed = true;
        }

        // Finds an active object by name, or by a path "a/b" ("/a/b" starts at a root).
        public static GameObject Find(string name)
        {
            var parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            foreach (var go in s_All.ToArray())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                var t = go.m_Transform;
                int i = parts.Length - 1;
                while (i > 0 && t.m_Parent != null && t.m_Parent.name == parts[i - 1]) { t = t.m_Parent; i--; }
                if (i == 0 && (!name.StartsWith("/") || t.m_Parent is null)) return go;
            }
            return null;
        }

        /// <summary>
        /// An undefined tag just finds nothing in this stub, while Unity reports an error for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => s_All.FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                    received |= value != null && Engine.Call(mb, methodName, value, out _) || Engine.Call(mb, methodName, null, out _);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal void DestroyTree()
        {
            var tree = Tree().ToList();
            var scripts = tree.SelectMany(go => go.m_Components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in scripts) mb.Disable();
            foreach (var mb in scripts) mb.Teardown();
            m_Transform.m_Parent?.m_Children.Remove(m_Transform);
            foreach (var go in tree)
            {
                go.m_Destroyed = true;
                s_All.Remove(go);
                foreach (var c in go.m_Components) c.m_Destroyed = true;
            }
        }
    }
}
