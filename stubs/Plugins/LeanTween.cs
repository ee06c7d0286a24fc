// Stand-in for the LeanTween asset-store package: move (a RectTransform's anchoredPosition) and
// textAlpha (the alpha of the Text on a RectTransform's object) tween over frames, advanced once
// per frame by the engine's frame hook with Time.deltaTime. A finished tween sets its end value,
// then calls onComplete. cancel(gameObject) drops that object's tweens without completing them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only easeOutCubic is defined here. LeanTween's own LeanTweenType has many more values, linear
/// and easeOutQuad among them.
/// </summary>
public enum LeanTweenType
{
    easeOutCubic
}

public class LTDescr
{
    public Action onComplete;

    internal GameObject target;
    internal float duration;
    internal float passed;
    internal bool easeOutCubic; // linear until setEase
    internal Action<float> apply;

    public LTDescr setOnComplete(Action action)
    {
        onComplete = action;
        return this;
    }

    public LTDescr setEase(LeanTweenType type)
    {
        easeOutCubic = type == LeanTweenType.easeOutCubic;
        return this;
    }

    internal float Eased(float k)
    {
        if (easeOutCubic)
        {
            float r = 1f - k;
            return 1f - r * r * r;
        }
        return k;
    }
}

public class LeanTween : MonoBehaviour
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        PlayerLoop.AddFrameHook(Tick);
        PlayerLoop.Resetting += () => tweens.Clear();
    }

    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        Vector2 from = rectTrans.anchoredPosition;
        // The z of to is dropped, so only the x and y of anchoredPosition move. LeanTween's move
        // for a RectTransform tweens anchoredPosition3D.
        Vector2 end = new Vector2(to.x, to.y);
        return Add(rectTrans.gameObject, time, k =>
        {
            rectTrans.anchoredPosition = new Vector2(from.x + (end.x - from.x) * k, from.y + (end.y - from.y) * k);
        });
    }

    public static LTDescr textAlpha(RectTransform rectTransform, float to, float time)
    {
        Text text = rectTransform.GetComponent<Text>();
        float from = text.color.a;
        return Add(rectTransform.gameObject, time, k =>
        {
            Color c = text.color;
            c.a = from + (to - from) * k;
            text.color = c;
        });
    }

    public static void cancel(GameObject gameObject)
    {
        tweens.RemoveAll(t => ReferenceEquals(t.target, gameObject));
    }

    private static LTDescr Add(GameObject target, float time, Action<float> apply)
    {
        LTDescr tween = new LTDescr();
        tween.target = target;
        tween.duration = time;
        tween.apply = apply;
        tweens.Add(tween);
        return tween;
    }

    private static void Tick()
    {
        if (tweens.Count == 0)
        {
            return;
        }
        float dt = Time.deltaTime;
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tweens.Contains(tween))
            {
                continue; // cancelled by an earlier tween's onComplete
            }
            if (tween.target == null)
            {
                tweens.Remove(tween); // its object is gone
                continue;
            }
            tween.passed += dt;
            bool done = tween.passed >= tween.duration;
            tween.apply(done ? 1f : tween.Eased(tween.passed / tween.duration));
            if (!done)
            {
                continue;
            }
            tweens.Remove(tween);
            if (tween.onComplete != null)
            {
                try
                {
                    tween.onComplete();
                }
                catch (Exception e)
                {
                    Debug.LogError("LeanTween onComplete: " + e);
                }
            }
        }
    }
}
