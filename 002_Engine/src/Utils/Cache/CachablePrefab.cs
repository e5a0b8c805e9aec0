using UnityEngine;

namespace Belmera.Utils.Cache
{
    /// <summary>Marks a prefab whose instances the <see cref="PrefabsCache"/> keeps for reuse.</summary>
    public class CachablePrefab : MonoBehaviour
    {
        /// <summary>The prefab this instance was made from (null on the prefab itself).</summary>
        public CachablePrefab Prefab { get; internal set; }
    }
}
