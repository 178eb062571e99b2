// Stand-in for DOTween (DG.Tweening): tweens run over the engine's frames, linearly (eases are kept
// but not applied), with delays, loops (restart or yoyo), sequences, unscaled time through
// SetUpdate(true), OnComplete and Kill.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InExpo, OutExpo, InOutExpo, InBack, OutBack, InOutBack, Flash, InFlash, OutFlash, InOutFlash }
    /// <summary>
    /// In this stub Incremental plays like Restart, because only Yoyo is checked when looping,
    /// while DOTween adds each loop's change on top of the last loop's end.
    /// </summary>
    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal float delay, duration, time;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool unscaled, killed, started, complete;
        internal Ease ease;
        internal TweenCallback onComplete;
        internal Sequence owner;

        internal virtual void Begin() { }
        internal virtual void Apply(float t) { }
        internal virtual float Span => delay + duration * Math.Max(loops, 1);

        public bool IsPlaying() => !killed && !complete;
        /// <summary>
        /// This stub's Play does nothing, while DOTween's starts or resumes a paused tween.
        /// </summary>
        public void Play() { }
        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) DOTween.Goto(this, float.MaxValue, true);
            killed = true;
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Action<float>> init;
        Action<float> apply;
        internal Tweener(float duration, Func<Action<float>> init) { this.duration = duration; this.init = init; }
        internal override void Begin() => apply = init();
        internal override void Apply(float t) => apply(t);
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        internal float Length => items.Count == 0 ? 0 : items.Max(i => i.at + i.tween.Span);
        internal override float Span => delay + Length * Math.Max(loops, 1);
        public Sequence Append(Tween t)
        {
            float at = Length;
            DOTween.active.Remove(t);
            t.owner = this;
            items.Add((at, t));
            duration = Length;
            return this;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        static DOTween() => Engine.OnReset += () => active.Clear();

        public static Sequence Sequence() => Add(new Sequence());
        internal static T Add<T>(T t) where T : Tween { active.Add(t); return t; }

        /// <summary>Advances every running tween; called by the engine's frame loop.</summary>
        internal static void Tick(float dt, float unscaledDt)
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.killed) { active.Remove(t); continue; }
                t.time += t.unscaled ? unscaledDt : dt;
                Goto(t, t.time, false);
                if (t.complete) { t.killed = true; active.Remove(t); }
            }
        }

        internal static void Goto(Tween t, float time, bool toEnd)
        {
            if (time < t.delay) return;
            if (!t.started) { t.started = true; t.Begin(); }
            float local = time - t.delay;
            float d = t is Sequence s0 ? s0.Length : t.duration;
            bool finite = t.loops >= 0 || toEnd;
            int loops = Math.Max(t.loops, 1);
            if (finite && (d <= 0 || local >= d * loops))
            {
                bool backwards = t.loopType == LoopType.Yoyo && t.loops > 0 && loops % 2 == 0;
                Set(t, backwards ? 0 : d, true);
                if (!t.complete) { t.complete = true; t.onComplete?.Invoke(); }
                return;
            }
            int index = (int)(local / d);
            float within = local - index * d;
            if (t.loopType == LoopType.Yoyo && index % 2 == 1) within = d - within;
            Set(t, within, false);
        }

        static void Set(Tween t, float at, bool end)
        {
            if (t is Sequence s)
            {
                foreach (var (start, child) in s.items)
                {
                    if (!end && at < start + child.Span) child.complete = false;
                    Goto(child, end ? float.MaxValue : at - start, end);
                }
            }
            else t.Apply(t.duration <= 0 ? 1 : at / t.duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Make(float duration, Func<Action<float>> init) => DOTween.Add(new Tweener(duration, init));
        static float Lerp(float a, float b, float t) => a + (b - a) * t;

        public static Tweener DOFade(this Graphic g, float endValue, float duration) => Make(duration, () =>
        {
            float from = g.color.a;
            return t => { if (g == null) return; Color c = g.color; c.a = Lerp(from, endValue, t); g.color = c; };
        });
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) => Make(duration, () =>
        {
            float from = g.alpha;
            return t => { if (g != null) g.alpha = Lerp(from, endValue, t); };
        });
        public static Tweener DOScale(this Transform tr, float endValue, float duration) => tr.DOScale(Vector3.one * endValue, duration);
        public static Tweener DOScale(this Transform tr, Vector3 endValue, float duration) => Make(duration, () =>
        {
            Vector3 from = tr.localScale;
            return t => { if (tr != null) tr.localScale = Vector3.LerpUnclamped(from, endValue, t); };
        });
        /// <summary>
        /// The snapping argument is ignored in this stub, while DOTween rounds the moved values to
        /// whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform tr, Vector3 endValue, float duration, bool snapping = false) => Make(duration, () =>
        {
            Vector3 from = tr.position;
            return t => { if (tr != null) tr.position = Vector3.LerpUnclamped(from, endValue, t); };
        });
        public static Tweener DOMoveY(this Transform tr, float endValue, float duration, bool snapping = false) => Make(duration, () =>
        {
            float from = tr.position.y;
            return t => { if (tr == null) return; Vector3 p = tr.position; p.y = Lerp(from, endValue, t); tr.position = p; };
        });
        /// <summary>
        /// This stub ignores vibrato and randomness and jumps to a fresh random point in a flat
        /// circle each frame, while DOTween uses them to set how often and how widely the shake
        /// swings.
        /// </summary>
        public static Tweener DOShakePosition(this Transform tr, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) => Make(duration, () =>
        {
            Vector3 from = tr.position;
            return t =>
            {
                if (tr == null) return;
                float amount = t >= 1f ? 0f : strength * (fadeOut ? 1f - t : 1f);
                tr.position = from + (Vector3)(UnityEngine.Random.insideUnitCircle * amount);
            };
        });
        public static Tweener DOShakePosition(this Camera cam, float duration, float strength = 3f, int vibrato = 10, float randomness = 90f, bool fadeOut = true) =>
            cam.transform.DOShakePosition(duration, strength, vibrato, randomness, false, fadeOut);
    }
}
