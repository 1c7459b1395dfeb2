// Stand-in for Unity's engine API: Component and Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        /// <summary>The first T on this object or up through its parents.</summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T found) return found;
            return default;
        }
        public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);

        /// <summary>OnDisable, OnDestroy, then gone.</summary>
        internal virtual void DestroyNow()
        {
            if (m_Destroyed) return;
            if (this is Behaviour b) b.OnGoDeactivated();
            if (this is MonoBehaviour mb) mb.OnDestroyed();
            m_Destroyed = true;
            m_GameObject.m_Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal static readonly List<Behaviour> s_All = new List<Behaviour>();
        [SerializeField] bool m_Enabled = true;
        internal bool m_EnabledState;   // OnEnable delivered and not yet undone
        internal bool m_Pending;        // created inside EngineLoop.Build: no messages until it ends

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!value) SetEnabledState(false);
                else if (gameObject.activeInHierarchy) OnGoActivated();
            }
        }

        public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && gameObject.activeInHierarchy;

        internal virtual void OnGoActivated()
        {
            if (!m_Pending && m_Enabled) SetEnabledState(true);
        }

        internal void OnGoDeactivated()
        {
            SetEnabledState(false);
            if (this is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal void SetEnabledState(bool on)
        {
            if (m_EnabledState == on) return;
            m_EnabledState = on;
            OnEnabledChanged(on);
        }

        /// <summary>OnEnable/OnDisable for scripts; engine components reset or stop here.</summary>
        internal virtual void OnEnabledChanged(bool on) { }

        /// <summary>Per-frame work of engine components (Animator, AudioSource), after Update and coroutines.</summary>
        internal virtual void EngineTick() { }
    }
}
