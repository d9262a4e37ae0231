// Stand-in for UnityEngine's Gradient (the engine is not here): colour and alpha keys blended linearly.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_Color = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        [SerializeField] GradientAlphaKey[] m_Alpha = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        public GradientColorKey[] colorKeys { get => (GradientColorKey[])m_Color.Clone(); set => m_Color = Sorted(value, k => k.time); }
        public GradientAlphaKey[] alphaKeys { get => (GradientAlphaKey[])m_Alpha.Clone(); set => m_Alpha = Sorted(value, k => k.time); }
        public void SetKeys(GradientColorKey[] c, GradientAlphaKey[] a) { colorKeys = c; alphaKeys = a; }

        static T[] Sorted<T>(T[] v, Func<T, float> time) { v = (T[])v.Clone(); Array.Sort(v, (p, q) => time(p).CompareTo(time(q))); return v; }

        static float Blend<T>(T[] keys, float t, Func<T, float> time, Func<T, float> val, out int i, out float f)
        {
            i = 0; f = 0;
            if (keys.Length == 0) return 1;
            if (t <= time(keys[0])) return val(keys[0]);
            for (i = 0; i < keys.Length - 1; i++)
            {
                float t0 = time(keys[i]), t1 = time(keys[i + 1]);
                if (t <= t1) { f = t1 > t0 ? (t - t0) / (t1 - t0) : 1; return Mathf.Lerp(val(keys[i]), val(keys[i + 1]), f); }
            }
            f = 0; return val(keys[i]);
        }

        public Color Evaluate(float t)
        {
            var a = Blend(m_Alpha, t, k => k.time, k => k.alpha, out _, out _);
            Blend(m_Color, t, k => k.time, k => 0, out var i, out var f);
            // Colour keys always blend linearly; Unity's Gradient also offers a Fixed mode that
            // steps between keys.
            var c = m_Color.Length == 0 ? Color.white : i + 1 < m_Color.Length ? Color.Lerp(m_Color[i].color, m_Color[i + 1].color, f) : m_Color[i].color;
            c.a = a;
            return c;
        }
    }
}
