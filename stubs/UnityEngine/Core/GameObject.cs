// Stand-in for UnityEngine's GameObject (the engine is not here): name, tag, layer, active state,
// components (with RequireComponent), lookups by name/path/tag and SendMessage by reflection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>(4);
        internal Transform tr;
        internal bool isAsset, dontDestroy, m_active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            isAsset = EngineHost.inAssets;
            Attach(rect ? new RectTransform() : new Transform());
            if (!isAsset) { EngineHost.objects.Add(this); EngineHost.roots.Add(tr); }
        }

        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when a tag is set that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer here, whereas Unity accepts only layers 0 to 31 and logs
        /// an error for others.
        /// </summary>
        public int layer { get; set; }
        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool CompareTag(string t) => tag == t;
        public bool activeSelf => m_active;
        public bool activeInHierarchy
        {
            get { for (var t = tr; t != null; t = t.par) if (!t.go.m_active) return false; return true; }
        }
        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            if (was != activeInHierarchy) EngineHost.Propagate(this);
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            if (c is Transform t) { tr = t; if (comps.Count > 0) comps[0] = t; else comps.Add(t); }
            else comps.Add(c);
            c.msgs = EngineHost.Messages(c.GetType());
            if (!isAsset && c.msgs != null) EngineHost.comps.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && rt != type && GetComponent(rt) == null) AddComponent(rt);
            if (type == typeof(RectTransform)) return tr as RectTransform ?? tr.ToRect();
            if (typeof(Transform).IsAssignableFrom(type)) return tr;
            var c = Attach((Component)Activator.CreateInstance(type, true));
            FillDefaults(c, 0);
            if (!isAsset) EngineHost.Sync(c, activeInHierarchy);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t && !c.destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in comps) if (c.GetType().Name == type && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in comps) if (c is T t && !c.destroyed) l.Add(t);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(tr, includeInactive || activeInHierarchy, includeInactive, l, true);
            return l.Count > 0 ? l[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(tr, includeInactive || activeInHierarchy, includeInactive, l, false);
            return l.ToArray();
        }
        static bool Collect<T>(Transform t, bool active, bool inc, List<T> l, bool first)
        {
            if (!active) return false;
            foreach (var c in t.go.comps) if (c is T x && !c.destroyed) { l.Add(x); if (first) return true; }
            foreach (var k in t.children) if (Collect(k, inc || k.go.m_active, inc, l, first)) return true;
            return false;
        }
        public T GetComponentInParent<T>()
        {
            if (!activeInHierarchy) return default;
            for (var t = tr; t != null; t = t.par)
            {
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Send(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (var t in GetComponentsInChildren<Transform>()) any |= t.go.Send(methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        bool Send(string method, object value)
        {
            if (!activeInHierarchy) return false;
            bool any = false;
            foreach (var c in comps.ToArray())
            {
                if (c.destroyed) continue;
                var m = EngineHost.Method(c.GetType(), method);
                if (m == null) continue;
                any = true;
                EngineHost.Call(c, m, value);
            }
            return any;
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool abs = name.StartsWith("/");
            if (abs) name = name.Substring(1);
            int slash = name.IndexOf('/');
            string head = slash < 0 ? name : name.Substring(0, slash);
            foreach (var go in EngineHost.objects)
            {
                if (go.destroyed || go.name != head || abs && go.tr.par != null || !go.activeInHierarchy) continue;
                if (slash < 0) return go;
                var t = go.tr.Find(name.Substring(slash + 1));
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, and an empty array in
            // FindGameObjectsWithTag, unlike Unity, which throws for an undefined tag.
            foreach (var go in EngineHost.objects) if (!go.destroyed && go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var go in EngineHost.objects) if (!go.destroyed && go.tag == tag && go.activeInHierarchy) l.Add(go);
            return l.ToArray();
        }
    }
}
