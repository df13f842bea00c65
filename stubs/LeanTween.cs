/*
 * Small working replacement for the LeanTween tweening library, written from the game's calls:
 * value, move, moveY, scale, color and delayedCall tweens, with delays, ping-pong loops, a linear
 * or elastic ease and completion callbacks. They advance with the frames in scaled time, driven by
 * a behaviour that the replacement makes for itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only a linear curve and an elastic ease-out exist in this stub, while LeanTween's LeanTweenType
/// offers many more easing curves.
/// </summary>
public enum LeanTweenType { linear, easeOutElastic }

public class LTDescr
{
    internal GameObject target;
    internal float time, delay, passed;
    /// <summary>Ping-pong round trips left; -1 for ever, 0 for none.</summary>
    internal int loops;
    internal bool started, backward;
    internal LeanTweenType ease;
    internal Action begin;
    internal Action<float> apply;
    Action<float> onUpdate;
    internal Action<Color> onUpdateColor;
    internal Action onComplete;

    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Color> onUpdate) { onUpdateColor = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setLoopPingPong() { loops = -1; return this; }
    public LTDescr setLoopPingPong(int loops) { this.loops = loops; return this; }
    public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }

    internal void Value(float from, float to, float ratio) => onUpdate?.Invoke(from + (to - from) * ratio);

    /// <summary>Moves the tween on by dt; true when it has ended.</summary>
    internal bool Advance(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return false;
            dt = -delay;
        }
        if (!started)
        {
            started = true;
            begin?.Invoke();
        }
        passed += dt;
        float r = time <= 0f ? 1f : Math.Min(passed / time, 1f);
        apply?.Invoke(Ease(backward ? 1f - r : r));
        if (r < 1f) return false;
        if (loops == 0) return true;
        passed = 0f;
        if (!backward)
        {
            backward = true;
            return false;
        }
        backward = false;
        return loops > 0 && --loops == 0;
    }

    float Ease(float r)
    {
        if (ease == LeanTweenType.linear || r <= 0f || r >= 1f) return r;
        const float period = 0.3f;
        return (float)(Math.Pow(2, -10 * r) * Math.Sin((r - period / 4f) * (2 * Math.PI) / period) + 1);
    }
}

public static class LeanTween
{
    class Driver : MonoBehaviour
    {
        internal readonly List<LTDescr> tweens = new List<LTDescr>();

        void Update()
        {
            foreach (LTDescr tween in tweens.ToArray())
            {
                if (!tweens.Contains(tween)) continue;
                if ((object)tween.target != null && tween.target == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                if (!tween.Advance(Time.deltaTime)) continue;
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }

    static Driver driver;

    static LTDescr Add(GameObject target, float time, Action begin, Action<float> apply)
    {
        if (driver == null)
        {
            var go = new GameObject("LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<Driver>();
        }
        var tween = new LTDescr { target = target, time = time, begin = begin, apply = apply };
        driver.tweens.Add(tween);
        return tween;
    }

    public static LTDescr value(float from, float to, float time) => value((GameObject)null, from, to, time);

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr tween = Add(gameObject, time, null, null);
        tween.apply = r => tween.Value(from, to, r);
        return tween;
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) =>
        Add(gameObject, time, null, r => callOnUpdate(from + (to - from) * r));

    /// <summary>Colours the object's SpriteRenderer, when it has one, and hands the colour to the update.</summary>
    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
        LTDescr tween = Add(gameObject, time, null, null);
        tween.apply = r =>
        {
            Color color = Color.Lerp(from, to, r);
            if (renderer != null) renderer.color = color;
            tween.onUpdateColor?.Invoke(color);
        };
        return tween;
    }

    /// <summary>Moves the anchored position.</summary>
    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        Vector2 from = Vector2.zero;
        return Add(rectTransform.gameObject, time, () => from = rectTransform.anchoredPosition,
            r => rectTransform.anchoredPosition = from + ((Vector2)to - from) * r);
    }

    public static LTDescr moveY(RectTransform rectTransform, float to, float time)
    {
        float from = 0f;
        return Add(rectTransform.gameObject, time, () => from = rectTransform.anchoredPosition.y,
            r => rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, from + (to - from) * r));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = gameObject.transform.localScale,
            r => gameObject.transform.localScale = from + (to - from) * r);
    }

    /// <summary>Colours the object's Image.</summary>
    public static LTDescr color(RectTransform rectTransform, Color to, float time)
    {
        Image image = rectTransform.GetComponent<Image>();
        Color from = image.color;
        return Add(rectTransform.gameObject, time, () => from = image.color, r => image.color = Color.Lerp(from, to, r));
    }

    public static LTDescr delayedCall(float delayTime, Action callback) =>
        Add(null, delayTime, null, null).setOnComplete(callback);

    public static bool isTweening(GameObject gameObject) =>
        driver != null && driver.tweens.Exists(t => (object)t.target != null && t.target == gameObject);

    public static bool isTweening(RectTransform rectTransform) => isTweening(rectTransform.gameObject);

    public static void cancel(GameObject gameObject)
    {
        if (driver != null) driver.tweens.RemoveAll(t => (object)t.target != null && t.target == gameObject);
    }

    public static void cancel(RectTransform rectTransform) => cancel(rectTransform.gameObject);
}
