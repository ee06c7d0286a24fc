// Stand-in for the PoolManager asset-store package (PathologicalGames): PoolManager.Pools and
// SpawnPool, with only the members the game calls. A pool keeps the instances it spawned; Despawn
// parks an instance inactive and the next Spawn of the same prefab takes it back. Prefabs of a
// named pool come from Resources "Pools/<poolName>/<prefabName>".
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        internal SpawnPoolsDict()
        {
            PlayerLoop.Resetting += () => pools.Clear();
        }

        // Throws KeyNotFoundException when no live pool has that name.
        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (pools.TryGetValue(poolName, out pool) && pool != null)
                {
                    return pool;
                }
                pools.Remove(poolName);
                throw new KeyNotFoundException("PoolManager: no pool named " + poolName);
            }
        }

        internal void Add(SpawnPool pool)
        {
            pools[pool.poolName] = pool;
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool known;
            if (pools.TryGetValue(pool.poolName, out known) && ReferenceEquals(known, pool))
            {
                pools.Remove(pool.poolName);
            }
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        private readonly Dictionary<GameObject, List<Transform>> parked = new Dictionary<GameObject, List<Transform>>();
        private readonly Dictionary<Transform, GameObject> prefabOf = new Dictionary<Transform, GameObject>();
        private readonly Dictionary<Transform, int> spawnCount = new Dictionary<Transform, int>();
        private readonly List<Transform> spawned = new List<Transform>();

        private const float OneShotSeconds = 1f;

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
            {
                poolName = gameObject.name;
            }
            PoolManager.Pools.Add(this);
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        public Transform Spawn(string prefabName)
        {
            GameObject prefab = LoadPrefab(prefabName);
            // With no position given, a reused instance keeps the place and rotation it had when
            // despawned, and a new one keeps the prefab's own local transform under the pool; the
            // package's Spawn(prefab) instead places the instance at Vector3.zero with
            // Quaternion.identity.
            return prefab == null ? null : SpawnInstance(prefab, null, Quaternion.identity);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            GameObject prefab = LoadPrefab(prefabName);
            return prefab == null ? null : SpawnInstance(prefab, pos, rot);
        }

        // Spawns a copy of the source's object and plays it. The copy is despawned when it stops
        // playing; as the engine stand-in's clips have no length, a one-shot ends after OneShotSeconds.
        public AudioSource Spawn(AudioSource prefab)
        {
            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": no AudioSource to spawn");
                return null;
            }
            Transform inst = SpawnInstance(prefab.gameObject, null, Quaternion.identity);
            AudioSource source = inst.GetComponent<AudioSource>();
            source.Play();
            StartCoroutine(DespawnWhenStopped(source, spawnCount[inst]));
            return source;
        }

        public void Despawn(Transform instance)
        {
            if (instance == null || !spawned.Contains(instance))
            {
                Debug.LogWarning("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) +
                                 " was not spawned by this pool");
                return;
            }
            spawned.Remove(instance);
            instance.gameObject.SetActive(false);
            parked[prefabOf[instance]].Add(instance);
        }

        public void Despawn(Transform instance, Transform parent)
        {
            if (instance != null && spawned.Contains(instance))
            {
                instance.SetParent(parent, false);
            }
            Despawn(instance);
        }

        public void Despawn(Transform instance, float seconds)
        {
            if (instance == null || !spawned.Contains(instance))
            {
                Despawn(instance);
                return;
            }
            StartCoroutine(DespawnAfter(instance, seconds, spawnCount[instance]));
        }

        public void DespawnAll()
        {
            foreach (Transform instance in new List<Transform>(spawned))
            {
                Despawn(instance);
            }
        }

        // Resources.Load gives the same asset each time, so instances of a prefab share one key.
        private GameObject LoadPrefab(string prefabName)
        {
            GameObject prefab = Resources.Load("Pools/" + poolName + "/" + prefabName) as GameObject;
            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab " + prefabName);
            }
            return prefab;
        }

        private Transform SpawnInstance(GameObject prefab, Vector3? pos, Quaternion rot)
        {
            Transform inst = TakeParked(prefab);
            if (inst == null)
            {
                GameObject copy = Instantiate(prefab);
                copy.name = prefab.name;
                inst = copy.transform;
                prefabOf[inst] = prefab;
                spawnCount[inst] = 0;
            }
            inst.SetParent(transform, false);
            if (pos.HasValue)
            {
                inst.position = pos.Value;
                inst.localRotation = Quaternion.Inverse(transform.rotation) * rot;
            }
            spawnCount[inst]++;
            spawned.Add(inst);
            inst.gameObject.SetActive(true);
            return inst;
        }

        private Transform TakeParked(GameObject prefab)
        {
            List<Transform> list;
            if (!parked.TryGetValue(prefab, out list))
            {
                list = new List<Transform>();
                parked[prefab] = list;
            }
            while (list.Count > 0)
            {
                Transform inst = list[0];
                list.RemoveAt(0);
                if (inst != null)
                {
                    return inst;
                }
            }
            return null;
        }

        // Despawns only if the instance is still in the same spawn (not despawned and reused since).
        private IEnumerator DespawnAfter(Transform instance, float seconds, int spawnNumber)
        {
            yield return new WaitForSeconds(seconds);
            if (StillSpawned(instance, spawnNumber))
            {
                Despawn(instance);
            }
        }

        private IEnumerator DespawnWhenStopped(AudioSource source, int spawnNumber)
        {
            Transform instance = source.transform;
            float end = Time.time + OneShotSeconds;
            yield return null;
            while (StillSpawned(instance, spawnNumber) && source.isPlaying && Time.time < end)
            {
                yield return null;
            }
            if (StillSpawned(instance, spawnNumber))
            {
                Despawn(instance);
            }
        }

        private bool StillSpawned(Transform instance, int spawnNumber)
        {
            int count;
            return instance != null && spawned.Contains(instance) &&
                   spawnCount.TryGetValue(instance, out count) && count == spawnNumber;
        }
    }
}
