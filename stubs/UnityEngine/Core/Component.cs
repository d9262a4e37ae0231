// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (the engine is not here):
// component lookups, enabled state, coroutines and Invoke run by EngineHost's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal EngineHost.Msg[] msgs;
        internal bool awoken, started, live, queued;
        internal virtual bool isOn => true;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => go.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => go.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        internal override bool isOn => m_Enabled;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (!go.isAsset) EngineHost.Sync(this, go.activeInHierarchy); }
        }
        public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> routines;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineHost.Method(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Begin((IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null), methodName);
        }

        internal Coroutine Begin(IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go.isAsset || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + go.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, name);
            (routines ??= new List<Coroutine>()).Add(co);
            EngineHost.routines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(IEnumerator routine) { if (routines != null) foreach (var c in routines.ToArray()) if (c.root == routine) c.Finish(); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Finish(); }
        public void StopCoroutine(string methodName) { if (routines != null) foreach (var c in routines.ToArray()) if (c.name == methodName) c.Finish(); }
        public void StopAllCoroutines() { if (routines != null) foreach (var c in routines.ToArray()) if (c.name != "\0") c.Finish(); }

        // Invoke rides on coroutines; named "\0" so StopCoroutine(string) and StopAllCoroutines leave it alone.
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            var c = Begin(Invoking(methodName, time, repeatRate), "\0");
            if (c != null) c.invoke = methodName;
        }
        IEnumerator Invoking(string methodName, float time, float rate)
        {
            yield return new WaitForSeconds(time);
            var m = EngineHost.Method(GetType(), methodName);
            // A method name that is not found is skipped silently here, where Unity logs an error
            // saying that the method couldn't be called.
            do { if (m != null && !destroyed) EngineHost.Call(this, m, null); if (rate >= 0) yield return new WaitForSeconds(rate); } while (rate >= 0);
        }
        public void CancelInvoke() => CancelInvoke(null);
        public void CancelInvoke(string methodName)
        {
            if (routines != null) foreach (var c in routines.ToArray()) if (c.invoke != null && (methodName == null || c.invoke == methodName)) c.Finish();
        }
    }
}
