// Stand-in for UnityEngine's Mesh and MeshFilter (the engine is not here): mesh data kept in memory, copied in and out as Unity does.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_UV = new Vector2[0];
        Color[] m_Colors = new Color[0];
        int[] m_Triangles = new int[0];

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])m_Normals.Clone(); set => m_Normals = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])m_UV.Clone(); set => m_UV = (Vector2[])value.Clone(); }
        public Color[] colors { get => (Color[])m_Colors.Clone(); set => m_Colors = (Color[])value.Clone(); }
        /// <summary>
        /// Triangle indices are stored unchecked in this stub, whereas Unity rejects a triangle
        /// list whose indices point past the end of the vertex array.
        /// </summary>
        public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = (int[])value.Clone(); }
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var p in m_Vertices) b.Encapsulate(p);
            bounds = b;
        }
        public void Clear() { m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_UV = new Vector2[0]; m_Colors = new Color[0]; m_Triangles = new int[0]; bounds = new Bounds(); }
        internal Mesh Copy() => new Mesh { name = name + " Instance", m_Vertices = m_Vertices, m_Normals = m_Normals, m_UV = m_UV, m_Colors = m_Colors, m_Triangles = m_Triangles, bounds = bounds };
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
