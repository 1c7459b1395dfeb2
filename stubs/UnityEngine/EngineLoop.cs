// Stand-in for Unity's engine API: the player loop (EngineLoop, not a Unity type: the start drives it) and Time.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Unity's frame loop, run by hand: Step() is one frame of fixed 1/60 s game time: Start for new
    /// scripts, Update, coroutines, animators and audio, LateUpdate, destroys, a pending scene load,
    /// then Input's one-frame states reset.
    /// </summary>
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<Object> s_Destroys = new List<Object>();
        static int s_Building;
        internal static readonly List<Behaviour> s_Built = new List<Behaviour>();

        internal static bool IsBuilding => s_Building > 0;

        public static void Step()
        {
            Time.Advance();
            Behaviour.s_All.RemoveAll(b => b.m_Destroyed);
            var all = Behaviour.s_All.ToArray();
            foreach (var b in all)
                if (b is MonoBehaviour mb && !mb.m_Started && mb.isActiveAndEnabled && !mb.m_Pending) mb.CallStart();
            Phase(all, "Update");
            foreach (var b in all)
                if (b is MonoBehaviour mb && mb.m_Coroutines.Count > 0 && !mb.m_Destroyed) mb.StepCoroutines();
            foreach (var b in all)
                if (!(b is MonoBehaviour) && b.isActiveAndEnabled) b.EngineTick();
            Phase(all, "LateUpdate");
            var destroys = s_Destroys.ToArray();
            s_Destroys.Clear();
            foreach (var o in destroys) DestroyNow(o);
            SceneManager.RunPending();
            Input.EndFrame();
        }

        static void Phase(Behaviour[] all, string message)
        {
            foreach (var b in all)
                if (b is MonoBehaviour mb && mb.m_Started && mb.isActiveAndEnabled && mb.Has(message)) mb.Send(message);
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4); n > 0; n--) Step();
        }

        /// <summary>
        /// Builds a scene: objects created inside build get no Awake/OnEnable until it returns, then
        /// all of them in creation order, as when Unity loads a scene.
        /// </summary>
        public static void Build(Action build)
        {
            s_Building++;
            try { build(); }
            finally { s_Building--; }
            if (IsBuilding) return;
            var built = s_Built.ToArray();
            s_Built.Clear();
            foreach (var b in built) b.m_Pending = false;
            foreach (var b in built)
                if (!b.m_Destroyed && b.gameObject.activeInHierarchy) b.OnGoActivated();
        }

        /// <summary>Destroys every scene object that is not DontDestroyOnLoad (what a scene change does).</summary>
        public static void Unload()
        {
            foreach (var go in GameObject.s_All.ToArray())
                if (go.transform.parent == null && !go.m_DontDestroy && !go.isPrefab) go.DestroyNow();
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (obj != null) s_Destroys.Add(obj);
        }

        static void DestroyNow(Object o)
        {
            if (o is GameObject go) go.DestroyNow();
            else if (o is Component c) c.DestroyNow();
            else if (o != null) o.m_Destroyed = true;
        }
    }

    /// <summary>Game time from the frame loop: 1/60 s a frame.</summary>
    public static class Time
    {
        internal static double s_Time;

        public static float time => (float)s_Time;
        public static float deltaTime => EngineLoop.FrameTime;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            s_Time += EngineLoop.FrameTime;
        }
    }
}
