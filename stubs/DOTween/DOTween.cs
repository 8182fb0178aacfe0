// A plain stand-in for the DOTween tweening library, written for this project's callers only
// (the scripts in src/). It is not DOTween's code: just the types and members they use.
// Tweens advance once a frame, when the engine calls DOTween.Step.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    // Unset (0) is what a serialized Ease field holds by default; it eases out quadratically.
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InOutQuad, OutQuart, InBack, OutBack, OutBounce }

    // LocalAxisAdd adds the given angles to the start rotation; Fast rotates to them.
    public enum RotateMode { Fast, LocalAxisAdd }

    public static class DOTween
    {
        // Root tweens, in creation order. Killed, finished and nested ones are dropped after each step.
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t) => tweens.Add(t);

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float from = 0;
            return Tweener.Make(null, duration, () => from = getter(), e => setter(from + (endValue - from) * e));
        }

        // Called by the engine once a frame. Tweens created during this call wait for the next one.
        internal static void Step(float deltaTime, float unscaledDeltaTime)
        {
            int count = tweens.Count;
            for (int i = 0; i < count; i++)
            {
                var t = tweens[i];
                if (t.killed || t.parent != null) continue;
                if (t.Dead()) { t.Stop(); continue; }
                try
                {
                    if (t.Advance(t.unscaled ? unscaledDeltaTime : deltaTime)) t.Stop();
                }
                catch (Exception e)
                {
                    t.Stop();
                    Debug.LogError("DOTween: a tween was stopped by an exception: " + e);
                }
            }
            tweens.RemoveAll(t => t.killed || t.parent != null);
        }

        // Kills every root tween that is, or contains, a tween on this target.
        internal static int KillTarget(object target)
        {
            int killed = 0;
            foreach (var t in tweens)
                if (!t.killed && t.parent == null && t.Has(target)) { t.Stop(); killed++; }
            return killed;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1f, halfPi = MathF.PI / 2f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - MathF.Cos(t * halfPi);
                case Ease.OutSine: return MathF.Sin(t * halfPi);
                case Ease.InOutSine: return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
                case Ease.OutQuart: return 1f - MathF.Pow(1f - t, 4f);
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1f + c3 * MathF.Pow(t - 1f, 3f) + c1 * MathF.Pow(t - 1f, 2f);
                case Ease.OutBounce: return OutBounce(t);
                default: return 1f - (1f - t) * (1f - t); // Unset: out quadratic
            }
        }

        static float OutBounce(float t)
        {
            const float n1 = 7.5625f, d1 = 2.75f;
            if (t < 1f / d1) return n1 * t * t;
            if (t < 2f / d1) { t -= 1.5f / d1; return n1 * t * t + 0.75f; }
            if (t < 2.5f / d1) { t -= 2.25f / d1; return n1 * t * t + 0.9375f; }
            t -= 2.625f / d1;
            return n1 * t * t + 0.984375f;
        }
    }

    // Common timing: one cycle lasts `duration`; `loops` cycles run (-1: forever, only for root tweens).
    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal Ease ease;          // Unset means out quadratic; sequences ignore it (linear)
        internal bool unscaled;
        internal bool killed;
        internal Sequence parent;    // the sequence this tween was put into, if any
        bool started;
        internal float pos;          // time into the current cycle
        internal int cycle;          // cycles completed

        internal Tween() { }

        bool Infinite => loops < 0 && parent == null;
        internal float FullDuration => duration * Math.Max(loops, 1);
        internal float Elapsed => cycle * duration + pos;
        internal Tween Root => parent == null ? this : parent.Root;

        internal abstract void OnStart();                      // takes start values
        internal abstract void Update(float time, bool atEnd); // shows the cycle at `time`
        internal abstract void Restart();                      // a new cycle begins
        internal abstract bool Has(object target);             // this tween or a nested one is on target
        internal abstract bool Dead();                         // some target is a destroyed Object

        internal virtual void Stop() => killed = true;

        // Moves forward by dt (may cross cycle ends); true once all loops are done or it was killed.
        internal bool Advance(float dt)
        {
            if (!started) { started = true; OnStart(); }
            while (!killed)
            {
                float left = duration - pos;
                if (dt < left) { pos += dt; Update(pos, false); return false; }
                dt -= left;
                pos = duration;
                Update(duration, true);
                if (killed) break;
                cycle++;
                if (!Infinite && cycle >= Math.Max(loops, 1)) return true;
                pos = 0;
                Restart();
                if (Infinite && duration <= 0) return false; // an empty endless loop: one cycle a step
            }
            return true;
        }

        // Back to the start of the first cycle, keeping the start values already taken.
        internal void Rewind()
        {
            pos = 0;
            cycle = 0;
            Restart();
        }
    }

    // A single tween of one value. Absolute tweens set lerp(start, end, ease); relative ("By") ones
    // receive the eased change since their last update and add it.
    public sealed class Tweener : Tween
    {
        object target;
        Action capture;
        Action<float> apply;
        bool relative;
        float last;

        Tweener() { }

        internal static Tweener Make(object target, float duration, Action capture, Action<float> apply, bool relative = false)
        {
            var t = new Tweener { target = target, duration = Math.Max(0f, duration), capture = capture, apply = apply, relative = relative };
            DOTween.Add(t);
            return t;
        }

        internal override void OnStart() => capture?.Invoke();

        internal override void Update(float time, bool atEnd)
        {
            float e = atEnd ? 1f : DOTween.Evaluate(ease, duration > 0 ? time / duration : 1f);
            if (relative) { apply(e - last); last = e; }
            else apply(e);
        }

        internal override void Restart() => last = 0;
        internal override bool Has(object t) => target != null && ReferenceEquals(target, t);
        internal override bool Dead() => target is UnityEngine.Object o && o == null;
    }

    public sealed class Sequence : Tween
    {
        // A nested tween or a callback, placed at `time` in the sequence; kept sorted by time.
        class Item { public float time; public Tween tween; public Action call; public bool done; }

        readonly List<Item> items = new List<Item>();
        float lastAppend; // where the last appended tween starts (for Join)

        internal Sequence() { }

        public Sequence Append(Tween t)
        {
            if (t == null) return this;
            lastAppend = duration;
            return Insert(duration, t, null);
        }

        public Sequence Join(Tween t) => t == null ? this : Insert(lastAppend, t, null);

        public Sequence AppendInterval(float interval)
        {
            duration += Math.Max(0f, interval);
            return this;
        }

        public Sequence AppendCallback(Action callback) => Insert(duration, null, callback);

        Sequence Insert(float time, Tween t, Action call)
        {
            if (t != null)
            {
                t.parent = this; // no longer advanced on its own
                duration = Math.Max(duration, time + t.FullDuration);
            }
            int i = items.Count;
            while (i > 0 && items[i - 1].time > time) i--;
            items.Insert(i, new Item { time = time, tween = t, call = call });
            return this;
        }

        internal override void OnStart() { }

        // Brings every item up to `time`, in order: tweens passed over end at their end values,
        // and callbacks passed over fire.
        internal override void Update(float time, bool atEnd)
        {
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (killed) return;
                if (item.done || time < item.time) continue;
                if (item.tween == null)
                {
                    item.done = true;
                    item.call?.Invoke();
                    continue;
                }
                var t = item.tween;
                if (t.killed) { item.done = true; continue; }
                if (t.Dead()) { Root.Stop(); return; }
                float local = time - item.time;
                float dt = local >= t.FullDuration ? float.PositiveInfinity : Math.Max(0f, local - t.Elapsed);
                if (t.Advance(dt)) item.done = true;
            }
        }

        internal override void Restart()
        {
            foreach (var item in items)
            {
                item.done = false;
                item.tween?.Rewind();
            }
        }

        internal override void Stop()
        {
            base.Stop();
            foreach (var item in items) item.tween?.Stop();
        }

        internal override bool Has(object target) => items.Exists(i => i.tween != null && i.tween.Has(target));
        internal override bool Dead() => items.Exists(i => i.tween != null && !i.tween.killed && i.tween.Dead());
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        // -1 loops forever; each loop restarts from the start values.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null) t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        // true: advance by unscaled time, so the tween runs while Time.timeScale is 0.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.unscaled = isIndependentUpdate;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Stops the tween and any nested in it. Does nothing on null.
        public static void Kill(this Tween t)
        {
            if (t != null) t.Stop();
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target) => DOTween.KillTarget(target);

        static bool Adds(RotateMode mode) => mode == RotateMode.LocalAxisAdd;

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return Tweener.Make(t, duration, () => from = t.localScale, e => t.localScale = Vector3.LerpUnclamped(from, endValue, e));
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = default, to = endValue;
            return Tweener.Make(t, duration, () => { from = t.eulerAngles; to = Adds(mode) ? from + endValue : endValue; },
                e => t.eulerAngles = Vector3.LerpUnclamped(from, to, e));
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = default, to = endValue;
            return Tweener.Make(t, duration, () => { from = t.localEulerAngles; to = Adds(mode) ? from + endValue : endValue; },
                e => t.localEulerAngles = Vector3.LerpUnclamped(from, to, e));
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) => DOLocalMove(t, 1, endValue, duration);
        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration) => DOLocalMove(t, 2, endValue, duration);

        /// <summary>Moves one axis (1 for y, 2 for z) of the local position.</summary>
        static Tweener DOLocalMove(Transform t, int axis, float endValue, float duration)
        {
            float from = 0;
            return Tweener.Make(t, duration, () => from = axis == 1 ? t.localPosition.y : t.localPosition.z, e =>
            {
                var p = t.localPosition;
                if (axis == 1) p.y = from + (endValue - from) * e;
                else p.z = from + (endValue - from) * e;
                t.localPosition = p;
            });
        }

        // x and z move to endValue; y does too, plus numJumps arcs of height jumpPower. Linear by default.
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 from = default;
            int jumps = Math.Max(1, numJumps);
            return Tweener.Make(t, duration, () => from = t.position, e =>
            {
                var p = Vector3.LerpUnclamped(from, endValue, e);
                float f = e * jumps - MathF.Floor(e * jumps); // progress through the current arc
                p.y += jumpPower * 4f * f * (1f - f);
                t.position = p;
            }).SetEase(Ease.Linear);
        }

        public static Tweener DOFade(this Image image, float endValue, float duration)
        {
            float from = 0;
            return Tweener.Make(image, duration, () => from = image.color.a, e =>
            {
                var c = image.color;
                c.a = from + (endValue - from) * e;
                image.color = c;
            });
        }

        // Blendable tweens add their change as they go, so several can run on one value at once.
        public static Tweener DOBlendableScaleBy(this Transform t, Vector3 byValue, float duration) =>
            Tweener.Make(t, duration, null, d => t.localScale += byValue * d, relative: true);

        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration) =>
            Tweener.Make(t, duration, null, d => t.localPosition += byValue * d, relative: true);

        public static Tweener DOBlendableRotateBy(this Transform t, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Tweener.Make(t, duration, null, d => t.eulerAngles += byValue * d, relative: true);

        public static Tweener DOBlendableLocalRotateBy(this Transform t, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Tweener.Make(t, duration, null, d => t.localEulerAngles += byValue * d, relative: true);
    }
}
