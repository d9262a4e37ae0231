// Stand-in for UnityEngine's AnimationCurve and Keyframe (the engine is not here): Hermite curves clamped at the ends.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public AnimationCurve() : this(new Keyframe[0]) { }

        public Keyframe[] keys
        {
            get => (Keyframe[])m_Keys.Clone();
            set { m_Keys = (Keyframe[])value.Clone(); Array.Sort(m_Keys, (p, q) => p.time.CompareTo(q.time)); }
        }
        public int length => m_Keys.Length;

        public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
        {
            // When t0 equals t1 this divides by zero, so the tangents become infinite or NaN;
            // Unity returns a one-key curve instead.
            var s = (v1 - v0) / (t1 - t0);
            return new AnimationCurve(new Keyframe(t0, v0, 0, s), new Keyframe(t1, v1, s, 0));
        }
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) =>
            new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));

        public float Evaluate(float t)
        {
            var k = m_Keys;
            if (k.Length == 0) return 0;
            if (t <= k[0].time) return k[0].value;
            for (int i = 0; i < k.Length - 1; i++)
            {
                Keyframe a = k[i], b = k[i + 1];
                if (t > b.time) continue;
                float dt = b.time - a.time, s = dt > 0 ? (t - a.time) / dt : 1, s2 = s * s, s3 = s2 * s;
                // Infinite tangents give infinity or NaN in this sum; Unity treats them as a step.
                return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
            }
            return k[k.Length - 1].value;
        }
    }
}
