// Replacement for the LeanTween library, written from its callers: tweens run on the engine clock; each
// moves, scales, rotates or counts a value, then runs its onComplete (or loops); cancel drops a tween unfinished.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every ease setter returns the tween unchanged, so all tweens run linearly, where LeanTween
/// shapes their progress by the chosen curve; init ignores its limit, and the list grows as needed.
/// </summary>
public enum LeanTweenType { notUsed, linear, easeOutBack, easeOutCirc, easeOutCubic, easeOutElastic }

public class LTDescr
{
    internal GameObject target;
    internal float duration, elapsed;
    internal Action<float> apply;
    internal Action<float> onUpdate;
    internal Action onComplete;
    internal int loopCount = 0;
    internal bool destroyOnComplete;

    public LTDescr setEase(LeanTweenType ease) { return this; }
    public LTDescr setEaseLinear() { return this; }
    public LTDescr setEaseOutBack() { return this; }
    public LTDescr setEaseOutCirc() { return this; }
    public LTDescr setEaseOutCubic() { return this; }
    public LTDescr setEaseOutElastic() { return this; }
    public LTDescr setLoopCount(int count) { loopCount = count; return this; }
    public LTDescr setOnComplete(Action action) { onComplete = action; return this; }
    public LTDescr setOnUpdate(Action<float> action) { onUpdate = action; return this; }
    public LTDescr setDestroyOnComplete(bool destroy) { destroyOnComplete = destroy; return this; }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static bool hooked;

    public static void init(int maxTweens) { }

    static LTDescr Add(GameObject target, float duration, Action<float> apply)
    {
        if (!hooked) { hooked = true; Engine.LateTick += Tick; Engine.Resetting += () => tweens.Clear(); }
        LTDescr tween = new LTDescr { target = target, duration = duration, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    static void Tick(float dt)
    {
        foreach (LTDescr tween in tweens.ToList())
        {
            if (!tweens.Contains(tween)) continue;
            if ((object)tween.target != null && tween.target == null) { tweens.Remove(tween); continue; }
            tween.elapsed += dt;
            float t = tween.duration <= 0f ? 1f : Math.Min(1f, tween.elapsed / tween.duration);
            tween.apply?.Invoke(t);
            if (t < 1f) continue;
            if (tween.loopCount < 0 || tween.loopCount > 1)
            {
                if (tween.loopCount > 1) tween.loopCount--;
                tween.elapsed = 0f;
                continue;
            }
            tweens.Remove(tween);
            tween.onComplete?.Invoke();
            if (tween.destroyOnComplete && tween.target != null) UnityEngine.Object.Destroy(tween.target);
        }
    }

    static Func<float, float> Lerp(float from, float to) { return t => from + (to - from) * t; }

    public static LTDescr value(float from, float to, float time)
    {
        LTDescr tween = null;
        tween = Add(null, time, t => tween.onUpdate?.Invoke(Lerp(from, to)(t)));
        return tween;
    }
    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr tween = null;
        tween = Add(gameObject, time, t => tween.onUpdate?.Invoke(Lerp(from, to)(t)));
        return tween;
    }

    static LTDescr MoveTo(Transform transform, Func<Vector3> to, float time, bool local)
    {
        Vector3 from = local ? transform.localPosition : transform.position;
        LTDescr tween = null;
        tween = Add(transform.gameObject, time, t =>
        {
            Vector3 at = Vector3.Lerp(from, to(), t);
            if (local) transform.localPosition = at; else transform.position = at;
            tween.onUpdate?.Invoke(t);
        });
        return tween;
    }
    public static LTDescr move(GameObject gameObject, Vector3 to, float time) { return MoveTo(gameObject.transform, () => to, time, false); }
    public static LTDescr move(GameObject gameObject, Transform to, float time) { return MoveTo(gameObject.transform, () => to.position, time, false); }
    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time) { return MoveTo(rectTransform, () => to, time, true); }
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { return MoveTo(gameObject.transform, () => to, time, true); }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return scale(gameObject.transform, to, time); }
    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time) { return scale((Transform)rectTransform, to, time); }
    static LTDescr scale(Transform transform, Vector3 to, float time)
    {
        Vector3 from = transform.localScale;
        return Add(transform.gameObject, time, t => transform.localScale = Vector3.Lerp(from, to, t));
    }

    /// <summary>Turns the object about z by <paramref name="to"/> degrees from where it stands.</summary>
    public static LTDescr rotate(RectTransform rectTransform, float to, float time) { return rotateZ(rectTransform.gameObject, to, time); }
    /// <summary>
    /// Turns by the angle from the current rotation, while LeanTween's rotateZ turns to that angle,
    /// so the two agree only when the object starts at zero.
    /// </summary>
    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        Transform transform = gameObject.transform;
        Quaternion from = transform.rotation;
        LTDescr tween = null;
        tween = Add(gameObject, time, t =>
        {
            transform.rotation = from * Quaternion.AngleAxis(to * t, new Vector3(0, 0, 1));
            tween.onUpdate?.Invoke(to * t);
        });
        return tween;
    }

    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        UnityEngine.UI.Graphic graphic = rectTransform.gameObject.GetComponent<UnityEngine.UI.Image>();
        float from = graphic.color.a;
        return Add(rectTransform.gameObject, time, t => { Color c = graphic.color; c.a = from + (to - from) * t; graphic.color = c; });
    }

    public static void cancel(GameObject gameObject) { tweens.RemoveAll(t => ReferenceEquals(t.target, gameObject)); }
    public static void cancel(RectTransform rectTransform) { cancel(rectTransform.gameObject); }
}
