/*
 * Gives a scene object a nav graph position, which is its transform position plus an inspector
 * offset. It caches the edges that the NavGraph reports as affected by that position.
 */
namespace Belmera.Game.NavGraph
{
    using System.Collections.Generic;
    using Belmera.Utils.Singleton;
    using UnityEngine;

    /// <summary>A place on the nav graph (base, work point, exit): it lies on the edges nearest to it.</summary>
    public class NavGraphPoint : MonoBehaviour
    {
        #region [ Inspector properties ]
        [SerializeField] Vector2 _center;
        #endregion

        #region [ Fields ]
        private List<NavGraphEdge> _affectedEdges;
        private Vector2 _edgesPosition;
        #endregion

        public Vector2 Center => _center;
        public Vector2 Position => (Vector2)transform.position + _center;

        public List<NavGraphEdge> AffectedEdges
        {
            get
            {
                NavGraph navGraph = SceneSingleton<NavGraph>.Instance;
                if (navGraph == null)
                {
                    // With no NavGraph in the scene, a new empty list is returned and nothing is
                    // cached, so the lookup runs once a graph exists.
                    return new List<NavGraphEdge>();
                }
                // The list is recomputed on first use and whenever the point has moved since the
                // last lookup. Otherwise the cached list itself is returned, and every caller
                // shares it.
                if (_affectedEdges == null || _edgesPosition != Position)
                {
                    _edgesPosition = Position;
                    _affectedEdges = navGraph.GetAffectedEdges(_edgesPosition);
                }
                return _affectedEdges;
            }
        }
    }
}
