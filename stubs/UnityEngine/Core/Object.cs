// Stand-in for UnityEngine.Object (the engine is not here): names, ids, destroyed-is-null semantics,
// Instantiate (clones a hierarchy's serialized fields, remapping references), Destroy and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string m_name;
        internal bool destroyed;

        public virtual string name { get => m_name; set => m_name = value; }
        public int GetInstanceID() => id;
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => id;

        internal static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool an = Dead(a), bn = Dead(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static Object Instantiate(Object original) => Clone(original, null, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Clone(original, parent, worldPositionStays, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, false, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (Dead(obj)) return;
            if (t > 0) EngineHost.timed.Add((obj, Time.time + t)); else EngineHost.doomed.Add(obj);
        }
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
        /// <summary>
        /// allowDestroyingAssets is ignored and the object is destroyed either way. Unity refuses
        /// to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => EngineHost.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // For a child object, this stub marks its whole root hierarchy to be kept. Unity only
            // keeps root GameObjects, and for a child it logs a warning instead.
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) { var l = Find(type, true); return l.Count > 0 ? l[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object { var l = Find(typeof(T), false); var a = new T[l.Count]; for (int i = 0; i < a.Length; i++) a[i] = (T)l[i]; return a; }
        public static Object[] FindObjectsOfType(Type type) => Find(type, false).ToArray();

        static List<Object> Find(Type type, bool first)
        {
            var r = new List<Object>();
            foreach (var go in EngineHost.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) r.Add(go);
                else foreach (var c in go.comps) if (!c.destroyed && type.IsInstanceOfType(c)) { r.Add(c); if (first) return r; }
                if (first && r.Count > 0) return r;
            }
            return r;
        }

        // ---- cloning ----
        static Object Clone(Object original, Transform parent, bool stays, bool posed, Vector3 pos, Quaternion rot)
        {
            if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // A shallow member copy, so arrays, lists and [Serializable] class fields stay
                // shared with the original. Unity's Instantiate gives the clone its own copies of
                // serialized data.
                var o = (Object)original.MemberwiseClone();
                o.id = ++nextId;
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var go = CloneTree(src.transform, map);
            foreach (var kv in map) if (kv.Key is Component) { CopyFields(kv.Key, kv.Value, map, 0); FillDefaults(kv.Value, 0); }
            go.name = src.name + "(Clone)";
            var t = go.transform; var st = src.transform;
            if (posed) { t.Attach(parent); t.position = pos; t.rotation = rot; }
            else if (parent != null && stays) { t.Attach(parent); t.position = st.position; t.rotation = st.rotation; }
            else if (parent != null) t.Attach(parent);
            else { t.localPosition = st.position; t.localRotation = st.rotation; }
            EngineHost.Propagate(go);
            return map[original];
        }

        static GameObject CloneTree(Transform st, Dictionary<Object, Object> map)
        {
            var s = st.gameObject;
            var go = new GameObject(s.name, st is RectTransform);
            go.tag = s.tag; go.layer = s.layer; go.m_active = s.m_active;
            map[s] = go; map[st] = go.transform;
            for (int i = 1; i < s.comps.Count; i++)
            {
                var c = s.comps[i];
                if (!c.destroyed) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            }
            foreach (var k in st.children) CloneTree(k, map).transform.Attach(go.transform);
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new();
        static readonly Dictionary<Type, bool> plainCache = new();

        // Fields an editor would save: public or [SerializeField], not static/const/readonly/[NonSerialized].
        internal static FieldInfo[] SerializedFields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var b = t; b != null && b != typeof(Object) && b != typeof(object); b = b.BaseType)
                foreach (var f in b.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) l.Add(f);
            return fieldCache[t] = l.ToArray();
        }

        // As an editor-saved object: serialized strings, arrays, lists and [Serializable] classes are never null.
        internal static void FillDefaults(object o, int depth)
        {
            foreach (var f in SerializedFields(o.GetType()))
            {
                var t = f.FieldType;
                if (t.IsValueType || typeof(Object).IsAssignableFrom(t)) continue;
                var v = f.GetValue(o);
                if (v != null) { if (depth < 7 && Composite(t)) FillDefaults(v, depth + 1); continue; }
                if (t == typeof(string)) v = "";
                else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (depth < 7 && Composite(t) && !t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
                    FillDefaults(v = Activator.CreateInstance(t, true), depth + 1);
                if (v != null) f.SetValue(o, v);
            }
        }
        static bool Composite(Type t) => t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
            && !(t.Namespace ?? "").StartsWith("System");

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType()))
                if (TryClone(f.GetValue(src), f.FieldType, map, depth, out var v)) f.SetValue(dst, v);
        }

        static bool Plain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (!t.IsValueType) return false;
            if (plainCache.TryGetValue(t, out var p)) return p;
            plainCache[t] = true;
            p = true;
            foreach (var f in SerializedFields(t)) p &= Plain(f.FieldType);
            return plainCache[t] = p;
        }

        static bool TryClone(object v, Type t, Dictionary<Object, Object> map, int depth, out object r)
        {
            r = v;
            if (typeof(Object).IsAssignableFrom(t)) { if (v is Object o && map.TryGetValue(o, out var m)) r = m; return true; }
            if (Plain(t)) return true;
            if (depth > 7 || typeof(Delegate).IsAssignableFrom(t)) return false;
            Type et = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (et != null)
            {
                if (et.IsArray || et.IsGenericType && et.GetGenericTypeDefinition() == typeof(List<>)) return false;
                if (v == null) return true;
                var src = (IList)v;
                IList dst = t.IsArray ? Array.CreateInstance(et, src.Count) : (IList)Activator.CreateInstance(t, src.Count);
                for (int i = 0; i < src.Count; i++)
                {
                    TryClone(src[i], et, map, depth + 1, out var e);
                    if (t.IsArray) dst[i] = e; else dst.Add(e);
                }
                r = dst;
                return true;
            }
            if (!t.IsValueType && !Composite(t)) return false;
            if (v == null) return true;
            var ty = v.GetType();
            var n = ty.IsValueType || ty.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
                ? RuntimeHelpers.GetUninitializedObject(ty) : Activator.CreateInstance(ty, true);
            CopyFields(v, n, map, depth + 1);
            r = n;
            return true;
        }
    }
}
