// Stand-in for DOTween (DG.Tweening): tweens and sequences advanced once per frame by UnityHost.Frame, reaching their end values and firing callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only these eases exist in this stub; DOTween itself defines many more, such as Expo, Circ,
    /// Elastic and Flash.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack, InOutBack, OutBounce }
    public enum LoopType { Restart, Yoyo }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        public object target;
        internal float duration, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, killed, completed, started;
        internal Sequence parent;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        // Moves the tween to a time position and applies it.
        internal void Goto(float p)
        {
            if (killed) return;
            if (TargetGone) { Kill(); return; }
            position = p;
            if (!started) { started = true; Startup(); }
            float local = p, t;
            int loop;
            bool end = loops >= 0 && local >= duration * loops;
            if (duration <= 0f) { t = 1f; loop = Math.Max(0, loops - 1); }
            else if (end) { loop = loops - 1; t = 1f; }
            else { loop = (int)(local / duration); t = local / duration - loop; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            Apply(Easing.Evaluate(ease, t), t);
            if (end && !completed)
            {
                completed = true;
                onComplete?.Invoke();
                if (parent == null) Kill();
            }
        }

        internal virtual void Startup() { }
        internal abstract void Apply(float eased, float linear);

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && loops >= 0) Goto(FullDuration);
            killed = true;
        }
        /// <summary>
        /// Play does nothing and returns nothing in this stub, since tweens here are never paused;
        /// DOTween's Play is an extension that resumes a paused tween and returns it.
        /// </summary>
        public void Play() { }
        public float Duration(bool includeLoops = true) => includeLoops ? (loops < 0 ? float.PositiveInfinity : duration * loops) : duration;
    }

    public class Tweener : Tween
    {
        readonly Action _startup;
        readonly Action<float, float> _apply;
        internal Tweener(float duration, Action startup, Action<float, float> apply)
        {
            this.duration = duration; _startup = startup; _apply = apply;
            TweenManager.Add(this);
        }
        internal override void Startup() => _startup?.Invoke();
        internal override void Apply(float eased, float linear) => _apply(eased, linear);
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> _items = new List<(float, Tween)>();
        readonly List<(float at, TweenCallback callback)> _callbacks = new List<(float, TweenCallback)>();
        float _lastStart, _applied = -1f;

        internal Sequence() { ease = Ease.Linear; TweenManager.Add(this); }

        Sequence Add(float at, Tween t)
        {
            if (t == null) return this;
            TweenManager.Remove(t);
            t.parent = this;
            _items.Add((at, t));
            _lastStart = at;
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }
        public Sequence Append(Tween t) => Add(duration, t);
        public Sequence Join(Tween t) => Add(_lastStart, t);
        public Sequence Insert(float atPosition, Tween t) => Add(atPosition, t);
        public Sequence AppendCallback(TweenCallback callback) { _callbacks.Add((duration, callback)); return this; }

        internal override void Apply(float eased, float linear)
        {
            float now = eased * duration, before = _applied;
            _applied = now;
            foreach (var (at, t) in _items.ToList()) if (!t.killed && (now >= at || t.started)) t.Goto(Math.Max(0f, now - at));
            foreach (var (at, cb) in _callbacks.ToList())
                if (at <= now && (at > before || before < 0f && at == 0f || now >= duration && before < duration && at >= duration)) cb?.Invoke();
        }
    }

    static class TweenManager
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static int _lastFrame;

        internal static void Add(Tween t)
        {
            if (Time.frameCount < _lastFrame) _tweens.Clear();
            _lastFrame = Time.frameCount;
            UnityHost.Frame -= Update;
            UnityHost.Frame += Update;
            _tweens.Add(t);
        }
        internal static void Remove(Tween t) => _tweens.Remove(t);

        static void Update()
        {
            if (Time.frameCount < _lastFrame) _tweens.Clear();
            _lastFrame = Time.frameCount;
            foreach (Tween t in _tweens.ToList())
            {
                try { if (!t.killed) t.Goto(t.position + Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); t.Kill(); }
                if (t.killed) _tweens.Remove(t);
            }
        }
    }

    static class Easing
    {
        internal static float Evaluate(Ease e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: { float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
                case Ease.InOutBack: return t < 0.5f ? Evaluate(Ease.InBack, 2 * t) / 2 : 0.5f + Evaluate(Ease.OutBack, 2 * t - 1) / 2;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public static class DOTween
    {
        /// <summary>
        /// Init ignores all its arguments in this stub, unlike DOTween, which applies the
        /// recycling, safe-mode and logging settings it is given.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }
        public static Sequence Sequence() => new Sequence();
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Make(() => getter(), v => setter(v), endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Make(() => getter(), v => setter(v), endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b);

        // A tween that reads its start value on startup and moves towards the end value (start + end when relative).
        internal static Tweener Make<T>(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add, object target = null)
        {
            T from = default, to = endValue;
            Tweener tw = null;
            tw = new Tweener(duration, () => { from = getter(); to = tw.relative ? add(from, endValue) : endValue; }, (e, _) => setter(lerp(from, to, e)));
            tw.target = target;
            return tw;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops; t.loopType = loopType;
            return t;
        }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener VectorTween(Transform tr, Func<Vector3> get, Action<Vector3> set, Vector3 end, float d)
            => DOTween.Make(get, set, end, d, Vector3.LerpUnclamped, (a, b) => a + b, tr);
        static Tweener FloatTween(Transform tr, Func<float> get, Action<float> set, float end, float d)
            => DOTween.Make(get, set, end, d, (a, b, t) => a + (b - a) * t, (a, b) => a + b, tr);

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => VectorTween(t, () => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration) => FloatTween(t, () => t.position.x, v => { Vector3 p = t.position; p.x = v; t.position = p; }, endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) => FloatTween(t, () => t.position.y, v => { Vector3 p = t.position; p.y = v; t.position = p; }, endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) => VectorTween(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => VectorTween(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => DOScale(t, new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) => FloatTween(t, () => t.localScale.y, v => { Vector3 s = t.localScale; s.y = v; t.localScale = s; }, endValue, duration);

        // Euler angles, each axis along the shortest way (DOTween's RotateMode.Fast).
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
            => DOTween.Make(() => t.eulerAngles, v => t.eulerAngles = v, endValue, duration,
                (a, b, k) => a + new Vector3(Delta(a.x, b.x), Delta(a.y, b.y), Delta(a.z, b.z)) * k, (a, b) => a + b, t);
        static float Delta(float from, float to) { float d = (to - from) % 360f; if (d > 180f) d -= 360f; if (d < -180f) d += 360f; return d; }

        // Moves to endValue while hopping numJumps times (at least one) jumpPower high, as one sequence.
        public static Sequence DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            int jumps = Math.Max(1, numJumps);
            Vector3 from = default;
            var hop = new Tweener(duration, () => from = t.localPosition, (e, _) =>
            {
                float s = e * jumps % 1f;
                if (e >= 1f) s = 0f;
                t.localPosition = Vector3.LerpUnclamped(from, endValue, e) + Vector3.up * (4f * jumpPower * s * (1f - s));
            }) { target = t, ease = Ease.Linear };
            var seq = DOTween.Sequence();
            seq.target = t;
            seq.Append(hop);
            return seq;
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
            => DOTween.Make(() => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, endValue, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b, g);
    }
}
