// Stand-in for the Lean Pool plug-in (namespace Lean; not here): one pool object per prefab that
// parks despawned clones (inactive) and hands them out again, with OnSpawn/OnDespawn messages.
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public class LeanPool : MonoBehaviour
    {
        static readonly Dictionary<GameObject, LeanPool> pools = new Dictionary<GameObject, LeanPool>();
        static readonly Dictionary<GameObject, LeanPool> links = new Dictionary<GameObject, LeanPool>();
        static bool hooked;

        GameObject prefab;
        readonly List<GameObject> free = new List<GameObject>();
        readonly List<(GameObject go, float t)> delayed = new List<(GameObject, float)>();

        static LeanPool For(GameObject prefab)
        {
            if (!pools.TryGetValue(prefab, out var p) || p == null)
            {
                p = new GameObject(prefab.name + " Pool").AddComponent<LeanPool>();
                p.prefab = prefab;
                pools[prefab] = p;
            }
            return p;
        }

        static void Clear()
        {
            pools.Clear();
            links.Clear();
            hooked = false;
            EngineHost.resetting -= Clear;
        }

        // Without a position the clone is placed as a fresh copy of the prefab would be.
        public static GameObject Spawn(GameObject prefab)
            => prefab == null ? Take(null, default, default, null, true) : Take(prefab, prefab.transform.localPosition, prefab.transform.localRotation, null, true);

        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
            => Take(prefab, position, rotation, parent, false);

        static GameObject Take(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent, bool local)
        {
            if (prefab == null) { Debug.LogError("Attempting to spawn a null prefab"); return null; }
            if (!hooked) { hooked = true; EngineHost.resetting += Clear; }
            var pool = For(prefab);
            pool.free.RemoveAll(c => c == null);
            GameObject clone;
            if (pool.free.Count > 0)
            {
                clone = pool.free[pool.free.Count - 1];
                pool.free.RemoveAt(pool.free.Count - 1);
                var t = clone.transform;
                t.SetParent(parent, false);
                if (local) { t.localPosition = position; t.localRotation = rotation; }
                else { t.position = position; t.rotation = rotation; }
                clone.SetActive(true);
            }
            else clone = local ? Instantiate(prefab) : Instantiate(prefab, position, rotation, parent);
            links[clone] = pool;
            clone.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
            return clone;
        }

        public static void Despawn(GameObject clone, float delay = 0)
        {
            if (clone == null) { Debug.LogWarning("Attempting to despawn a null clone"); return; }
            if (!links.TryGetValue(clone, out var pool))
            {
                Debug.LogWarning("Attempting to despawn " + clone.name + ", but it was not spawned from a pool; destroying it");
                Destroy(clone, delay);
                return;
            }
            pool = For(pool.prefab);
            if (delay > 0) { pool.delayed.Add((clone, delay)); return; }
            pool.delayed.RemoveAll(d => d.go == clone);
            if (pool.free.Contains(clone)) return;
            clone.SendMessage("OnDespawn", SendMessageOptions.DontRequireReceiver);
            clone.SetActive(false);
            clone.transform.SetParent(pool.transform, false);
            pool.free.Add(clone);
        }

        // Delayed despawns count down on scaled time.
        void Update()
        {
            var due = new List<GameObject>();
            for (int i = 0; i < delayed.Count; i++)
            {
                delayed[i] = (delayed[i].go, delayed[i].t - Time.deltaTime);
                if (delayed[i].t <= 0) due.Add(delayed[i].go);
            }
            delayed.RemoveAll(d => d.t <= 0);
            foreach (var go in due) if (go != null) Despawn(go);
        }
    }
}
