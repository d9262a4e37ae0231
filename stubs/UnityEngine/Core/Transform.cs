// Stand-in for UnityEngine's Transform and RectTransform (the engine is not here): parent/children,
// sibling order, local and world position/rotation/scale, and the anchored rectangle of UI objects.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 lp;
        [SerializeField] internal Quaternion lr = Quaternion.identity;
        [SerializeField] internal Vector3 ls = Vector3.one;
        internal Transform par;
        internal readonly List<Transform> children = new List<Transform>();

        public virtual Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        public Matrix4x4 localToWorldMatrix
        {
            get { var m = Matrix4x4.TRS(localPosition, lr, ls); return par == null ? m : par.localToWorldMatrix * m; }
        }
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
        public Vector3 position
        {
            get => par == null ? localPosition : par.localToWorldMatrix.MultiplyPoint3x4(localPosition);
            set => localPosition = par == null ? value : par.worldToLocalMatrix.MultiplyPoint3x4(value);
        }
        public Quaternion rotation
        {
            get => par == null ? lr : par.rotation * lr;
            set => lr = par == null ? value : Quaternion.Inverse(par.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => par == null ? ls : Vector3.Scale(par.lossyScale, ls);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => localToWorldMatrix.MultiplyVector(v);
        public void Translate(Vector3 translation) => position += TransformDirection(translation);
        public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d);
        }

        public Transform parent { get => par; set => SetParent(value); }
        public Transform root { get { var t = this; while (t.par != null) t = t.par; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Enumeration walks a copy of the children taken when it starts, so reparenting or adding
        /// children inside a foreach does not change which children the loop visits. Unity's
        /// enumerator reads the live child list.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.par) if (t == p) return true; return false; }
        public Transform FindChild(string n) => Find(n);
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform hit = null;
                foreach (var k in t.children) if (k.go.name == part && !k.destroyed) { hit = k; break; }
                if (hit == null) return null;
                t = hit;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        /// <summary>
        /// There is no check that p is this transform or one of its descendants. Unity refuses such
        /// a parent with an error, while here the parent chain would close into a loop.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, par)) return;
            var wp = position; var wr = rotation; var ws = lossyScale;
            bool was = go.activeInHierarchy;
            Attach(p);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                if (par != null) { var s = par.lossyScale; ls = new Vector3(s.x != 0 ? ws.x / s.x : ws.x, s.y != 0 ? ws.y / s.y : ws.y, s.z != 0 ? ws.z / s.z : ws.z); }
                else ls = ws;
            }
            if (was != go.activeInHierarchy) EngineHost.Propagate(go);
        }
        internal void Attach(Transform p)
        {
            if (par != null) par.children.Remove(this); else if (!go.isAsset) EngineHost.roots.Remove(this);
            par = p;
            if (p != null) p.children.Add(this); else if (!go.isAsset) EngineHost.roots.Add(this);
        }
        public void DetachChildren() { foreach (var k in children.ToArray()) k.SetParent(null); }

        List<Transform> Siblings => par != null ? par.children : EngineHost.roots;
        public int GetSiblingIndex() => Siblings.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            if (!s.Remove(this)) return;
            s.Insert(index < 0 ? 0 : index > s.Count ? s.Count : index, this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        internal RectTransform ToRect()
        {
            var r = new RectTransform { lr = lr, ls = ls, par = par };
            var s = Siblings;
            int i = s.IndexOf(this);
            if (i >= 0) s[i] = r;
            foreach (var k in children) { k.par = r; r.children.Add(k); }
            go.Attach(r);
            r.localPosition = lp;
            destroyed = true;
            return r;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f), m_SizeDelta = new Vector2(100, 100);

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        // lp holds anchoredPosition3D: the pivot measured from the anchor reference point in the parent.
        public Vector2 anchoredPosition { get => lp; set => lp = new Vector3(value.x, value.y, lp.z); }
        public Vector3 anchoredPosition3D { get => lp; set => lp = value; }
        public override Vector3 localPosition
        {
            get { var r = RefPoint(); return new Vector3(lp.x + r.x, lp.y + r.y, lp.z); }
            set { var r = RefPoint(); lp = new Vector3(value.x - r.x, value.y - r.y, value.z); }
        }
        Vector2 ParentSize => par is RectTransform p ? p.rect.size : Vector2.zero;
        Vector2 RefPoint()
        {
            if (!(par is RectTransform p)) return Vector2.zero;
            var r = p.rect;
            return new Vector2(r.x + r.width * Mathf.LerpUnclamped(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
                r.y + r.height * Mathf.LerpUnclamped(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
        }
        public Rect rect
        {
            get
            {
                var s = m_SizeDelta + Vector2.Scale(m_AnchorMax - m_AnchorMin, ParentSize);
                return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y);
            }
        }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set { var d = value - offsetMin; m_SizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set { var d = value - offsetMax; m_SizeDelta += d; anchoredPosition += Vector2.Scale(d, m_Pivot); }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var p = ParentSize;
            if (axis == Axis.Horizontal) m_SizeDelta.x = size - p.x * (m_AnchorMax.x - m_AnchorMin.x);
            else m_SizeDelta.y = size - p.y * (m_AnchorMax.y - m_AnchorMin.y);
        }
        /// <summary>
        /// A null array or one shorter than four elements throws here. Unity logs an error and
        /// returns instead.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect; var m = localToWorldMatrix;
            corners[0] = m.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin, 0));
            corners[1] = m.MultiplyPoint3x4(new Vector3(r.xMin, r.yMax, 0));
            corners[2] = m.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0));
            corners[3] = m.MultiplyPoint3x4(new Vector3(r.xMax, r.yMin, 0));
        }
    }
}
