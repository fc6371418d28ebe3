// Stand-in for LeanTween: moves a transform's local y over time with an ease, after an optional
// delay, then calls back; tweens advance once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal Transform target;
    internal float to, time, elapsed, from;
    internal bool begun;
    internal Func<float, float> ease = t => t;
    internal Action onComplete;
    public float delay;

    public LTDescr setEaseOutExpo() { ease = t => t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t); return this; }
    public LTDescr setEaseInExpo() { ease = t => t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1)); return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr() => EngineLoop.updaters.Add(Advance);

    internal static LTDescr Start(Transform target, float to, float time)
    {
        var tween = new LTDescr { target = target, to = to, time = time };
        tweens.Add(tween);
        return tween;
    }

    static void Advance()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tween.target) { tweens.Remove(tween); continue; }
            tween.elapsed += Time.deltaTime;
            if (tween.elapsed < tween.delay) continue;
            if (!tween.begun) { tween.begun = true; tween.from = tween.target.localPosition.y; }
            float t = tween.time <= 0 ? 1 : Mathf.Clamp((tween.elapsed - tween.delay) / tween.time, 0, 1);
            Vector3 p = tween.target.localPosition;
            tween.target.localPosition = new Vector3(p.x, tween.from + (tween.to - tween.from) * tween.ease(t), p.z);
            if (t < 1) continue;
            tweens.Remove(tween);
            tween.onComplete?.Invoke();
        }
    }
}

public static class LeanTweenExtensions
{
    public static LTDescr LeanMoveLocalY(this Transform transform, float to, float time) => LTDescr.Start(transform, to, time);
}
