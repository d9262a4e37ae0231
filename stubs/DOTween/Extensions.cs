// Stand-in for DOTween's extension methods (DG.Tweening; not here): tween settings and control,
// and the shortcuts on engine components. A shortcut's target is the component it was called on.
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.easeOvershootOrAmplitude = overshoot; return t.SetEase(ease); }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        /// <summary>
        /// Takes effect here whenever it is called, even on a tween that has already started or
        /// been nested in a sequence, whose Length the sequence read when it was inserted. DOTween
        /// ignores SetLoops on such a locked tween and turns any count below -1 into -1. This stub
        /// keeps such a count as given, and any negative count still loops without end, because the
        /// end checks test loops &gt;= 0.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        /// <summary>
        /// Accepted here even after the tween has started or been nested, unlike DOTween, which
        /// ignores SetDelay on a locked tween.
        /// </summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T From<T>(this T t) where T : Tweener { t.SetFrom(); return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t.Kill(complete);
        public static void Complete(this Tween t) => t.Complete();
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        public static bool IsActive(this Tween t) => t.active;
        public static bool IsPlaying(this Tween t) => t.active && t.playing;
    }

    public static class ShortcutExtensions
    {
        internal static Tweener FloatTween(object o, DOGetter<float> g, DOSetter<float> s, float end, float d, bool snap = false)
            => DOTween.Make(o, g, s, end, d, (a, b, t) => { float v = a + (b - a) * t; return snap ? Mathf.Round(v) : v; });

        internal static Tweener VectorTween(object o, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d, bool snap = false)
            => DOTween.Make(o, g, s, end, d, (a, b, t) => Snapped(a + (b - a) * t, snap));

        internal static Tweener ColorTween(object o, DOGetter<Color> g, DOSetter<Color> s, Color end, float d)
            => DOTween.Make(o, g, s, end, d, (a, b, t) => a + (b - a) * t);

        // One axis of a vector property; the other axes stay live.
        internal static Tweener AxisTween(object o, Func<Vector3> g, Action<Vector3> s, int i, float end, float d, bool snap = false)
            => FloatTween(o, () => i == 0 ? g().x : i == 1 ? g().y : g().z, x => { var v = g(); if (i == 0) v.x = x; else if (i == 1) v.y = x; else v.z = x; s(v); }, end, d, snap);

        static Vector3 Snapped(Vector3 v, bool snap) => snap ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;

        // Punch: oscillates around the start toward punch (and back by elasticity), dying out at the end.
        internal static Tweener Punch(object o, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 punch, float d, int vibrato, float elasticity, bool snap = false)
            => DOTween.Make(o, g, s, Vector3.zero, d, (a, _, t) =>
            {
                // Elasticity is used as given here, while DOTween clamps it to 0..1. This wave
                // makes vibrato half-swings over the whole tween whatever its duration, so vibrato
                // 10 gives 5 full swings in 0.2 s or in 2 s. DOTween's punch instead builds about
                // vibrato * duration waypoints, with at least 2.
                float w = Mathf.Sin(vibrato * Mathf.PI * t);
                return Snapped(a + punch * ((1 - t) * (w < 0 ? w * elasticity : w)), snap);
            });

        // Shake: random waypoints around the start, alternating sides, fading out and back to the start.
        internal static Tweener Shake(object o, DOGetter<Vector3> g, DOSetter<Vector3> s, float d, Vector3 strength, int vibrato, float randomness, bool snap = false)
        {
            int n = Math.Max(2, (int)(vibrato * d));
            var pts = new Vector3[n + 1];
            float ang = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < n; i++)
            {
                ang += 180 + UnityEngine.Random.Range(-randomness, randomness);
                float r = ang * Mathf.Deg2Rad, k = 1 - (float)i / n;
                pts[i] = new Vector3(Mathf.Cos(r) * strength.x, Mathf.Sin(r) * strength.y, UnityEngine.Random.Range(-1f, 1f) * strength.z) * k;
            }
            return DOTween.Make(o, g, s, Vector3.zero, d, (a, _, t) =>
            {
                float f = Mathf.Clamp01(t) * n;
                int i = Math.Min((int)f, n - 1);
                return Snapped(a + pts[i] + (pts[i + 1] - pts[i]) * (f - i), snap);
            });
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => VectorTween(t, () => t.position, v => t.position = v, endValue, duration, snapping);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) => AxisTween(t, () => t.position, v => t.position = v, 0, endValue, duration, snapping);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) => AxisTween(t, () => t.position, v => t.position = v, 1, endValue, duration, snapping);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => VectorTween(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, snapping);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) => AxisTween(t, () => t.localPosition, v => t.localPosition = v, 0, endValue, duration, snapping);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) => AxisTween(t, () => t.localPosition, v => t.localPosition = v, 1, endValue, duration, snapping);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => VectorTween(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration) => AxisTween(t, () => t.localScale, v => t.localScale = v, 0, endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) => AxisTween(t, () => t.localScale, v => t.localScale = v, 1, endValue, duration);

        // Rotations tween the euler angles along the shortest way.
        static Tweener Rot(Transform t, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d)
            => DOTween.Make(t, g, s, end, d, (a, b, k) => a + new Vector3(Mathf.DeltaAngle(a.x, b.x), Mathf.DeltaAngle(a.y, b.y), Mathf.DeltaAngle(a.z, b.z)) * k);
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) => Rot(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration) => Rot(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration);

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
            => Punch(t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato, elasticity);
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
            => Punch(t, () => t.localPosition, v => t.localPosition = v, punch, duration, vibrato, elasticity, snapping);
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false)
            => Shake(t, () => t.localPosition, v => t.localPosition = v, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping);
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90)
            => Shake(t, () => t.localEulerAngles, v => t.localEulerAngles = v, duration, strength, vibrato, randomness);

        public static Tweener DOFade(this AudioSource a, float endValue, float duration) => FloatTween(a, () => a.volume, v => a.volume = v, endValue, duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOComplete(this Component target) => DOTween.Complete(target);
    }

    public static class ShortcutExtensions43
    {
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
            => ShortcutExtensions.FloatTween(r, () => r.color.a, a => { var c = r.color; c.a = a; r.color = c; }, endValue, duration);
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) => ShortcutExtensions.FloatTween(g, () => g.alpha, v => g.alpha = v, endValue, duration);

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
            => ShortcutExtensions.FloatTween(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue, duration);

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) => ShortcutExtensions.ColorTween(g, () => g.color, c => g.color = c, endValue, duration);

        // Only the gradient's colours are used; the image keeps its alpha.
        public static Sequence DOGradientColor(this Image image, Gradient gradient, float duration)
        {
            var s = DOTween.Sequence();
            s.target = image;
            s.owned = true;
            s.Append(DOTween.To(() => 0, f => { var c = gradient.Evaluate(f); c.a = image.color.a; image.color = c; }, 1, duration).SetEase(Ease.Linear));
            return s;
        }

        static Tweener AnchorAxisTween(RectTransform t, int i, float end, float d, bool snap)
            => ShortcutExtensions.AxisTween(t, () => t.anchoredPosition, v => t.anchoredPosition = v, i, end, d, snap);
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
            => ShortcutExtensions.VectorTween(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration, snapping);
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false) => AnchorAxisTween(t, 0, endValue, duration, snapping);
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false) => AnchorAxisTween(t, 1, endValue, duration, snapping);

        public static Tweener DOPunchAnchorPos(this RectTransform t, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
            => ShortcutExtensions.Punch(t, () => t.anchoredPosition, v => t.anchoredPosition = v, punch, duration, vibrato, elasticity, snapping);
        public static Tweener DOShakeAnchorPos(this RectTransform t, float duration, float strength = 100, int vibrato = 10, float randomness = 90, bool snapping = false)
            => ShortcutExtensions.Shake(t, () => t.anchoredPosition, v => t.anchoredPosition = v, duration, new Vector3(strength, strength, 0), vibrato, randomness, snapping);
    }
}
