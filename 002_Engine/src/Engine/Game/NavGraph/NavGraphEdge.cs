/*
 * Holds one serialized nav graph edge as two point indices, plus a runtime block count so that
 * several blockers can overlap on the same edge.
 */
namespace Belmera.Game.NavGraph
{
    using System;
    using UnityEngine;

    /// <summary>Edge between two points of the nav graph (indices into NavGraph points).</summary>
    [Serializable]
    public class NavGraphEdge
    {
        #region [ Inspector properties ]
        [SerializeField] int _from;
        [SerializeField] int _to;
        #endregion

        /// <summary>
        /// This count is not serialized, so every load starts unblocked.
        /// </summary>
        [NonSerialized] int _blockCount;

        public int From => _from;
        public int To => _to;
        public bool Blocked => _blockCount > 0;

        public NavGraphEdge()
        {
        }

        public NavGraphEdge(int from, int to)
        {
            _from = from;
            _to = to;
        }

        /// <summary>
        /// Counts up or down but never goes below zero. Block, block, unblock leaves 1, so the edge
        /// is still blocked. An unblock at 0 stays at 0, so a later single block still blocks.
        /// </summary>
        internal void Block(bool block) => _blockCount = Mathf.Max(0, _blockCount + (block ? 1 : -1));
    }
}
