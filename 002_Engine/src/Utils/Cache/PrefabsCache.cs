/*
 * Pools instances of CachablePrefab prefabs, keeping one stack of inactive instances per source
 * prefab, parented under this singleton. Instances made here remember their prefab, which
 * FreeCachedInstance uses to return them to the right stack. Store deactivates and reparents every
 * instance that goes into a stack. As an application singleton, the pool and its pooled children
 * last across scene loads.
 */
using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Utils.Cache
{
    /// <summary>Keeps free instances of cachable prefabs and hands them out again instead of instantiating.</summary>
    public class PrefabsCache : ApplicationSingleton<PrefabsCache>
    {
        /// <summary>
        /// Keyed by the source prefab, never by an instance. The dictionary is created in Init, so
        /// the cache must have woken before use.
        /// </summary>
        private Dictionary<CachablePrefab, Stack<CachablePrefab>> _freeInstances;

        protected override void Init()
        {
            _freeInstances = new Dictionary<CachablePrefab, Stack<CachablePrefab>>();
        }

        /// <summary>Makes sure at least <paramref name="count"/> free instances of the prefab are ready.</summary>
        public void CheckPrefabForCache(CachablePrefab prefab, int count)
        {
            Stack<CachablePrefab> free = GetFreeInstances(prefab);
            // This only fills up to count, and extra free instances are kept. Asking for 3 with 1
            // free makes 2 more.
            while (free.Count < count)
            {
                free.Push(Store(CreateInstance(prefab)));
            }
        }

        public GameObject GetCachedInstanceForPrefab(CachablePrefab prefab)
        {
            Stack<CachablePrefab> free = GetFreeInstances(prefab);
            CachablePrefab instance = null;
            // Instances destroyed while pooled compare equal to null under Unity and are discarded
            // here.
            while (instance == null && free.Count > 0)
            {
                instance = free.Pop();
            }
            if (instance == null)
            {
                instance = CreateInstance(prefab);
            }
            // The instance stays parented under the cache; positioning and reparenting are left to
            // the caller.
            instance.gameObject.SetActive(true);
            return instance.gameObject;
        }

        public void FreeCachedInstance(CachablePrefab instance)
        {
            if (instance == null)
            {
                return;
            }
            // An instance without a recorded prefab has no stack to go into, so it is destroyed.
            if (instance.Prefab == null)
            {
                Destroy(instance.gameObject);
                return;
            }
            GetFreeInstances(instance.Prefab).Push(Store(instance));
        }

        private Stack<CachablePrefab> GetFreeInstances(CachablePrefab prefab)
        {
            if (!_freeInstances.TryGetValue(prefab, out Stack<CachablePrefab> free))
            {
                free = new Stack<CachablePrefab>();
                _freeInstances.Add(prefab, free);
            }
            return free;
        }

        private CachablePrefab CreateInstance(CachablePrefab prefab)
        {
            CachablePrefab instance = Instantiate(prefab.gameObject).GetComponent<CachablePrefab>();
            // Records the source prefab so FreeCachedInstance can find the right stack.
            instance.Prefab = prefab;
            return instance;
        }

        private CachablePrefab Store(CachablePrefab instance)
        {
            instance.gameObject.SetActive(false);
            // worldPositionStays false keeps the local transform values unchanged under the cache.
            instance.transform.SetParent(transform, false);
            return instance;
        }
    }
}
