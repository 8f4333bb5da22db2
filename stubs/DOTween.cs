// Stand-in for DOTween (DG.Tweening), which cannot be had here: the tweens the game's scripts start,
// with their eases, completion callbacks and kills. Tweens run on scaled time unless SetUpdate(true)
// makes them independent of it; a tween whose target is gone stops. Not DOTween's code.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only three eases exist here; DOTween offers many more.
    /// </summary>
    public enum Ease { Linear, OutQuad, InBack }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool independentUpdate, killed;
        internal TweenCallback onComplete;
        internal Func<bool> targetGone = () => false;

        public void Kill(bool complete = false)
        {
            if (killed) return;
            killed = true;
            DOTween.tweens.Remove(this);
            if (!complete) return;
            Apply(1);
            onComplete?.Invoke();
        }

        internal void Update(float dt)
        {
            if (killed) return;
            if (targetGone())
            {
                Kill();
                return;
            }
            elapsed += dt;
            float p = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            if (p < 1)
            {
                Apply(Eased(p));
                return;
            }
            Kill(true);
        }

        float Eased(float p)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return p;
                case Ease.InBack:
                    const float s = 1.70158f;
                    return p * p * ((s + 1) * p - s);
                default:
                    return 1 - (1 - p) * (1 - p);
            }
        }

        internal abstract void Apply(float p);
    }

    public abstract class Tweener : Tween
    {
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float, float, FloatOptions>(getter(), endValue, (a, b, p) => a + (b - a) * p, v => setter(v)), duration);
        }

        internal static T Add<T>(T t, float duration) where T : Tween
        {
            t.duration = duration;
            tweens.Add(t);
            return t;
        }

        internal static void Step(float scaledDt, float unscaledDt)
        {
            foreach (var t in tweens.ToArray()) t.Update(t.independentUpdate ? unscaledDt : scaledDt);
        }

        internal static void KillAll()
        {
            foreach (var t in tweens.ToArray()) t.killed = true;
            tweens.Clear();
        }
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

        /// <summary>true: the tween runs on unscaled time, on while Time.timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping flag is ignored here; in DOTween, true rounds each tweened value to a whole
        /// number.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(target, target.position, endValue, duration, v => target.position = v);
        }

        /// <summary>
        /// Here y and z are held at their values from the call on every step, overriding other
        /// moves of the object; DOTween constrains the tween to x and leaves them free.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var p = target.position;
            return target.DOMove(new Vector3(endValue, p.y, p.z), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(target, target.localPosition, endValue, duration, v => target.localPosition = v);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var p = target.localPosition;
            return target.DOLocalMove(new Vector3(endValue, p.y, p.z), duration);
        }

        /// <summary>Shakes around the start position, by up to strength, and ends back on it.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            var start = target.position;
            var rnd = new System.Random(target.GetInstanceID());
            // Vibrato, randomness, snapping and fadeOut are ignored: a new random x-y offset is
            // drawn each update and always shrinks to zero by the end, while in DOTween fadeOut
            // false keeps the full strength throughout.
            return Move(target, start, start, duration, v => target.position = v, (a, b, p) =>
                p >= 1 ? b : a + (1 - p) * strength * new Vector3((float)rnd.NextDouble() * 2 - 1, (float)rnd.NextDouble() * 2 - 1, 0));
        }

        static TweenerCore<Vector3, Vector3, VectorOptions> Move(Transform target, Vector3 from, Vector3 to, float duration, Action<Vector3> set, Func<Vector3, Vector3, float, Vector3> lerp = null)
        {
            var t = new TweenerCore<Vector3, Vector3, VectorOptions>(from, to, lerp ?? Vector3.Lerp, set);
            t.targetGone = () => target == null;
            return DOTween.Add(t, duration);
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly T1 from;
        readonly T1 to;
        readonly Func<T1, T1, float, T1> lerp;
        readonly Action<T1> set;

        internal TweenerCore(T1 from, T1 to, Func<T1, T1, float, T1> lerp, Action<T1> set)
        {
            this.from = from;
            this.to = to;
            this.lerp = lerp;
            this.set = set;
        }

        internal override void Apply(float p) { set(lerp(from, to, p)); }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
    }

    public struct VectorOptions
    {
    }
}
