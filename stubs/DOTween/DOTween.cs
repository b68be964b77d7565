// Small working replacement for DOTween, written for this project's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    /// <summary>
    /// Only six of DOTween's ease types exist here, and any value Evaluate does not handle falls
    /// back to linear.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutExpo,
        InExpo,
        OutQuad,
        OutCirc,
        OutBack
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal bool hasTarget;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action<float> apply;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return TweenRunner.Add(target, duration, t => target.localScale = start + (endValue - start) * t);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return TweenRunner.Add(target, duration, t => target.position = start + (endValue - start) * t);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float start = target.localPosition.y;
            return TweenRunner.Add(target, duration, t =>
            {
                Vector3 p = target.localPosition;
                p.y = start + (endValue - start) * t;
                target.localPosition = p;
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float start = target.anchoredPosition.x;
            return TweenRunner.Add(target, duration, t =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = start + (endValue - start) * t;
                target.anchoredPosition = p;
            });
        }
    }

    public static class DOTween
    {
        // Tweens the alpha of the colour read at creation; its RGB is kept.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            Color start = getter();
            return TweenRunner.Add(null, duration, t =>
            {
                Color c = start;
                c.a = start.a + (endValue - start.a) * t;
                setter(c);
            });
        }
    }

    internal static class TweenRunner
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        internal static Tweener Add(UnityEngine.Object target, float duration, Action<float> apply)
        {
            var tween = new Tweener { target = target, hasTarget = target != null, duration = duration, apply = apply };
            _tweens.Add(tween);
            return tween;
        }

        // Tweens added while stepping wait for the next step.
        internal static void Step(float dt)
        {
            // Nothing advances unless Step is called, whereas DOTween updates its own tweens every
            // frame.
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.hasTarget && tween.target == null)
                {
                    _tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += dt;
                float f = tween.duration > 0f ? Mathf.Clamp01(tween.elapsed / tween.duration) : 1f;
                tween.apply(Evaluate(tween.ease, f));
                if (f < 1f) continue;
                _tweens.Remove(tween);
                try
                {
                    tween.onComplete?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Clear()
        {
            _tweens.Clear();
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InExpo:
                    return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.OutBack:
                    const float s = 1.70158f;
                    float u = t - 1f;
                    return u * u * ((s + 1f) * u + s) + 1f;
                default:
                    return t;
            }
        }
    }
}
