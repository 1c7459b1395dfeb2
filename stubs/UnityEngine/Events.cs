// Stand-in for Unity's engine API: UnityEngine.Events (UnityEvent, UnityAction).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Runtime listeners only; Invoke calls the listeners present when it starts.</summary>
    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => m_Calls.Add(call);
        public void RemoveAllListeners() => m_Calls.Clear();

        public void Invoke()
        {
            foreach (var call in m_Calls.ToArray()) call();
        }
    }
}
