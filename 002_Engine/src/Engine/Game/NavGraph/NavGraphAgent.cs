/*
 * Keeps nav graph blocking in step with its level object's state. On each event about its own
 * object, it checks whether the current state name is in the blocking list, and it blocks or
 * unblocks edges only when that answer changes. The edges are captured once, at blocking time, and
 * that same list is later unblocked. This holds even if the object has moved since. OnDestroy
 * releases any edges still blocked.
 */
namespace Belmera.Game.NavGraph
{
    using System.Collections.Generic;
    using System.Linq;
    using Belmera.Common.Events;
    using Belmera.Utils.Singleton;
    using LevelObject;
    using UnityEngine;

    /// <summary>
    /// A level object's place on the nav graph. In its blocking states (a fallen tree, a closed gate) it blocks the
    /// edges it stands on; paths can be asked from it.
    /// </summary>
    public class NavGraphAgent : MonoBehaviour
    {
        #region [ Inspector properties ]
        /// <summary>
        /// Exact state names in which the object blocks its edges.
        /// </summary>
        [SerializeField] List<string> _blockingStates = new List<string>();
        #endregion

        #region [ Fields ]
        private LevelObject _levelObject;
        /// <summary>
        /// Null means nothing is blocked by this agent. When it is not null, it is exactly the list
        /// passed to SetBlocked(true).
        /// </summary>
        private List<NavGraphEdge> _blockedEdges;
        #endregion

        public List<NavGraphEdge> AffectedEdges
        {
            get
            {
                // A NavGraphPoint on the same object takes precedence. Otherwise the graph is
                // asked for the edges at the current position, and with no graph the list is
                // empty.
                NavGraphPoint point = GetComponent<NavGraphPoint>();
                if (point != null)
                {
                    return point.AffectedEdges;
                }
                return SceneSingleton<NavGraph>.Instance == null
                    ? new List<NavGraphEdge>()
                    : SceneSingleton<NavGraph>.Instance.GetAffectedEdges(transform.position);
            }
        }

        private void Start()
        {
            _levelObject = GetComponent<LevelObject>();
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            // Applies the starting state's blocking without waiting for the first event.
            Refresh();
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            // Unblocks only what this agent blocked. Without a graph there is nothing to release.
            if (_blockedEdges != null && SceneSingleton<NavGraph>.Instance != null)
            {
                SceneSingleton<NavGraph>.Instance.SetBlocked(_blockedEdges, false);
            }
            _blockedEdges = null;
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            // Any event subtype about this object triggers a Refresh: State_Enter, StateChanged,
            // OnAppear and the rest. Repeats do nothing because Refresh only acts on a change.
            // Blocking is therefore already updated at State_Enter, before components activate.
            if (levelObjectEvent.Target == _levelObject)
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            NavGraph navGraph = SceneSingleton<NavGraph>.Instance;
            // Without a graph or level object nothing changes. The next event about the object
            // tries again.
            if (navGraph == null || _levelObject == null)
            {
                return;
            }
            bool block = _blockingStates.Contains(_levelObject.CurrentStateName);
            // Example: entering "Fallen", which is listed, blocks the edges once, and further
            // events while in "Fallen" do nothing. Leaving for an unlisted state unblocks that
            // same stored list.
            if (block && _blockedEdges == null)
            {
                // ToList copies the edges, so later changes to the source list cannot alter what
                // gets unblocked.
                _blockedEdges = AffectedEdges.ToList();
                navGraph.SetBlocked(_blockedEdges, true);
            }
            else if (!block && _blockedEdges != null)
            {
                navGraph.SetBlocked(_blockedEdges, false);
                _blockedEdges = null;
            }
        }
    }
}
