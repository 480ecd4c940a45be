// Working replacement for the PoolManager plug-in (PathologicalGames): named pools of prefabs whose
// instances are reused; Spawn activates an instance and sends OnSpawned, Despawn sends OnDespawned and
// deactivates it, also after a delay.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict : Dictionary<string, SpawnPool>
    {
        /// <summary>Makes a pool as a scene's pool object would, with the prefabs it spawns by name.</summary>
        public SpawnPool Create(string poolName, Transform group)
        {
            SpawnPool old;
            if (TryGetValue(poolName, out old)) Engine.LateTick -= old.DespawnDue;
            var pool = new SpawnPool { poolName = poolName, group = group };
            this[poolName] = pool;
            return pool;
        }
    }

    /// <summary>
    /// A plain object rather than, as in PathologicalGames, a MonoBehaviour on the pool's
    /// GameObject. Its timed despawns are checked from Engine.LateTick, once per Step after the
    /// scripts' Update, and not by a coroutine of the pool.
    /// </summary>
    public class SpawnPool
    {
        public string poolName;
        public Transform group;
        public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        readonly List<Transform> spawned = new List<Transform>();
        readonly Dictionary<string, Queue<Transform>> despawned = new Dictionary<string, Queue<Transform>>();
        readonly Dictionary<Transform, string> prefabOf = new Dictionary<Transform, string>();
        readonly List<KeyValuePair<float, Transform>> timed = new List<KeyValuePair<float, Transform>>();

        public SpawnPool() { Engine.LateTick += DespawnDue; }

        public void AddPrefab(Transform prefab) { prefabs[prefab.name] = prefab; }

        public Transform Spawn(string prefabName) { return Spawn(prefabName, Vector3.zero, Quaternion.identity); }
        public Transform Spawn(string prefabName, Vector3 position, Quaternion rotation)
        {
            Transform prefab;
            if (!prefabs.TryGetValue(prefabName, out prefab)) { Debug.LogError("SpawnPool " + poolName + ": no prefab named " + prefabName); return null; }
            Queue<Transform> queue;
            Transform instance = null;
            if (despawned.TryGetValue(prefabName, out queue))
                while (queue.Count > 0 && instance == null) instance = queue.Dequeue();
            if (instance == null)
            {
                instance = Object.Instantiate(prefab, group);
                instance.gameObject.SetActive(false);
                instance.name = prefabName;
                prefabOf[instance] = prefabName;
            }
            instance.position = position;
            instance.rotation = rotation;
            spawned.Add(instance);
            instance.gameObject.SetActive(true);
            instance.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return instance;
        }

        public bool IsSpawned(Transform instance) { return spawned.Contains(instance); }

        public void Despawn(Transform instance)
        {
            if (instance == null || !spawned.Remove(instance)) return;
            timed.RemoveAll(p => p.Value == instance);
            instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            if (group != null) instance.SetParent(group, false);
            Queue<Transform> queue;
            var name = prefabOf[instance];
            if (!despawned.TryGetValue(name, out queue)) despawned[name] = queue = new Queue<Transform>();
            queue.Enqueue(instance);
        }
        public void Despawn(Transform instance, float seconds) { timed.Add(new KeyValuePair<float, Transform>(Time.time + seconds, instance)); }

        internal void DespawnDue()
        {
            foreach (var p in timed.Where(p => p.Key <= Time.time).ToArray()) { timed.Remove(p); Despawn(p.Value); }
        }
    }
}
