// Stand-in for the DOTween plug-in (DG.Tweening; not here): tweens, sequences, eases and the manager
// that ticks every playing tween once a frame from EngineHost.afterUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    // src imports this namespace; a namespace exists only with a type in it.
    struct NoOptions { }
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>
    /// Holds only the standard eases. DOTween's enum also has the Flash eases and internal values,
    /// and this stub offers none of them.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    public abstract class Tween
    {
        public float easeOvershootOrAmplitude = 1.70158f;
        internal object target;
        internal bool owned; // made by a shortcut: dies with its target (safe mode)
        internal float duration, delay, local;
        internal double elapsed; // summed in double so 40 frames of 1/40 s make a whole second
        internal int loops = 1, loop;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool unscaled, playing = true, active = true, started, completed, first = true;
        internal Sequence parent;
        internal TweenCallback onStart, onUpdate, onComplete, onKill;

        internal abstract void Startup();
        internal abstract void Render(int l, float a, float b, bool enter);
        internal virtual bool Alive() => !owned || (target as UnityEngine.Object) != null;
        internal float Length => delay + duration * Math.Max(1, loops);

        internal float Eased(float f)
        {
            if (curve != null) return curve.Evaluate(f);
            if (ease <= Ease.Linear) return f;
            int k = ease - Ease.InSine, fam = k / 3, mode = k % 3;
            float s = easeOvershootOrAmplitude * (fam == 8 && mode == 2 ? 1.525f : 1f);
            if (mode == 0) return In(fam, f, s);
            if (mode == 1) return 1 - In(fam, 1 - f, s);
            return f < 0.5f ? In(fam, 2 * f, s) / 2 : 1 - In(fam, 2 - 2 * f, s) / 2;
        }

        static float In(int fam, float x, float s)
        {
            switch (fam)
            {
                case 0: return 1 - MathF.Cos(x * MathF.PI / 2);
                case 5: return x <= 0 ? 0 : MathF.Pow(2, 10 * (x - 1));
                case 6: return 1 - MathF.Sqrt(1 - x * x);
                case 7: return 1 - OutElastic(1 - x, s);
                case 8: return x * x * ((s + 1) * x - s);
                case 9: return 1 - OutBounce(1 - x);
                default: return MathF.Pow(x, fam + 1);
            }
        }

        static float OutElastic(float x, float a)
        {
            if (x <= 0 || x >= 1) return x <= 0 ? 0 : 1;
            const float p = 0.3f;
            float s = p / 4;
            if (a < 1) a = 1; else s = p / (2 * MathF.PI) * MathF.Asin(1 / a);
            return a * MathF.Pow(2, -10 * x) * MathF.Sin((x - s) * 2 * MathF.PI / p) + 1;
        }

        static float OutBounce(float x)
        {
            const float k = 7.5625f, d = 2.75f;
            if (x < 1 / d) return k * x * x;
            if (x < 2 / d) { x -= 1.5f / d; return k * x * x + 0.75f; }
            if (x < 2.5f / d) { x -= 2.25f / d; return k * x * x + 0.9375f; }
            x -= 2.625f / d; return k * x * x + 0.984375f;
        }

        // Moves to time t on the tween's own timeline (delay included) and runs its callbacks.
        internal void Goto(double t)
        {
            elapsed = t;
            if (!started)
            {
                if (t < delay) return;
                started = true;
                Startup();
                onStart?.Invoke();
            }
            float d = duration, p = (float)Math.Max(0, t - delay);
            bool end = loops >= 0 && p >= d * loops;
            int lp = d > 0 ? (int)(p / d) : 0;
            float x = p - lp * d;
            if (end) { lp = Math.Max(0, loops - 1); x = d; }
            bool enter = first;
            first = false;
            for (; loop < lp; loop++, local = 0, enter = true) Pass(loop, local, d, enter);
            if (lp < loop) { loop = lp; local = d; }
            Pass(loop, local, x, enter);
            local = x;
            onUpdate?.Invoke();
            if (!end) completed = false;
            else if (!completed) { completed = true; onComplete?.Invoke(); }
        }

        void Pass(int l, float a, float b, bool enter)
        {
            if (loopType == LoopType.Yoyo && l % 2 == 1) { a = duration - a; b = duration - b; }
            Render(l, a, b, enter);
        }

        internal void Kill(bool complete)
        {
            if (!active || parent != null) return;
            if (complete && loops >= 0) Goto(delay + duration * loops);
            if (!active) return;
            Drop();
            onKill?.Invoke();
        }

        internal void Complete() { if (loops >= 0) Kill(true); }

        internal void Drop()
        {
            active = false;
            DOTween.tweens.Remove(this);
            if (this is Sequence s) foreach (var i in s.items) if (i.t != null) i.t.active = false;
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void SetFrom();
    }

    sealed class ValueTweener<T> : Tweener
    {
        internal DOGetter<T> get;
        internal DOSetter<T> set;
        internal Func<T, T, float, T> lerp;
        internal T startValue, endValue;
        bool from;

        internal override void Startup() { if (!from) startValue = get(); }

        internal override void SetFrom()
        {
            from = true;
            T v = get();
            startValue = endValue;
            endValue = v;
            set(startValue);
        }

        internal override void Render(int l, float x0, float x, bool enter)
        {
            float f = Eased(duration > 0 ? x / duration : 1);
            set(lerp(startValue, endValue, loopType == LoopType.Incremental ? l + f : f));
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<(float at, Tween t, TweenCallback cb)> items = new List<(float, Tween, TweenCallback)>();
        float last;

        internal Sequence() { ease = Ease.Linear; }

        internal override void Startup() { }

        internal override bool Alive()
        {
            foreach (var i in items) if (i.t != null && !i.t.Alive()) return false;
            return base.Alive();
        }

        float Map(float x) => duration > 0 ? Eased(x / duration) * duration : x;

        internal override void Render(int l, float a, float b, bool enter)
        {
            a = Map(a);
            b = Map(b);
            bool fwd = b >= a;
            float lo = Math.Min(a, b), hi = Math.Max(a, b);
            for (int k = 0; k < items.Count; k++)
            {
                var (at, t, cb) = items[fwd ? k : items.Count - 1 - k];
                if (cb != null) { if (at >= lo && at <= hi && (at != a || enter)) cb(); }
                else if (at + t.Length >= lo && at <= hi) t.Goto(Math.Clamp(b - at, 0, t.Length));
            }
        }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(last, t);

        public Sequence Insert(float at, Tween t) => Put(items.Count, at, t);

        public Sequence Prepend(Tween t)
        {
            float len = t.Length;
            for (int i = 0; i < items.Count; i++) items[i] = (items[i].at + len, items[i].t, items[i].cb);
            duration += len;
            return Put(0, 0, t);
        }

        Sequence Put(int index, float at, Tween t)
        {
            DOTween.tweens.Remove(t);
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            items.Insert(index, (at, t, null));
            last = at;
            duration = Math.Max(duration, at + t.Length);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            last = duration;
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add((duration, null, callback));
            last = duration;
            return this;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static T Add<T>(T t) where T : Tween
        {
            if (!hooked)
            {
                hooked = true;
                EngineHost.afterUpdate += Tick;
                EngineHost.resetting += Clear;
            }
            tweens.Add(t);
            return t;
        }

        static void Clear()
        {
            foreach (var t in tweens) t.active = false;
            tweens.Clear();
            hooked = false;
            EngineHost.afterUpdate -= Tick;
            EngineHost.resetting -= Clear;
        }

        static void Tick()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.playing) continue;
                if (!t.Alive()) { t.Drop(); continue; }
                try
                {
                    t.Goto(t.elapsed + (t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime));
                    if (t.completed) t.Kill(false);
                }
                catch (Exception e) { Debug.LogException(e); t.Drop(); }
            }
        }

        internal static Tweener Make<T>(object target, DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp)
            => Add(new ValueTweener<T> { target = target, owned = true, get = get, set = set, endValue = end, duration = duration, lerp = lerp });

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Add(new ValueTweener<float> { get = getter, set = setter, endValue = endValue, duration = duration, lerp = (a, b, t) => a + (b - a) * t });

        public static bool IsTweening(object target) => target != null && tweens.Exists(t => t.active && t.target == target);

        static int Each(object target, Action<Tween> op)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && (target == null || t.target == target)) { op(t); n++; }
            return n;
        }

        public static int Kill(object target, bool complete = false) => target == null ? 0 : Each(target, t => t.Kill(complete));
        public static int KillAll(bool complete = false) => Each(null, t => t.Kill(complete));
        public static int Complete(object target) => target == null ? 0 : Each(target, t => t.Complete());
    }
}
