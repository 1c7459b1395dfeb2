// Replacement for the LeanTween plug-in: tweens advanced each frame by a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeInOutQuad,
}

/// <summary>
/// The tween engine. Its runner is a hidden object kept across scene loads, made by init() or by
/// the first tween; the runner's Update advances every tween by Time.deltaTime.
/// </summary>
public class LeanTween : MonoBehaviour
{
    static LeanTween runner;
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static void init()
    {
        if (runner != null)
            return;
        GameObject go = new GameObject("~LeanTween");
        DontDestroyOnLoad(go);
        runner = go.AddComponent<LeanTween>();
    }

    static LTDescr Add(GameObject gameObject, float time, Action<LTDescr, float> apply)
    {
        init();
        LTDescr tween = new LTDescr(gameObject, time, apply);
        tweens.Add(tween);
        return tween;
    }

    /// <summary>Tweens a float, reported through setOnUpdate(Action&lt;float&gt;).</summary>
    public static LTDescr value(float from, float to, float time)
    {
        return Add(null, time, (d, e) => d.onUpdateFloat?.Invoke(from + (to - from) * e));
    }

    /// <summary>Tweens a colour, reported through setOnUpdate(Action&lt;Color&gt;).</summary>
    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        return Add(gameObject, time, (d, e) => d.onUpdateColor?.Invoke(Color.Lerp(from, to, e)));
    }

    /// <summary>Tweens the object's localScale from its current value to <paramref name="to"/>.</summary>
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform target = gameObject.transform;
        Vector3 from = target.localScale;
        return Add(gameObject, time, (d, e) => target.localScale = from + (to - from) * e);
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(null, delayTime, null).setOnComplete(callback);
    }

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return Add(gameObject, delayTime, null).setOnComplete(callback);
    }

    /// <summary>Stops every tween of the object, running their completion callbacks when asked.</summary>
    public static void cancel(GameObject gameObject, bool callOnComplete = false)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.done || !ReferenceEquals(tween.gameObject, gameObject))
                continue;
            tween.done = true;
            if (callOnComplete)
                tween.callOnCompletes();
        }
    }

    public static LTSeq sequence()
    {
        init();
        return new LTSeq();
    }

    void Update()
    {
        // Tweens started by callbacks during this loop first move on the next frame.
        int count = tweens.Count;
        for (int i = 0; i < count; i++)
        {
            if (!tweens[i].done)
                tweens[i].Advance(Time.deltaTime);
        }
        tweens.RemoveAll(t => t.done);
    }
}

/// <summary>One tween: waits its delay, then eases from 0 to 1 over its time.</summary>
public class LTDescr
{
    internal readonly GameObject gameObject;
    readonly bool hasObject;
    internal readonly float time;
    internal float delay;
    float passed;
    bool pingPong;
    bool forward = true;
    internal bool done;
    Func<float, float> ease = t => t;
    readonly Action<LTDescr, float> apply;
    Action onComplete;
    internal Action<float> onUpdateFloat;
    internal Action<Color> onUpdateColor;

    internal LTDescr(GameObject gameObject, float time, Action<LTDescr, float> apply)
    {
        this.gameObject = gameObject;
        hasObject = !ReferenceEquals(gameObject, null);
        this.time = time;
        this.apply = apply;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        if (easeType == LeanTweenType.easeInOutQuad)
            ease = t => t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
        else
            ease = t => t;
        return this;
    }

    /// <summary>Shakes toward the end value and settles back at the start value.</summary>
    public LTDescr setEasePunch()
    {
        ease = t => Mathf.Sin(t * Mathf.PI * 3f) * (1f - t);
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        onUpdateFloat = onUpdate;
        return this;
    }

    public LTDescr setOnUpdate(Action<Color> onUpdate)
    {
        onUpdateColor = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    /// <summary>Runs back and forth until cancelled; it never completes.</summary>
    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        return this;
    }

    public void callOnCompletes()
    {
        onComplete?.Invoke();
    }

    internal void Advance(float dt)
    {
        // A tween dies with its object, as Unity destroys it.
        if (hasObject && gameObject == null)
        {
            done = true;
            return;
        }
        passed += dt;
        if (passed < delay)
            return;
        float t = time > 0f ? Mathf.Min((passed - delay) / time, 1f) : 1f;
        apply?.Invoke(this, ease(forward ? t : 1f - t));
        if (t < 1f)
            return;
        if (pingPong)
        {
            forward = !forward;
            passed -= time;
            return;
        }
        done = true;
        callOnCompletes();
    }
}

/// <summary>Steps that run one after another: tweens, pauses and callbacks.</summary>
public class LTSeq
{
    static int lastId;
    float end;

    public int id { get; } = ++lastId;

    public LTSeq append(LTDescr tween)
    {
        tween.delay += end;
        end = tween.delay + tween.time;
        return this;
    }

    public LTSeq append(float delay)
    {
        end += delay;
        return this;
    }

    public LTSeq append(Action callback)
    {
        LeanTween.delayedCall(end, callback);
        return this;
    }
}
