// Stand-in for Unity's engine API: GameObject (components, activation, Find, tags, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroy;
        bool m_IsPrefab;
        Transform m_Transform;

        public GameObject(string name) : this(name, typeof(Transform), false) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform), false)
        {
            foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        internal GameObject(string name, Type transformType, bool raw)
        {
            this.name = name;
            s_All.Add(this);
            m_Transform = (Transform)AddComponentRaw(transformType);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && !m_IsPrefab && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Marks a prefab (an asset outside the scene): it and its children never count as active, so
        /// they get no Awake/Update and Find skips them; Instantiate gives an ordinary scene copy. Set it
        /// before adding components.
        /// </summary>
        public bool isPrefab
        {
            get => m_IsPrefab;
            set { bool was = activeInHierarchy; m_IsPrefab = value; if (was != activeInHierarchy) Activate(!was); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy) Activate(!was);
        }

        // ---- components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            if (type == typeof(RectTransform))
                return m_Transform as RectTransform ?? SwapTransform();
            var c = AddComponentRaw(type);
            if (c is Behaviour b && activeInHierarchy) b.OnGoActivated();
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is Behaviour b)
            {
                Behaviour.s_All.Add(b);
                if (EngineLoop.IsBuilding) { b.m_Pending = true; EngineLoop.s_Built.Add(b); }
            }
            return c;
        }

        /// <summary>Adding a RectTransform replaces the plain Transform, like Unity.</summary>
        RectTransform SwapTransform()
        {
            var old = m_Transform;
            var rt = new RectTransform { m_GameObject = this };
            rt.localPosition = old.localPosition;
            rt.localScale = old.localScale;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_Parent = old.m_Parent;
            rt.m_Children.AddRange(old.m_Children);
            foreach (var ch in rt.m_Children) ch.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            m_Components[m_Components.IndexOf(old)] = rt;
            old.m_Destroyed = true;
            return (RectTransform)(m_Transform = rt);
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_Components) if (c is T t) list.Add(t);
            foreach (var ch in go.m_Transform.m_Children) Collect(ch.gameObject, list, includeInactive);
        }

        // ---- finding

        /// <summary>The first active object with that name.</summary>
        public static GameObject Find(string name)
        {
            // Only an exact name is matched here, while Unity's Find also takes a path with
            // slashes, such as a parent's name, a slash and a child's name.
            foreach (var go in s_All) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined simply finds nothing (null) in this stub, unlike Unity, which
        /// throws for a tag missing from the tag manager.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (var go in s_All) if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>Calls the named method (public or not) on every script of an active object that has it.</summary>
        public void SendMessage(string methodName)
        {
            if (!activeInHierarchy) return;
            bool found = false;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.Has(methodName)) { found = true; mb.Send(methodName); }
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- lifecycle

        /// <summary>activeInHierarchy changed: Awake/OnEnable or OnDisable down the hierarchy.</summary>
        internal void Activate(bool on)
        {
            foreach (var c in m_Components.ToArray())
                if (c is Behaviour b && !b.m_Destroyed)
                {
                    if (on) { if (activeInHierarchy) b.OnGoActivated(); }
                    else b.OnGoDeactivated();
                }
            foreach (var ch in m_Transform.m_Children.ToArray())
                if (ch.gameObject.m_ActiveSelf) ch.gameObject.Activate(on);
        }

        /// <summary>A new hierarchy (Instantiate) enters the scene.</summary>
        internal void ActivateNew()
        {
            if (activeInHierarchy) Activate(true);
        }

        internal void DestroyNow()
        {
            if (m_Destroyed) return;
            if (activeInHierarchy) Activate(false);
            foreach (var ch in m_Transform.m_Children.ToArray()) ch.gameObject.DestroyNow();
            foreach (var c in m_Components.ToArray()) c.DestroyNow();
            m_Transform.m_Parent?.m_Children.Remove(m_Transform);
            m_Destroyed = true;
            s_All.Remove(this);
        }
    }
}
