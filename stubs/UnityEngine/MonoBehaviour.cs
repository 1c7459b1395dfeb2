// Stand-in for Unity's engine API: MonoBehaviour (messages found by reflection, coroutines) and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        internal override void OnGoActivated()
        {
            if (m_Pending) return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                Send("Awake");
                if (m_Destroyed || !gameObject.activeInHierarchy) return;
            }
            base.OnGoActivated();
        }

        internal override void OnEnabledChanged(bool on) => Send(on ? "OnEnable" : "OnDisable");

        internal void OnDestroyed()
        {
            if (m_Awoken) Send("OnDestroy");
            StopAllCoroutines();
        }

        /// <summary>Start runs as a coroutine when it returns IEnumerator.</summary>
        internal void CallStart()
        {
            m_Started = true;
            if (Send("Start") is IEnumerator e) StartCoroutine(e);
        }

        // ---- messages

        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The parameterless method of that name, public or not, declared by the script's classes.</summary>
        static MethodInfo FindMethod(Type type, string name)
        {
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue((type, name), out var found)) return found;
                // Only parameterless methods are found, so a message method declared with one
                // parameter is never called here, while Unity can call such methods, as with
                // OnApplicationPause or SendMessage with a value.
                for (var t = type; t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                    found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                return s_Methods[(type, name)] = found;
            }
        }

        /// <summary>Invokes a message; an exception is logged and the frame goes on, like Unity.</summary>
        internal object Send(string message)
        {
            try { return FindMethod(GetType(), message)?.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal bool Has(string message) => FindMethod(GetType(), message) != null;

        // ---- coroutines

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            var m = FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Begin((IEnumerator)m.Invoke(this, null), methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(routine, methodName);
            m_Coroutines.Add(c);
            c.Advance();
            return c;
        }

        /// <summary>Stops the coroutines started with StartCoroutine(methodName).</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (var c in m_Coroutines) if (c.m_MethodName == methodName) c.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in m_Coroutines) if (c.m_Routine == routine) c.Stop();
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        public void StopAllCoroutines()
        {
            foreach (var c in m_Coroutines) c.Stop();
            m_Coroutines.Clear();
        }

        internal void StepCoroutines()
        {
            foreach (var c in m_Coroutines.ToArray())
            {
                if (m_Destroyed) return;
                c.Advance();
            }
            m_Coroutines.RemoveAll(c => c.m_Done);
        }
    }

    public class YieldInstruction { }

    /// <summary>A running coroutine; yield it to wait until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator m_Routine;
        internal readonly string m_MethodName;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        static readonly object s_NextFrame = new object();
        object m_Wait;
        Coroutine m_Waiter;   // resumed as soon as this one ends
        int m_WaitFrame;
        double m_ResumeAt;

        internal Coroutine(IEnumerator routine, string methodName)
        {
            m_Routine = routine;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            m_Done = true;
            m_Stack.Clear();
        }

        bool Waiting()
        {
            switch (m_Wait)
            {
                case null: return false;
                case Coroutine c: return !c.m_Done;
                case WaitForSeconds _: return Time.frameCount <= m_WaitFrame || Time.s_Time < m_ResumeAt - 1e-6;
                default: return Time.frameCount <= m_WaitFrame;
            }
        }

        /// <summary>Runs the routine until it yields something that is not done yet.</summary>
        internal void Advance()
        {
            while (!m_Done)
            {
                if (Waiting()) return;
                m_Wait = null;
                if (m_Stack.Count == 0)
                {
                    m_Done = true;
                    m_Waiter?.Advance();
                    return;
                }
                var top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_Done) return;
                if (!moved) { m_Stack.Pop(); continue; }
                var y = top.Current;
                m_WaitFrame = Time.frameCount;
                if (y is WaitForSeconds w) { m_Wait = w; m_ResumeAt = Time.s_Time + w.m_Seconds; }
                else if (y is Coroutine c) { m_Wait = c; c.m_Waiter = this; }
                else if (y is IEnumerator e) m_Stack.Push(e);
                else m_Wait = s_NextFrame;   // null, a number or anything else: the next frame
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>Yielded like a nested IEnumerator: waits while keepWaiting, checked once a frame.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }
}
