// Stand-in for UnityEngine's Resources (the engine is not here): the host registers assets under a
// path; an unregistered path gives a blank placeholder asset of the asked type, named after the path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> blanks = new Dictionary<(string, Type), Object>();

        /// <summary>Host: the asset that Load(path) gives.</summary>
        public static void Register(string path, Object asset) => assets[path] = asset;

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance;
            if (assets.TryGetValue(path, out var a) && a)
            {
                if (type.IsInstanceOfType(a)) return a;
                if (a is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
                return null;
            }
            if (type == typeof(Object)) type = typeof(GameObject);
            if (blanks.TryGetValue((path, type), out var b) && b) return b;
            string n = path.Substring(path.LastIndexOf('/') + 1);
            using (EngineHost.Assets())
            {
                if (type == typeof(GameObject)) b = new GameObject(n);
                else if (typeof(Component).IsAssignableFrom(type)) b = new GameObject(n).AddComponent(type);
                else { b = (Object)Activator.CreateInstance(type); b.name = n; }
            }
            return blanks[(path, type)] = b;
        }

        internal static void Reset() { assets.Clear(); blanks.Clear(); }
    }
}
