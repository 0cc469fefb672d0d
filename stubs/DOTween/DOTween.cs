// Stand-in for the DOTween tweening asset (DG.Tweening).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InOutQuart,
        OutElastic,
        InBack,
        OutBack,
        Flash
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    /// <summary>One running change of a value. The value at the first frame after creation is the start; the
    /// tween moves linearly to the end over its duration (the ease is not applied), then sets the end
    /// exactly and calls OnComplete. A tween whose target object is destroyed stops silently.</summary>
    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal int createdFrame;
        internal bool started;
        internal bool active = true;
        internal TweenCallback onComplete;

        public object target { get; internal set; }

        internal abstract void Begin();

        internal abstract void Apply(float t);
    }

    public class Tweener : Tween
    {
        internal override void Begin()
        {
        }

        internal override void Apply(float t)
        {
        }
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T end;
        private T start;

        internal ValueTweener(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = Math.Max(0f, duration);
            this.lerp = lerp;
        }

        internal override void Begin()
        {
            start = getter();
        }

        internal override void Apply(float t)
        {
            setter(t >= 1f ? end : lerp(start, end, t));
        }
    }

    /// <summary>Runs the tweens once per frame from the engine loop.</summary>
    internal static class TweenRunner
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static bool hooked;

        internal static T Add<T>(T tween) where T : Tween
        {
            lock (tweens)
            {
                if (!hooked)
                {
                    EngineLoop.onFrame += Step;
                    hooked = true;
                }
                tween.createdFrame = Time.frameCount;
                tweens.Add(tween);
            }
            return tween;
        }

        private static bool TargetGone(object target)
        {
            if (target is UnityEngine.Object unityObject)
            {
                if (!unityObject)
                {
                    return true;
                }
                if (unityObject is Component component && component.gameObject == null)
                {
                    return true;
                }
            }
            return false;
        }

        private static void Step()
        {
            List<Tween> snapshot;
            lock (tweens)
            {
                snapshot = tweens.ToList();
            }
            foreach (Tween tween in snapshot)
            {
                if (!tween.active || tween.createdFrame >= Time.frameCount)
                {
                    continue;
                }
                if (TargetGone(tween.target))
                {
                    Remove(tween);
                    continue;
                }
                try
                {
                    if (!tween.started)
                    {
                        tween.started = true;
                        tween.Begin();
                    }
                    tween.elapsed += Time.deltaTime;
                    if (tween.elapsed >= tween.duration)
                    {
                        Finish(tween);
                    }
                    else
                    {
                        tween.Apply(tween.elapsed / tween.duration);
                    }
                }
                catch (Exception e)
                {
                    Remove(tween);
                    Debug.LogException(e);
                }
            }
        }

        private static void Remove(Tween tween)
        {
            tween.active = false;
            lock (tweens)
            {
                tweens.Remove(tween);
            }
        }

        private static void Finish(Tween tween)
        {
            Remove(tween);
            if (!tween.started)
            {
                tween.started = true;
                tween.Begin();
            }
            tween.Apply(1f);
            tween.onComplete?.Invoke();
        }

        /// <summary>Stops the tweens of the target (all when target is null); with complete, each first jumps to its end and calls OnComplete.</summary>
        internal static int Kill(object target, bool complete)
        {
            List<Tween> matching;
            lock (tweens)
            {
                matching = tweens.Where(t => t.active && (target == null || ReferenceEquals(t.target, target))).ToList();
            }
            foreach (Tween tween in matching)
            {
                if (complete && !TargetGone(tween.target))
                {
                    Finish(tween);
                }
                else
                {
                    Remove(tween);
                }
            }
            return matching.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        /// <summary>
        /// The ease is dropped, so every tween here stays linear. DOTween shapes progress by the
        /// ease, which is OutQuad by default.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }
    }

    internal static class Lerps
    {
        internal static float Float(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector3 Vector(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Float(a.x, b.x, t), Float(a.y, b.y, t), Float(a.z, b.z, t));
        }

        internal static Color Colour(Color a, Color b, float t)
        {
            return new Color(Float(a.r, b.r, t), Float(a.g, b.g, t), Float(a.b, b.b, t), Float(a.a, b.a, t));
        }

        internal static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            double wa;
            double wb;
            if (dot > 0.9995)
            {
                wa = 1 - t;
                wb = t;
            }
            else
            {
                double angle = Math.Acos(dot);
                double sin = Math.Sin(angle);
                wa = Math.Sin((1 - t) * angle) / sin;
                wb = Math.Sin(t * angle) / sin;
            }
            double x = wa * a.x + wb * b.x;
            double y = wa * a.y + wb * b.y;
            double z = wa * a.z + wb * b.z;
            double w = wa * a.w + wb * b.w;
            double length = Math.Sqrt(x * x + y * y + z * z + w * w);
            if (length == 0)
            {
                return b;
            }
            return new Quaternion((float)(x / length), (float)(y / length), (float)(z / length), (float)(w / length));
        }

        /// <summary>Fast turns each axis the short way; FastBeyond360 goes straight from the start angles to the end angles.</summary>
        internal static Func<Vector3, Vector3, float, Vector3> Euler(RotateMode mode)
        {
            if (mode == RotateMode.FastBeyond360)
            {
                return Vector;
            }
            return (a, b, t) => new Vector3(a.x + ShortDelta(a.x, b.x) * t, a.y + ShortDelta(a.y, b.y) * t, a.z + ShortDelta(a.z, b.z) * t);
        }

        private static float ShortDelta(float from, float to)
        {
            float delta = (to - from) % 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener Float(object target, Func<float> getter, Action<float> setter, float end, float duration)
        {
            return TweenRunner.Add(new ValueTweener<float>(target, getter, setter, end, duration, Lerps.Float));
        }

        private static Tweener Vector(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            return TweenRunner.Add(new ValueTweener<Vector3>(target, getter, setter, end, duration, Lerps.Vector));
        }

        /// <summary>
        /// snapping is ignored here and in the other move shortcuts. In DOTween, true rounds the
        /// tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.x, v => { Vector3 p = target.position; p.x = v; target.position = p; }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.y, v => { Vector3 p = target.position; p.y = v; target.position = p; }, endValue, duration);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.z, v => { Vector3 p = target.position; p.z = v; target.position = p; }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.x, v => { Vector3 p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.z, v => { Vector3 p = target.localPosition; p.z = v; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localScale.x, v => { Vector3 s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return TweenRunner.Add(new ValueTweener<Vector3>(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, Lerps.Euler(mode)));
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return TweenRunner.Add(new ValueTweener<Quaternion>(target, () => target.rotation, v => target.rotation = v, endValue, duration, Lerps.Slerp));
        }

        /// <summary>Stops this target's tweens; with complete they first jump to their end and call OnComplete.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenRunner.Kill(target, complete);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return TweenRunner.Add(new ValueTweener<float>(target, () => target.alpha, v => target.alpha = v, endValue, duration, Lerps.Float));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return TweenRunner.Add(new ValueTweener<float>(target, () => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration, Lerps.Float));
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return TweenRunner.Add(new ValueTweener<Color>(target, () => target.color, v => target.color = v, endValue, duration, Lerps.Colour));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Mathf.Clamp01(endValue);
            return TweenRunner.Add(new ValueTweener<float>(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, Lerps.Float));
        }
    }

    public static class DOTweenModuleAudio
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            endValue = Mathf.Clamp01(endValue);
            return TweenRunner.Add(new ValueTweener<float>(target, () => target.volume, v => target.volume = v, endValue, duration, Lerps.Float));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    // Placeholder: the scripts import this namespace without using anything from it.
    public struct NoOptions
    {
    }
}

namespace DG.Tweening.Core.Easing
{
    // Placeholder: the scripts import this namespace without using anything from it.
    public static class EaseManager
    {
    }
}
