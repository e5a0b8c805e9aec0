using System.Collections.Generic;

namespace Belmera.Utils
{
    public static class IEnumerableExt
    {
        /// <summary>
        /// Wraps one item as a lazy one-element sequence.
        /// </summary>
        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }
    }
}
