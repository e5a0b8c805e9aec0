using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Belmera.Utils.Tags
{
    /// <summary>The tags of an object, set in the inspector.</summary>
    [Serializable]
    public class TagCollection : IEnumerable<string>
    {
        /// <summary>
        /// Duplicates are kept. Contains uses exact, case-sensitive matching, and an empty query
        /// always matches.
        /// </summary>
        [SerializeField]
        private List<string> _tags = new List<string>();

        /// <summary>True when every one of the given tags is in the collection.</summary>
        public bool Contains(IEnumerable<string> tags) => tags.All(_tags.Contains);

        public IEnumerator<string> GetEnumerator() => _tags.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
