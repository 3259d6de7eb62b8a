// Stand-in for Lean Pool (namespace Lean.Pool), the object pooling library: a pool makes clones of
// its prefab, hides despawned ones and hands them out again. A position given with a parent is
// local to that parent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Lean.Pool
{
    public class LeanGameObjectPool : MonoBehaviour
    {
        [SerializeField] public GameObject Prefab;

        private readonly List<GameObject> _spawned = new List<GameObject>();
        private readonly Stack<GameObject> _despawned = new Stack<GameObject>();

        public T Spawn<T>(Vector3 position, Quaternion rotation, Transform parent = null) where T : Component
        {
            var clone = _despawned.Count > 0 ? _despawned.Pop() : null;
            if (clone == null)
                clone = Instantiate(Prefab, parent);
            else
                clone.transform.SetParent(parent, false);
            _spawned.Add(clone);
            LeanPool.Links[clone] = this;
            clone.transform.localPosition = position;
            clone.transform.localRotation = rotation;
            clone.SetActive(true);
            return clone.GetComponent<T>();
        }

        public void Despawn(GameObject clone)
        {
            if (!_spawned.Remove(clone))
                return;
            LeanPool.Links.Remove(clone);
            clone.SetActive(false);
            clone.transform.SetParent(transform, false);
            _despawned.Push(clone);
        }

        public void DespawnAll()
        {
            foreach (var clone in _spawned.ToList())
                Despawn(clone);
        }
    }

    public static class LeanPool
    {
        /// <summary>Each spawned clone and the pool it came from.</summary>
        public static Dictionary<GameObject, LeanGameObjectPool> Links { get; } = new Dictionary<GameObject, LeanGameObjectPool>();

        private static readonly Dictionary<GameObject, LeanGameObjectPool> Pools = new Dictionary<GameObject, LeanGameObjectPool>();

        /// <summary>Spawns from the prefab's pool, made on first use.</summary>
        public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation, Transform parent = null) where T : Component
        {
            if (!Pools.TryGetValue(prefab.gameObject, out var pool) || pool == null)
            {
                pool = new GameObject("Pool (" + prefab.name + ")").AddComponent<LeanGameObjectPool>();
                pool.Prefab = prefab.gameObject;
                Pools[prefab.gameObject] = pool;
            }
            return pool.Spawn<T>(position, rotation, parent);
        }

        public static T Spawn<T>(T prefab, Transform parent = null) where T : Component => Spawn(prefab, Vector3.zero, Quaternion.identity, parent);

        public static void Despawn(Component clone) => Despawn(clone != null ? clone.gameObject : null);

        /// <summary>Back to its pool; an object no pool made is destroyed.</summary>
        public static void Despawn(GameObject clone)
        {
            if (clone != null && Links.TryGetValue(clone, out var pool) && pool != null)
                pool.Despawn(clone);
            else if (clone != null)
                Object.Destroy(clone);
        }
    }
}
