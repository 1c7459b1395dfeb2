// Replacement for More Effective Coroutines (MEC): IEnumerator<float> coroutines run by a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    /// <summary>What RunCoroutine returns.</summary>
    public struct CoroutineHandle
    {
    }

    /// <summary>
    /// A coroutine yields the Time.time it waits for: 0 or WaitForOneFrame resume it on the next
    /// frame. The runner is a hidden object kept across scene loads, made on first use.
    /// </summary>
    public class Timing : MonoBehaviour
    {
        public const float WaitForOneFrame = float.NegativeInfinity;

        static Timing instance;
        readonly List<Process> processes = new List<Process>();

        class Process
        {
            public IEnumerator<float> routine;
            public int yieldedFrame;
        }

        public static Timing Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("~Timing");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<Timing>();
                }
                return instance;
            }
        }

        /// <summary>Runs the coroutine up to its first yield at once; the rest runs frame by frame.</summary>
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            Process process = new Process { routine = coroutine };
            if (Step(process))
                Instance.processes.Add(process);
            return new CoroutineHandle();
        }

        /// <summary>Runs to the next yield; false once the coroutine has ended or thrown.</summary>
        static bool Step(Process process)
        {
            try
            {
                if (!process.routine.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            process.yieldedFrame = Time.frameCount;
            return true;
        }

        void Update()
        {
            // Coroutines started during this loop first wait for the next frame.
            int count = processes.Count;
            for (int i = 0; i < count; i++)
            {
                Process process = processes[i];
                if (process.yieldedFrame < Time.frameCount && process.routine.Current <= Time.time && !Step(process))
                    process.routine = null;
            }
            processes.RemoveAll(p => p.routine == null);
        }
    }
}
