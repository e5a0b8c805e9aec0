/*
 * Answers path queries over a graph of points and edges. Each GetPath overload turns its arguments
 * into start edges, an optional start position, target edges, an optional end position and an
 * optional stack, then calls FindPath. FindPath runs Dijkstra from both ends of every usable start
 * edge, picks the cheapest end of the target edges, and can rebuild the route into the stack by
 * following previous edges back. Adjacency lists are built on the first query and reused, so
 * points and edges are taken as fixed after that. SetBlocked changes edge blocking and announces
 * it with a NavGraphEvent.
 */
namespace Belmera.Game.NavGraph
{
    using System.Collections.Generic;
    using Belmera.Common.Events;
    using Belmera.Utils.Singleton;
    using UnityEngine;

    /// <summary>
    /// The level's roads: points (relative to the graph's position) joined by edges. Paths are the shortest ones
    /// over the edges that are not blocked; float.MaxValue where there is none.
    /// </summary>
    public class NavGraph : SceneSingleton<NavGraph>
    {
        #region [ Inspector properties ]
        /// <summary>
        /// Offsets from the graph's transform; edges refer to points by index into this list.
        /// </summary>
        [SerializeField] List<Vector2> _points = new List<Vector2>();
        [SerializeField] List<NavGraphEdge> _edges = new List<NavGraphEdge>();
        #endregion

        /// <summary>Pushed into a path before the point that is reached over a blocked edge.</summary>
        public static readonly Vector2 BlockedMark = new Vector2(float.MaxValue, float.MaxValue);

        #region [ Fields ]
        /// <summary>
        /// Built on the first FindPath call; edges changed in _edges after that are not reflected.
        /// </summary>
        private List<NavGraphEdge>[] _adjacentEdges;
        #endregion

        public float GetPath(NavGraphAgent agent, List<NavGraphEdge> to)
        {
            // A null agent counts as unreachable.
            return agent == null ? float.MaxValue : FindPath(agent.AffectedEdges, null, to, null, null, false);
        }

        public float GetPath(List<NavGraphEdge> from, List<NavGraphEdge> to, bool ignoreBlocked = false)
        {
            return FindPath(from, null, to, null, null, ignoreBlocked);
        }

        /// <summary>Fills path (popped in walking order, BlockedMark before a blocked stretch) and gives its length.</summary>
        public float GetPath(List<NavGraphEdge> from, NavGraphPoint to, Stack<Vector2> path, bool ignoreBlocked = false)
        {
            // The stack is cleared even when to is null, so no earlier path is left in it.
            path.Clear();
            return to == null ? float.MaxValue : FindPath(from, null, to.AffectedEdges, to.Position, path, ignoreBlocked);
        }

        public float GetPath(Vector2 from, NavGraphPoint to, Stack<Vector2> path)
        {
            path.Clear();
            // Starts from the edges nearest the position, and the walk from that position to each
            // start node is added.
            return to == null ? float.MaxValue : FindPath(GetAffectedEdges(from), from, to.AffectedEdges, to.Position, path, false);
        }

        /// <summary>The edges nearest to a position.</summary>
        public List<NavGraphEdge> GetAffectedEdges(Vector2 position)
        {
            // Two passes: every distance first, then each edge within 0.01 of the smallest, so a
            // position at a junction gets all edges meeting there. With no edges the list is
            // empty.
            var result = new List<NavGraphEdge>();
            float minDistance = float.MaxValue;
            var distances = new float[_edges.Count];
            for (int i = 0; i < _edges.Count; i++)
            {
                distances[i] = DistanceToSegment(position, GetPoint(_edges[i].From), GetPoint(_edges[i].To));
                minDistance = Mathf.Min(minDistance, distances[i]);
            }
            for (int i = 0; i < _edges.Count; i++)
            {
                if (distances[i] <= minDistance + 0.01f)
                {
                    result.Add(_edges[i]);
                }
            }
            return result;
        }

        public void SetBlocked(List<NavGraphEdge> edges, bool blocked)
        {
            foreach (NavGraphEdge edge in edges)
            {
                edge.Block(blocked);
            }
            // The event goes out once, after every edge is updated; nothing is sent without an
            // EventManager.
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new NavGraphEvent(NavGraphEventType.EdgesChanged, this));
        }

        /// <summary>
        /// World position: graph position plus the stored offset, with z dropped.
        /// </summary>
        private Vector2 GetPoint(int index) => (Vector2)transform.position + _points[index];

