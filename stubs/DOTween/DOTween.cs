// Working replacement for the DOTween tweening plug-in: tweens move their value each frame of game time
// from start to end over their duration, after their delay, with their ease, loops and relative mode, and
// call OnStart/OnComplete when a tween would. Only the members that the game's scripts call are here.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    /// <summary>A tween of one value of type T.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal T1 startValue, endValue, change;
        internal Func<T1, T1, float, T1> lerp;
        internal Func<T1, T1, T1> add, subtract;

        internal override void Capture()
        {
            startValue = getter();
            if (relative) endValue = add(startValue, endValue);
            change = subtract(endValue, startValue);
        }
        internal override void Apply(float t, int loop)
        {
            var from = startValue;
            if (loopType == LoopType.Incremental) for (var i = 0; i < loop; i++) from = add(from, change);
            setter(lerp(from, add(from, change), t));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        internal object target;
        internal object id;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative, started, killed, playing = true;
        internal TweenCallback onStart, onComplete, onUpdate, onKill;

        internal virtual void Capture() { }
        internal virtual void Apply(float t, int loop) { }

        public bool IsActive() { return !killed; }
        public bool IsPlaying() { return !killed && playing; }

        internal bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }

        internal void Update(float dt)
        {
            if (killed || !playing) return;
            if (TargetGone) { killed = true; return; }
            elapsed += dt;
            if (elapsed < delay) return;
            if (!started)
            {
                started = true;
                Capture();
                if (onStart != null) onStart();
                if (killed) return;
            }
            var position = elapsed - delay;
            var loop = duration <= 0 ? int.MaxValue : (int)(position / duration);
            if (loops >= 0 && loop >= Math.Max(loops, 1)) { Finish(); return; }
            var t = (position - loop * duration) / duration;
            Apply(Eased(t, loop), loop);
            if (onUpdate != null) onUpdate();
        }

        float Eased(float t, int loop)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) return Easing.Evaluate(ease, 1 - t);
            return Easing.Evaluate(ease, t);
        }

        internal void Finish()
        {
            if (killed) return;
            if (!started) { started = true; Capture(); if (onStart != null) onStart(); }
            var last = Math.Max(loops, 1) - 1;
            Apply(Eased(1, last), last);
            killed = true;
            if (onComplete != null) onComplete();
            if (onKill != null) onKill();
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) { Finish(); return; }
            killed = true;
            if (onKill != null) onKill();
        }
        public void Complete() { Finish(); }
        /// <summary>Puts the value back where the tween started and pauses it there.</summary>
        public void Rewind() { if (started) Apply(0, 0); elapsed = 0; started = false; playing = false; }
        public void Play() { playing = true; }
        public void Pause() { playing = false; }
        public void Restart() { elapsed = 0; started = false; killed = false; playing = true; if (!DOTween.tweens.Contains(this)) DOTween.tweens.Add(this); }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTween() { Engine.PluginTick += Tick; }

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        static void Tick()
        {
            // As DOTween's safe mode: a tween that throws is logged once and dropped, and the others play on.
            foreach (var t in tweens.ToArray())
                try { t.Update(Time.deltaTime); }
                catch (Exception e) { t.killed = true; Engine.Log(e); }
            tweens.RemoveAll(t => t.killed);
        }

        static bool Matches(Tween t, object targetOrId)
        {
            return !t.killed && (Equals(t.target, targetOrId) || (t.id != null && Equals(t.id, targetOrId)));
        }

        internal static TweenerCore<T, T, Plugins.Options.NoOptions> Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, T> subtract, object target = null)
        {
            return Add(new TweenerCore<T, T, Plugins.Options.NoOptions>
            {
                getter = getter, setter = setter, endValue = endValue, duration = duration,
                lerp = lerp, add = add, subtract = subtract, target = target
            });
        }

        internal static TweenerCore<float, float, Plugins.Options.NoOptions> Float(DOGetter<float> g, DOSetter<float> s, float end, float duration, object target = null)
        {
            return Make(g, s, end, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => a - b, target);
        }
        internal static TweenerCore<Vector3, Vector3, Plugins.Options.NoOptions> Vector(DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float duration, object target = null)
        {
            return Make(g, s, end, duration, Vector3.LerpUnclamped, (a, b) => a + b, (a, b) => a - b, target);
        }
        internal static TweenerCore<Color, Color, Plugins.Options.NoOptions> Colour(DOGetter<Color> g, DOSetter<Color> s, Color end, float duration, object target = null)
        {
            return Make(g, s, end, duration, (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a), (a, b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a), target);
        }
        internal static Tweener Alpha(DOGetter<Color> g, DOSetter<Color> s, float alpha, float duration, object target = null)
        {
            var tween = Float(() => g().a, a => { var c = g(); s(new Color(c.r, c.g, c.b, a)); }, alpha, duration, target);
            return tween;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) { return Float(getter, setter, endValue, duration); }
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t), (a, b) => a + b, (a, b) => a - b);
        }
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) { return Vector(getter, setter, endValue, duration); }
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) { return Colour(getter, setter, endValue, duration); }
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) { return Alpha(getter, setter, endValue, duration); }

        public static int Kill(object targetOrId, bool complete = false)
        {
            var list = tweens.Where(t => Matches(t, targetOrId)).ToArray();
            foreach (var t in list) t.Kill(complete);
            return list.Length;
        }
        public static int KillAll(bool complete = false)
        {
            var list = tweens.Where(t => !t.killed).ToArray();
            foreach (var t in list) t.Kill(complete);
            return list.Length;
        }
        public static int Complete(object targetOrId) { return Kill(targetOrId, true); }
        /// <summary>
        /// A paused tween does not count in this stub, whereas DOTween's IsTweening, by default, is
        /// true for any active tween of the target or id, paused or not.
        /// </summary>
        public static bool IsTweening(object targetOrId) { return tweens.Any(t => Matches(t, targetOrId) && t.playing); }
        /// <summary>Forgets every tween, for a new run in the same process.</summary>
        public static void Clear() { tweens.Clear(); }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// This stub ignores ignoreTimeScale: the wait always advances by Time.deltaTime and so
        /// follows Time.timeScale, whereas DOTween's DelayedCall with it true, the default, runs on
        /// unscaled time.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var t = DOTween.Add(new Tweener { duration = delay, ease = Ease.Linear });
            t.onComplete = callback;
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetRelative<T>(this T t, bool relative = true) where T : Tween { t.relative = relative; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }

    static class Easing
    {
        const float Back = 1.70158f;
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.Unset:
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { var u = t - 1; return u * u * u + 1; }
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : (t - 1) * (2 * t - 2) * (2 * t - 2) + 1;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: { var u = t - 1; return 1 - u * u * u * u; }
                case Ease.InOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - 8 * (t - 1) * (t - 1) * (t - 1) * (t - 1);
                case Ease.InExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t == 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo: return t == 0 || t == 1 ? t : t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1 - 0.5f * (float)Math.Pow(2, -20 * t + 10);
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: { var u = t - 1; return (float)Math.Sqrt(1 - u * u); }
                case Ease.InOutCirc: return t < 0.5f ? (1 - (float)Math.Sqrt(1 - 4 * t * t)) / 2 : ((float)Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1) / 2;
                case Ease.InElastic: return t == 0 || t == 1 ? t : -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * 2 * Math.PI / 3));
                case Ease.OutElastic: return t == 0 || t == 1 ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3) + 1);
                case Ease.InOutElastic: return t < 0.5f ? Evaluate(Ease.InElastic, 2 * t) / 2 : 0.5f + Evaluate(Ease.OutElastic, 2 * t - 1) / 2;
                case Ease.InBack: return t * t * ((Back + 1) * t - Back);
                case Ease.OutBack: { var u = t - 1; return u * u * ((Back + 1) * u + Back) + 1; }
                // This stub builds InOutBack from InBack and OutBack with the plain overshoot of
                // 1.70158, whereas DOTween's InOutBack scales the overshoot by 1.525, so here it
                // overshoots less at both ends.
                case Ease.InOutBack: return t < 0.5f ? Evaluate(Ease.InBack, 2 * t) / 2 : 0.5f + Evaluate(Ease.OutBack, 2 * t - 1) / 2;
                case Ease.InBounce: return 1 - Evaluate(Ease.OutBounce, 1 - t);
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                case Ease.InOutBounce: return t < 0.5f ? Evaluate(Ease.InBounce, 2 * t) / 2 : 0.5f + Evaluate(Ease.OutBounce, 2 * t - 1) / 2;
            }
            return t;
        }
    }
}
