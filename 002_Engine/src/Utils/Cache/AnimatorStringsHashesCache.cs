/*
 * Memoizes Animator.StringToHash per parameter name in a static dictionary that lasts for the
 * whole process and only grows.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Utils.Cache
{
    /// <summary>Animator parameter hashes, computed once per name.</summary>
    public static class AnimatorStringsHashesCache
    {
        private static readonly Dictionary<string, int> _hashes = new Dictionary<string, int>();

        public static int GetStringHash(string name)
        {
            // A null name throws from the dictionary lookup.
            if (!_hashes.TryGetValue(name, out int hash))
            {
                hash = Animator.StringToHash(name);
                _hashes.Add(name, hash);
            }
            return hash;
        }
    }
}