        private float FindPath(List<NavGraphEdge> from, Vector2? fromPosition, List<NavGraphEdge> to, Vector2? toPosition,
            Stack<Vector2> path, bool ignoreBlocked)
        {
            // A null or empty end gives float.MaxValue.
            if (from == null || to == null || from.Count == 0 || to.Count == 0)
            {
                return float.MaxValue;
            }
            if (_adjacentEdges == null)
            {
                _adjacentEdges = new List<NavGraphEdge>[_points.Count];
                for (int i = 0; i < _points.Count; i++)
                {
                    _adjacentEdges[i] = new List<NavGraphEdge>();
                }
                foreach (NavGraphEdge edge in _edges)
                {
                    _adjacentEdges[edge.From].Add(edge);
                    _adjacentEdges[edge.To].Add(edge);
                }
            }

            int count = _points.Count;
            var distance = new float[count];
            var previousEdge = new NavGraphEdge[count];
            var visited = new bool[count];
            for (int i = 0; i < count; i++)
            {
                distance[i] = float.MaxValue;
            }
            // Seeds both ends of each usable start edge: cost 0 without a start position, else the
            // straight distance. Example, graph at origin: from (0,0), an edge (3,0)-(0,4) seeds 3
            // and 4.
            foreach (NavGraphEdge edge in from)
            {
                if (edge.Blocked && !ignoreBlocked)
                {
                    continue;
                }
                foreach (int node in new[] { edge.From, edge.To })
                {
                    float d = fromPosition.HasValue ? Vector2.Distance(fromPosition.Value, GetPoint(node)) : 0f;
                    distance[node] = Mathf.Min(distance[node], d);
                }
            }

            // Each round picks the nearest unvisited reached node by a linear scan; the loop ends
            // when none is left.
            while (true)
            {
                int current = -1;
                for (int i = 0; i < count; i++)
                {
                    if (!visited[i] && distance[i] < float.MaxValue && (current < 0 || distance[i] < distance[current]))
                    {
                        current = i;
                    }
                }
                if (current < 0)
                {
                    break;
                }
                visited[current] = true;
                foreach (NavGraphEdge edge in _adjacentEdges[current])
                {
                    if (edge.Blocked && !ignoreBlocked)
                    {
                        continue;
                    }
                    // Edges are two-way: the node reached is whichever end is not current.
                    int next = edge.From == current ? edge.To : edge.From;
                    float d = distance[current] + Vector2.Distance(GetPoint(current), GetPoint(next));
                    if (d < distance[next])
                    {
                        distance[next] = d;
                        previousEdge[next] = edge;
                    }
                }
            }

            // Each end of a usable target edge is a candidate, costing its distance plus the walk
            // to toPosition if given.
            float best = float.MaxValue;
            int bestNode = -1;
            foreach (NavGraphEdge edge in to)
            {
                if (edge.Blocked && !ignoreBlocked)
                {
                    continue;
                }
                foreach (int node in new[] { edge.From, edge.To })
                {
                    if (distance[node] >= float.MaxValue)
                    {
                        continue;
                    }
                    float d = distance[node] + (toPosition.HasValue ? Vector2.Distance(GetPoint(node), toPosition.Value) : 0f);
                    if (d < best)
                    {
                        best = d;
                        bestNode = node;
                    }
                }
            }
            // A start edge that is also a target lets the route go straight along it: cost is the
            // straight distance (0 without both positions) and bestNode -1 means no graph node is
            // walked; <= lets it win ties.
            foreach (NavGraphEdge edge in from)
            {
                if (!to.Contains(edge) || (edge.Blocked && !ignoreBlocked))
                {
                    continue;
                }
                float d = fromPosition.HasValue && toPosition.HasValue ? Vector2.Distance(fromPosition.Value, toPosition.Value) : 0f;
                if (d <= best)
                {
                    best = d;
                    bestNode = -1;
                }
            }

            // Pushed in reverse: the end position first, then nodes from the end back to the
            // start, so popping gives walking order.
            if (path != null && best < float.MaxValue)
            {
                if (toPosition.HasValue)
                {
                    path.Push(toPosition.Value);
                }
                for (int node = bestNode; node >= 0;)
                {
                    path.Push(GetPoint(node));
                    NavGraphEdge edge = previousEdge[node];
                    // A seeded start node has no previous edge, which ends the walk.
                    if (edge == null)
                    {
                        break;
                    }
                    // Only edges let in by ignoreBlocked can be blocked here; the mark pops just
                    // before the node reached over that edge.
                    if (edge.Blocked)
                    {
                        path.Push(BlockedMark);
                    }
                    node = edge.From == node ? edge.To : edge.From;
                }
            }
            return best;
        }

        private static float DistanceToSegment(Vector2 point, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            // Projects the point onto the segment with t clamped to [0,1]; a zero-length segment
            // uses its first end. Example: point (1,1), segment (0,0)-(2,0): t = 0.5, distance 1.
            float t = ab.sqrMagnitude < float.Epsilon ? 0f : Mathf.Clamp01(Vector2.Dot(point - a, ab) / ab.sqrMagnitude);
            return Vector2.Distance(point, a + ab * t);
        }
    }
}
