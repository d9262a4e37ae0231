// Stand-in for the Unity player's loop (the engine is not here; this is a host hook, not Unity API):
// runs frames, sends the engine messages by reflection, resumes coroutines and destroys objects.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float frameDelta = 1f / 40;
        public static event Action afterUpdate, resetting;
        public static IEnumerable<GameObject> SceneObjects => objects.FindAll(g => !g.destroyed);

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Component> comps = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<(Object o, float t)> timed = new List<(Object, float)>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        static readonly List<Component> pendingStart = new List<Component>();
        static int assetDepth;
        static bool dirty;
        internal static bool inAssets => assetDepth > 0;

        sealed class Scope : IDisposable { public void Dispose() => assetDepth--; }
        public static IDisposable Assets() { assetDepth++; return new Scope(); }

        // ---- messages ----
        const int Awake = 0, OnEnable = 1, Start = 2, FixedUpdate = 3, Update = 4, LateUpdate = 5, OnDisable = 6, OnDestroy = 7, OnApplicationPause = 8;
        static readonly string[] names = { "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "LateUpdate", "OnDisable", "OnDestroy", "OnApplicationPause" };
        internal sealed class Msg { public MethodInfo method; public Action<Component> fastCall; }
        static readonly Dictionary<Type, Msg[]> msgCache = new Dictionary<Type, Msg[]>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static Msg[] Messages(Type t)
        {
            if (msgCache.TryGetValue(t, out var r)) return r;
            r = new Msg[names.Length];
            bool any = false;
            for (int i = 0; i < names.Length; i++)
            {
                var m = Method(t, names[i], i == OnApplicationPause ? 1 : 0);
                if (m == null) continue;
                any = true;
                r[i] = new Msg { method = m, fastCall = m.ReturnType == typeof(void) && i != OnApplicationPause
                    ? (Action<Component>)typeof(EngineHost).GetMethod(nameof(Fast), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(m.DeclaringType).Invoke(null, new object[] { m }) : null };
            }
            return msgCache[t] = any ? r : null;
        }
        static Action<Component> Fast<T>(MethodInfo m) where T : class
        {
            var d = (Action<T>)m.CreateDelegate(typeof(Action<T>));
            return c => d((T)(object)c);
        }

        // A method of that name with at most one parameter (or exactly `args`), any access, inherited too.
        internal static MethodInfo Method(Type t, string name, int args = -1)
        {
            if (args < 0 && methodCache.TryGetValue((t, name), out var c)) return c;
            MethodInfo hit = null;
            for (var b = t; b != null && hit == null && b != typeof(Component); b = b.BaseType)
                foreach (var m in b.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && !m.IsGenericMethod && (args < 0 ? n <= 1 : n == args)) { hit = m; break; }
                }
            if (args < 0) methodCache[(t, name)] = hit;
            return hit;
        }

        internal static object Call(object target, MethodInfo m, object arg)
        {
            var ps = m.GetParameters();
            return Invoke(target, m, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
        }
        static object Invoke(object target, MethodInfo m, object[] a)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, a, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }
        static void Call(Component c, int k)
        {
            var msg = c.msgs?[k];
            if (msg == null) return;
            if (msg.fastCall != null)
            {
                try { msg.fastCall(c); } catch (Exception x) { Debug.LogException(x); }
                return;
            }
            var r = Invoke(c, msg.method, null);
            if (k == Start && r is IEnumerator e && c is MonoBehaviour mb && !c.destroyed) mb.Begin(e, null);
        }

        // Brings a component's Awake/OnEnable/OnDisable in line with its object's active state.
        internal static void Sync(Component c, bool active)
        {
            if (c.destroyed) return;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Call(c, Awake);
                if (c.destroyed) return;
                active = c.go.activeInHierarchy;
            }
            bool want = active && c.isOn;
            if (want == c.live) return;
            c.live = want;
            if (want && !c.started && !c.queued && c.msgs != null) { c.queued = true; pendingStart.Add(c); }
            Call(c, want ? OnEnable : OnDisable);
        }

        internal static void Propagate(GameObject go)
        {
            if (go.isAsset || go.destroyed) return;
            SyncTree(go.tr, go.tr.par == null || go.tr.par.go.activeInHierarchy);
        }
        static void SyncTree(Transform t, bool parentActive)
        {
            var go = t.go;
            bool act = parentActive && go.m_active;
            foreach (var c in go.comps.ToArray())
            {
                if (!act && c is MonoBehaviour mb && mb.routines != null) foreach (var r in mb.routines.ToArray()) r.Finish();
                Sync(c, act && go.activeInHierarchy);
            }
            foreach (var k in t.children.ToArray()) SyncTree(k, act && go.m_active);
        }

        static void Send(int k)
        {
            int n = comps.Count;
            var buf = ArrayPool<Component>.Shared.Rent(n);
            comps.CopyTo(buf);
            for (int i = 0; i < n; i++)
            {
                var c = buf[i];
                if (c.msgs[k] != null && c.live && c.started && !c.destroyed) Call(c, k);
            }
            Array.Clear(buf, 0, n);
            ArrayPool<Component>.Shared.Return(buf);
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var a = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var c in a)
                {
                    c.queued = false;
                    if (c.destroyed || !c.live || c.started) continue;
                    c.started = true;
                    Call(c, Start);
                }
            }
        }

        static void Resume(Coroutine.Wait phase)
        {
            int n = routines.Count;
            for (int i = 0; i < n; i++) if (routines[i].Ready(phase)) routines[i].Step();
        }

        /// <summary>Runs one frame of the game loop.</summary>
        public static void Frame()
        {
            Time.Advance(frameDelta);
            Input.BeginFrame();
            if (nextFrame.Count > 0) { var a = nextFrame.ToArray(); nextFrame.Clear(); foreach (var f in a) try { f(); } catch (Exception e) { Debug.LogException(e); } }
            RunStarts();
            for (int steps = 0; Time.fixedClock + Time.fixedDeltaTime <= Time.clock; steps++)
            {
                // Catch-up stops after eight fixed steps in one frame, and the rest of the lag is
                // dropped by moving fixedClock up to clock; Unity bounds the catch-up by
                // Time.maximumDeltaTime instead.
                if (steps == 8) { Time.fixedClock = Time.clock; break; }
                Time.fixedClock += Time.fixedDeltaTime;
                Time.inFixed = true;
                Send(FixedUpdate);
                Resume(Coroutine.Wait.Fixed);
                Time.inFixed = false;
            }
            RunStarts();
            Send(Update);
            Resume(Coroutine.Wait.Frame);
            try { afterUpdate?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            Send(LateUpdate);
            // With no rendering here, WaitForEndOfFrame waits resume straight after LateUpdate,
            // whereas Unity resumes them after the frame has been rendered.
            Resume(Coroutine.Wait.EndOfFrame);
            for (int i = timed.Count - 1; i >= 0; i--) if (timed[i].t <= Time.time) { doomed.Add(timed[i].o); timed.RemoveAt(i); }
            while (doomed.Count > 0) { var a = doomed.ToArray(); doomed.Clear(); foreach (var o in a) DestroyNow(o); }
            routines.RemoveAll(r => r.done);
            if (dirty) { dirty = false; comps.RemoveAll(c => c.destroyed); objects.RemoveAll(g => g.destroyed); }
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationPause(paused) to every live component, as the player does.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (var c in comps.ToArray()) if (c.msgs[OnApplicationPause] != null && c.live && !c.destroyed) Call(c, c.msgs[OnApplicationPause].method, paused);
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.Dead(o)) return;
            dirty = true;
            if (o is GameObject go)
            {
                SyncTree(go.tr, false);
                Kill(go.tr, false);
                Kill(go.tr, true);
                var t = go.tr;
                if (t.par != null) t.par.children.Remove(t); else roots.Remove(t);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb && mb.routines != null) foreach (var r in mb.routines.ToArray()) r.Finish();
                if (c.live) { c.live = false; Call(c, OnDisable); }
                if (c.awoken) Call(c, OnDestroy);
                c.destroyed = true;
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }
        // As Unity: every OnDestroy of the hierarchy runs while all of it is still alive, then it is gone.
        static void Kill(Transform t, bool gone)
        {
            foreach (var c in t.go.comps.ToArray()) if (gone) c.destroyed = true; else if (c.awoken && !c.destroyed) Call(c, OnDestroy);
            if (gone) t.go.destroyed = true;
            foreach (var k in t.children.ToArray()) Kill(k, gone);
        }

        /// <summary>Destroys every object and resets the engine's statics; then raises resetting.</summary>
        public static void Reset()
        {
            foreach (var t in roots.ToArray()) DestroyNow(t.go);
            objects.Clear(); roots.Clear(); comps.Clear(); routines.Clear(); doomed.Clear(); timed.Clear();
            nextFrame.Clear(); pendingStart.Clear();
            assetDepth = 0; dirty = false; frameDelta = 1f / 40;
            Time.Reset(); Input.Reset(); Resources.Reset(); SceneManagement.SceneManager.Reset(); PlayerPrefs.DeleteAll();
            Screen.Reset(); Application.targetFrameRate = -1; QualitySettings.vSyncCount = 1; AndroidJavaObject.calls.Clear();
            resetting?.Invoke();
        }
    }
}
