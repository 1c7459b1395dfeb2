// Stand-in for Unity's engine API: UnityEngine.Events (UnityEvent, UnityAction) and the editor's UnityEventTools.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Runtime listeners, and persistent ones (a scene's calls: an object and a method name, kept
    /// and remapped by Instantiate); Invoke calls the listeners present when it starts.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void AddListener(UnityAction call) => m_Calls.Add(call);
        public void RemoveAllListeners() => m_Calls.Clear();
        internal void AddPersistentCall(Object target, string methodName) =>
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName });

        public void Invoke()
        {
            foreach (var call in m_PersistentCalls.ToArray())
                call.m_Target.GetType().GetMethod(call.m_MethodName).Invoke(call.m_Target, null);
            foreach (var call in m_Calls.ToArray()) call();
        }
    }

    [Serializable]
    class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>What the editor does when a scene's button gets a call: a persistent listener.</summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) =>
            unityEvent.AddPersistentCall((UnityEngine.Object)call.Target, call.Method.Name);
    }
}
