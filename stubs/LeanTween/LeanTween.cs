// Stand-in for the LeanTween tweening add-on: a small tween engine for the calls the scripts make,
// stepped once per frame by the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One running tween or delayed call, bound to the object that cancel and isTweening look up.
/// </summary>
public class LTDescr
{
    internal object Key;
    internal UnityEngine.Object Target;
    internal float Time;
    internal float Passed;
    internal Action<float> Apply;
    internal Action OnComplete;
    internal bool EaseOutBack;
    internal bool PingPong;
    internal bool Backwards;
    internal int LoopCount = 1;
    internal bool Removed;

    public LTDescr setOnComplete(Action onComplete)
    {
        OnComplete = onComplete;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        PingPong = true;
        LoopCount = -1;
        return this;
    }

    /// <summary>
    /// Plays the tween that many times from its start; -1 repeats forever.
    /// </summary>
    public LTDescr setLoopCount(int loopCount)
    {
        PingPong = false;
        LoopCount = loopCount;
        return this;
    }

    public LTDescr setEaseOutBack()
    {
        EaseOutBack = true;
        return this;
    }

    internal bool TargetDestroyed
    {
        get { return (object)Target != null && Target == null; }
    }

    internal void ApplyRatio(float ratio)
    {
        if (Apply == null)
        {
            return;
        }
        if (Backwards)
        {
            ratio = 1f - ratio;
        }
        if (EaseOutBack)
        {
            const float c1 = 1.70158f;
            const float c3 = c1 + 1f;
            float t = ratio - 1f;
            ratio = 1f + c3 * t * t * t + c1 * t * t;
        }
        Apply(ratio);
    }

    /// <summary>
    /// Advances the tween; true when it has finished.
    /// </summary>
    internal bool Advance(float dt)
    {
        Passed += dt;
        while (Passed >= Time)
        {
            if (LoopCount == 1 || LoopCount == 0 || Time <= 0f)
            {
                ApplyRatio(1f);
                return true;
            }
            Passed -= Time;
            if (LoopCount > 1)
            {
                LoopCount--;
            }
            if (PingPong)
            {
                Backwards = !Backwards;
            }
        }
        ApplyRatio(Passed / Time);
        return false;
    }
}

public class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    private static LTDescr Add(object key, UnityEngine.Object target, float time, Action<float> apply)
    {
        var d = new LTDescr { Key = key, Target = target, Time = time, Apply = apply };
        tweens.Add(d);
        return d;
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = gameObject.transform.position;
        return Add(gameObject, gameObject, time, r => gameObject.transform.position = from + (to - from) * r);
    }

    public static LTDescr moveY(RectTransform rectTransform, float to, float time)
    {
        float from = rectTransform.anchoredPosition.y;
        return Add(rectTransform, rectTransform, time, r =>
        {
            Vector2 p = rectTransform.anchoredPosition;
            rectTransform.anchoredPosition = new Vector2(p.x, from + (to - from) * r);
        });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = gameObject.transform.localScale;
        return Add(gameObject, gameObject, time, r => gameObject.transform.localScale = from + (to - from) * r);
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, gameObject, time, r => callOnUpdate(from + (to - from) * r));
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        float from = canvasGroup.alpha;
        return Add(canvasGroup.gameObject, canvasGroup, time, r => canvasGroup.alpha = from + (to - from) * r);
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(null, null, delayTime, null).setOnComplete(callback);
    }

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return Add(gameObject, gameObject, delayTime, null).setOnComplete(callback);
    }

    /// <summary>
    /// Tweens are matched by the exact object they were created with. So cancelling a GameObject
    /// leaves moveY tweens on its RectTransform running, and cancelling a RectTransform stops only
    /// those moveY tweens. LeanTween instead cancels, and with isTweening checks, a RectTransform
    /// through its GameObject.
    /// </summary>
    public static void cancel(GameObject gameObject)
    {
        CancelKey(gameObject);
    }

    public static void cancel(RectTransform rectTransform)
    {
        CancelKey(rectTransform);
    }

    public static bool isTweening(GameObject gameObject)
    {
        return IsTweeningKey(gameObject);
    }

    public static bool isTweening(RectTransform rectTransform)
    {
        return IsTweeningKey(rectTransform);
    }

    private static void CancelKey(object key)
    {
        if (key == null)
        {
            return;
        }
        foreach (var d in tweens)
        {
            if (ReferenceEquals(d.Key, key))
            {
                d.Removed = true;
            }
        }
        tweens.RemoveAll(d => d.Removed);
    }

    private static bool IsTweeningKey(object key)
    {
        return key != null && tweens.Exists(d => !d.Removed && !d.TargetDestroyed && ReferenceEquals(d.Key, key));
    }

    internal static void Step(float dt)
    {
        foreach (var d in tweens.ToArray())
        {
            if (d.Removed)
            {
                continue;
            }
            if (d.TargetDestroyed)
            {
                d.Removed = true;
                continue;
            }
            if (d.Advance(dt) && !d.Removed)
            {
                d.Removed = true;
                d.OnComplete?.Invoke();
            }
        }
        tweens.RemoveAll(d => d.Removed);
    }

    internal static void Reset()
    {
        foreach (var d in tweens)
        {
            d.Removed = true;
        }
        tweens.Clear();
    }
}
