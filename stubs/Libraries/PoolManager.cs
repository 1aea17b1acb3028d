// Stand-in for PoolManager (PathologicalGames): pools, registered by name, that reuse despawned copies.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;
        readonly List<(GameObject prefab, Transform instance)> despawned = new List<(GameObject, Transform)>();
        readonly Dictionary<Transform, GameObject> prefabOf = new Dictionary<Transform, GameObject>();

        void Awake()
        {
            PoolManager.Pools[poolName] = this;
        }

        public Transform Spawn(GameObject prefab) => Spawn(prefab, transform);

        public Transform Spawn(GameObject prefab, Transform parent)
        {
            var index = despawned.FindIndex(d => d.prefab == prefab && d.instance != null);
            if (index < 0)
            {
                var instance = Instantiate(prefab, parent).transform;
                prefabOf[instance] = prefab;
                return instance;
            }
            var reused = despawned[index].instance;
            despawned.RemoveAt(index);
            reused.SetParent(parent, false);
            reused.gameObject.SetActive(true);
            return reused;
        }

        /// <summary>
        /// An instance this pool did not spawn throws KeyNotFoundException here, whereas
        /// PoolManager logs an error instead.
        /// </summary>
        public void Despawn(Transform instance)
        {
            instance.gameObject.SetActive(false);
            despawned.Add((prefabOf[instance], instance));
        }
    }
}
