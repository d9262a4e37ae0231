// Stand-in for UnityEngine's 2D colliders (the engine is not here): shapes that answer point tests in world space
// through their transform (position, rotation, scale); there is no physics simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> live = new List<Collider2D>();
        static Collider2D() { EngineHost.resetting += live.Clear; }
        void OnEnable() { if (!live.Contains(this)) live.Add(this); }
        void OnDisable() { live.Remove(this); }

        public bool isTrigger;
        public Vector2 offset;

        public bool OverlapPoint(Vector2 point) => isActiveAndEnabled && Contains(point);
        internal abstract bool Contains(Vector2 world);
        internal abstract IEnumerable<Vector2> LocalCorners();
        public virtual Bounds bounds
        {
            get
            {
                var z = transform.position.z;
                Bounds b = default; bool first = true;
                foreach (var c in LocalCorners())
                {
                    Vector3 p = transform.TransformPoint(c + offset); p.z = z;
                    if (first) { b = new Bounds(p, Vector3.zero); first = false; } else b.Encapsulate(p);
                }
                return b;
            }
        }
        protected Vector2 ToLocal(Vector2 world) => (Vector2)transform.InverseTransformPoint(new Vector3(world.x, world.y, transform.position.z)) - offset;
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override bool Contains(Vector2 world) => ((Vector2)transform.TransformPoint(offset) - world).sqrMagnitude <= WorldRadius * WorldRadius;
        internal override IEnumerable<Vector2> LocalCorners() { yield break; }
        public override Bounds bounds
        {
            get { Vector3 c = transform.TransformPoint(offset); var r = WorldRadius; return new Bounds(c, new Vector3(2 * r, 2 * r, 0)); }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool Contains(Vector2 world)
        {
            var l = ToLocal(world);
            return Math.Abs(l.x) <= size.x / 2 && Math.Abs(l.y) <= size.y / 2;
        }
        internal override IEnumerable<Vector2> LocalCorners()
        {
            var h = size / 2;
            yield return -h; yield return h; yield return new Vector2(h.x, -h.y); yield return new Vector2(-h.x, h.y);
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        [Serializable] class Path { public Vector2[] p; }
        [SerializeField] List<Path> m_Paths = new List<Path> { new Path { p = new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } } };

        public int pathCount { get => m_Paths.Count; set { while (m_Paths.Count < value) m_Paths.Add(new Path { p = new Vector2[0] }); if (value < m_Paths.Count) m_Paths.RemoveRange(value, m_Paths.Count - value); } }
        public Vector2[] GetPath(int i) => (Vector2[])m_Paths[i].p.Clone();
        public void SetPath(int i, Vector2[] points) => m_Paths[i].p = (Vector2[])points.Clone();
        public Vector2[] points { get => GetPath(0); set { pathCount = 1; SetPath(0, value); } }

        internal override bool Contains(Vector2 world)
        {
            var l = ToLocal(world); bool inside = false;
            foreach (var path in m_Paths)
            {
                var p = path.p;
                for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
                    if ((p[i].y > l.y) != (p[j].y > l.y) && l.x < (p[j].x - p[i].x) * (l.y - p[i].y) / (p[j].y - p[i].y) + p[i].x) inside = !inside;
            }
            return inside;
        }
        internal override IEnumerable<Vector2> LocalCorners() { foreach (var path in m_Paths) foreach (var v in path.p) yield return v; }
    }

    /// <summary>
    /// Collision2D has an empty body in this stub and carries no contact data, unlike Unity, where
    /// it reports the colliders, contacts and relative velocity of a collision.
    /// </summary>
    public class Collision2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        static Collider2D[] Live() { Collider2D.live.RemoveAll(c => c == null); return Collider2D.live.ToArray(); }
        public static Collider2D[] OverlapPointAll(Vector2 point) => Array.FindAll(Live(), c => c.OverlapPoint(point));
        public static Collider2D OverlapPoint(Vector2 point) => Array.Find(Live(), c => c.OverlapPoint(point));

        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity)
        {
            var best = new RaycastHit2D();
            foreach (var c in Live())
            {
                var z = c.transform.position.z;
                float t = ray.direction.z != 0 ? (z - ray.origin.z) / ray.direction.z : ray.origin.z == z ? 0 : -1;
                if (t < 0 || t > distance || (best && t >= best.distance)) continue;
                var p = ray.GetPoint(t);
                if (c.OverlapPoint(p)) best = new RaycastHit2D { collider = c, point = p, distance = t };
            }
            return best;
        }
    }
}
