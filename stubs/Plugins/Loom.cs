// Replacement for the Loom threading helper: a main-thread queue run by a hidden runner object, and worker-thread jobs.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class Loom : MonoBehaviour
{
    static Loom current;
    static readonly List<Action> queued = new List<Action>();

    /// <summary>The runner: a hidden object kept across scene loads, made on first use.</summary>
    public static Loom Current
    {
        get
        {
            if (current == null)
            {
                GameObject go = new GameObject("~Loom");
                DontDestroyOnLoad(go);
                current = go.AddComponent<Loom>();
            }
            return current;
        }
    }

    /// <summary>Runs the action in the runner's next Update; any thread may queue.</summary>
    public static void QueueOnMainThread(Action action)
    {
        lock (queued)
        {
            _ = Current;
            queued.Add(action);
        }
    }

    /// <summary>Runs the action on a worker thread.</summary>
    public static void RunAsync(Action action)
    {
        Task.Run(action);
    }

    void Update()
    {
        Action[] actions;
        lock (queued)
        {
            actions = queued.ToArray();
            queued.Clear();
        }
        foreach (Action action in actions)
            action();
    }
}
