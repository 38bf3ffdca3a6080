// Stand-in for LeanTween, the tweening plug-in of the Unity asset store, which no registry serves:
// move, color, value (a timer), setOnComplete, id and cancel. Tweens advance with the engine's
// frames and end exactly on their target; a tween of a destroyed object ends without completing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LTDescr
{
    public int id;
    internal float time, passed;
    internal Action<float> step;
    internal UnityEngine.Object owner;
    internal Action onComplete;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static int lastId;

    private static LTDescr Add(float time, UnityEngine.Object owner, Action<float> step)
    {
        var tween = new LTDescr { id = ++lastId, time = time, owner = owner, step = step };
        tweens.Add(tween);
        return tween;
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        var from = gameObject.transform.position;
        return Add(time, gameObject, k => gameObject.transform.position = from + (to - from) * k);
    }

    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        var from = rectTransform.localPosition;
        return Add(time, rectTransform, k => rectTransform.localPosition = from + (to - from) * k);
    }

    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        var sprite = gameObject.GetComponent<SpriteRenderer>();
        var from = sprite.color;
        return Add(time, gameObject, k => sprite.color = new Color(from.r + (to.r - from.r) * k,
            from.g + (to.g - from.g) * k, from.b + (to.b - from.b) * k, from.a + (to.a - from.a) * k));
    }

    public static LTDescr value(float from, float to, float time) => Add(time, null, null);

    public static void cancel(int id) => tweens.RemoveAll(t => t.id == id);
    public static void cancelAll() => tweens.Clear();

    internal static void update()
    {
        foreach (var tween in tweens.ToList())
        {
            if (!tweens.Contains(tween)) continue;
            if (tween.owner is not null && !tween.owner)
            {
                tweens.Remove(tween);
                continue;
            }
            tween.passed += Time.deltaTime;
            var k = Math.Min(1f, tween.passed / tween.time);
            tween.step?.Invoke(k);
            if (k < 1f) continue;
            tweens.Remove(tween);
            tween.onComplete?.Invoke();
        }
    }
}
