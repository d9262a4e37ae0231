// Stand-in for UnityEngine's Renderer, SpriteRenderer, MeshRenderer and LineRenderer (the engine is not here):
// they hold what they would draw (sprite, colour, sorting, material, line points); nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        [SerializeField] Material m_Material;
        Material instance;

        public Material sharedMaterial { get => m_Material; set => m_Material = value; }
        public Material material
        {
            get
            {
                if (instance == null || instance != m_Material)
                    m_Material = instance = m_Material != null ? new Material(m_Material) { name = m_Material.name + " (Instance)" } : new Material();
                return instance;
            }
            set => m_Material = instance = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public float startWidth = 1, endWidth = 1;
        public Color startColor = Color.white, endColor = Color.white;
        [SerializeField] Vector3[] m_Positions = { Vector3.zero, Vector3.forward };

        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, Math.Max(0, value)); }
        public void SetVertexCount(int count) => positionCount = count;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
    }
}
