// Stand-in for UnityEngine's Mesh and MeshFilter (the engine is not here): mesh data kept in memory, copied in and out as Unity does.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] v = new Vector3[0], n = new Vector3[0];
        Vector2[] u = new Vector2[0];
        Color[] c = new Color[0];
        int[] t = new int[0];

        public Vector3[] vertices { get => (Vector3[])v.Clone(); set => v = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])n.Clone(); set => n = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])u.Clone(); set => u = (Vector2[])value.Clone(); }
        public Color[] colors { get => (Color[])c.Clone(); set => c = (Color[])value.Clone(); }
        public int[] triangles { get => (int[])t.Clone(); set => t = (int[])value.Clone(); }
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (v.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(v[0], Vector3.zero);
            foreach (var p in v) b.Encapsulate(p);
            bounds = b;
        }
        public void Clear() { v = new Vector3[0]; n = new Vector3[0]; u = new Vector2[0]; c = new Color[0]; t = new int[0]; bounds = new Bounds(); }
        internal Mesh Copy() => new Mesh { name = name + " Instance", v = v, n = n, u = u, c = c, t = t, bounds = bounds };
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        Mesh instance;

        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        public Mesh mesh
        {
            get
            {
                if (instance == null || instance != m_Mesh) m_Mesh = instance = m_Mesh != null ? m_Mesh.Copy() : new Mesh();
                return instance;
            }
            set => m_Mesh = instance = value;
        }
    }
}
