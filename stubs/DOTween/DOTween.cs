// Working replacement for the DOTween calls that the scripts make. A tween starts from the value its
// target has when it is made, is advanced once a frame by the engine stand-in's loop, ends exactly on
// the end value and then calls its OnComplete. A tween whose target is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { OutSine, InSine, InOutSine, OutBack, OutBounce }

    public class Tween
    {
        static readonly List<Tween> _running = new List<Tween>();

        readonly UnityEngine.Object _target;
        readonly float _duration;
        readonly Action<float> _apply;
        float _elapsed;
        Ease? _ease;
        Action _onComplete;

        /// <summary>
        /// apply takes the eased progress, exactly 1 at the end.
        /// </summary>
        internal Tween(UnityEngine.Object target, float duration, Action<float> apply)
        {
            _target = target;
            _duration = duration;
            _apply = apply;
            _running.Add(this);
        }

        public Tween SetEase(Ease ease)
        {
            _ease = ease;
            return this;
        }

        public Tween OnComplete(Action action)
        {
            _onComplete = action;
            return this;
        }

        internal static void KillAll() => _running.Clear();

        internal static void UpdateAll(float deltaTime)
        {
            foreach (var tween in _running.ToArray()) {
                if (!tween._target) {
                    _running.Remove(tween);
                    continue;
                }
                tween._elapsed += deltaTime;
                bool done = tween._elapsed >= tween._duration;
                tween._apply(done ? 1 : Evaluate(tween._ease, tween._elapsed / tween._duration));
                if (!done) continue;
                _running.Remove(tween);
                if (tween._onComplete != null) Engine.Guard(tween._onComplete);
            }
        }

        static float Evaluate(Ease? ease, float x)
        {
            switch (ease) {
                case Ease.OutSine: return MathF.Sin(x * MathF.PI / 2);
                case Ease.InSine: return 1 - MathF.Cos(x * MathF.PI / 2);
                case Ease.InOutSine: return (1 - MathF.Cos(x * MathF.PI)) / 2;
                case Ease.OutBack: return 1 + 2.70158f * MathF.Pow(x - 1, 3) + 1.70158f * MathF.Pow(x - 1, 2);
                case Ease.OutBounce:
                    if (x < 1 / 2.75f) return 7.5625f * x * x;
                    if (x < 2 / 2.75f) return 7.5625f * (x -= 1.5f / 2.75f) * x + 0.75f;
                    if (x < 2.5f / 2.75f) return 7.5625f * (x -= 2.25f / 2.75f) * x + 0.9375f;
                    return 7.5625f * (x -= 2.625f / 2.75f) * x + 0.984375f;
                // With no SetEase, progress stays linear here, while DOTween's default ease is
                // OutQuad.
                default: return x;
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 start = target.anchoredPosition;
            return new Tween(target, duration, t => {
                Vector2 v = t == 1 ? endValue : start + (endValue - start) * t;
                target.anchoredPosition = snapping ? new Vector2(MathF.Round(v.x), MathF.Round(v.y)) : v;
            });
        }

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Quaternion start = target.rotation, end = Quaternion.Euler(endValue);
            return new Tween(target, duration, t => target.rotation = t == 1 ? end : Quaternion.SlerpUnclamped(start, end, t));
        }

        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localPosition;
            return new Tween(target, duration, t => target.localPosition = t == 1 ? endValue : start + (endValue - start) * t);
        }

        public static Tween DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = target.localRotation;
            return new Tween(target, duration, t => target.localRotation = t == 1 ? endValue : Quaternion.SlerpUnclamped(start, endValue, t));
        }
    }
}
