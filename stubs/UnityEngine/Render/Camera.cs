// Stand-in for UnityEngine's Camera (the engine is not here): an orthographic camera that converts between world,
// viewport and screen points from its transform and Screen's size; Render() only clears its target to the background.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> live = new List<Camera>();
        static Camera() { EngineHost.resetting += live.Clear; }

        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0.019607844f);
        public RenderTexture targetTexture;

        void OnEnable() { if (!live.Contains(this)) live.Add(this); }
        void OnDisable() { live.Remove(this); }

        public static Camera[] allCameras => live.Where(c => c != null && c.isActiveAndEnabled).OrderBy(c => c.depth).ToArray();
        public static Camera main => live.FirstOrDefault(c => c != null && c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelWidth / (float)pixelHeight;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(l.x / (2 * orthographicSize * aspect) + 0.5f, l.y / (2 * orthographicSize) + 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) =>
            transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2 * orthographicSize * aspect, (v.y - 0.5f) * 2 * orthographicSize, v.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.rotation * Vector3.forward);

        /// <summary>
        /// Nothing is drawn in this stub: Render only fills the target texture with backgroundColor
        /// and does nothing at all when there is no target, unlike Unity, which renders the
        /// camera's view and draws to the screen when no target texture is set.
        /// </summary>
        public void Render()
        {
            if (targetTexture == null) return;
            targetTexture.Create(); // as Unity: a render texture is created on first use
            System.Array.Fill(targetTexture.Pixels, backgroundColor);
        }
    }
}
