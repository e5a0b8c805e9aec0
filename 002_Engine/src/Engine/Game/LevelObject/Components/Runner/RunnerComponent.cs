/*
 * On entering a state, picks the nearest tagged nav graph point and plans a path to it. Update
 * walks the stacked waypoints at a fixed speed, pauses with the level, and on arrival stops and
 * calls the callback. For state runs, that callback adds the backpack to the Level, sends
 * Unloaded, then destroys the object or sets the next state.
 */
namespace Belmera.Game.LevelObject.Components.Runner
{
    using System;
    using System.Collections.Generic;
    using Belmera.Common.Events;
    using Belmera.Utils.Singleton;
    using NavGraph;
    using Resources;
    using UnityEngine;

    /// <summary>
    /// Moves its object along nav graph paths: to the target point of its state (then the next state), or wherever a
    /// worker sends it. What it carries (its backpack) goes to the level when a run of its state ends.
    /// </summary>
    public class RunnerComponent : BaseComponent<RunnerComponentState, RunnerComponentStateType>
    {
        #region [ Inspector properties ]
        [SerializeField] float _speed = 2f;
        #endregion

        #region [ Fields ]
        /// <summary>
        /// The next waypoint is always on top. The stack is handed to GetPath to fill.
        /// </summary>
        private readonly Stack<Vector2> _path = new Stack<Vector2>();
        private readonly List<ResourceValue> _backpack = new List<ResourceValue>();
        private Action _onArrived;
        private bool _running;
        /// <summary>
        /// Last direction times speed, read through SpeedX and SpeedY. Stop zeroes it, so it reads
        /// zero when idle.
        /// </summary>
        private Vector2 _velocity;
        #endregion

        public float SpeedX => _velocity.x;
        public float SpeedY => _velocity.y;
        public List<ResourceValue> Backpack => _backpack;

        protected override void ActivateCurrentState()
        {
            NavGraphPoint target = null;
            // Compares XY distance to each tagged object. Tagged objects without a NavGraphPoint
            // are skipped.
            float minDistance = float.MaxValue;
            if (!string.IsNullOrEmpty(CurrentState.TargetPointTag))
            {
                foreach (GameObject point in GameObject.FindGameObjectsWithTag(CurrentState.TargetPointTag))
                {
                    float distance = Vector2.Distance(point.transform.position, transform.position);
                    if (point.GetComponent<NavGraphPoint>() != null && distance < minDistance)
                    {
                        minDistance = distance;
                        target = point.GetComponent<NavGraphPoint>();
                    }
                }
            }
            // With no tag or no tagged point, the component stays in this state without moving.
            if (target != null)
            {
                RunTo(target, OnStateRunFinished);
            }
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
            Stop();
        }

        /// <summary>Runs along the shortest free path to the point (straight there when there is none).</summary>
        public void RunTo(NavGraphPoint target, Action onArrived)
        {
            _path.Clear();
            NavGraph navGraph = SceneSingleton<NavGraph>.Instance;
            // When there is no NavGraph, or GetPath returns float.MaxValue or more, the only
            // waypoint is the target itself, reached in a straight line.
            if (navGraph == null || navGraph.GetPath(transform.position, target, _path) >= float.MaxValue)
            {
                _path.Clear();
                _path.Push(target.Position);
            }
            // Replaces any run in progress. Its old callback is dropped without being called.
            _onArrived = onArrived;
            _running = true;
        }

        public void Stop()
        {
            _running = false;
            _onArrived = null;
            _path.Clear();
            _velocity = Vector2.zero;
        }

        private void Update()
        {
            // The Level's pause freezes the runner. Without a Level, it keeps moving.
            if (!_running || (SceneSingleton<Level.Level>.Instance?.Paused ?? false))
            {
                return;
            }
            float step = _speed * Time.deltaTime;
            Vector2 position = transform.position;
            // One frame's step can pass several waypoints. At speed 2 with a 0.5 s frame the step
            // is 1: a point 0.4 away is reached, and the remaining 0.6 carries on toward the next.
            while (_path.Count > 0 && step > 0f)
            {
                Vector2 next = _path.Peek();
                // Waypoints whose x is float.MaxValue are dropped without moving.
                if (next.x >= float.MaxValue)
                {
                    _path.Pop();
                    continue;
                }
                float distance = Vector2.Distance(position, next);
                // Velocity changes only for a nonzero distance, because a zero vector has no
                // direction.
                if (distance > float.Epsilon)
                {
                    _velocity = (next - position).normalized * _speed;
                }
                if (distance <= step)
                {
                    position = next;
                    step -= distance;
                    _path.Pop();
                }
                else
                {
                    position = Vector2.MoveTowards(position, next, step);
                    step = 0f;
                }
            }
            // Only x and y move; z is kept.
            transform.position = new Vector3(position.x, position.y, transform.position.z);

            if (_path.Count == 0)
            {
                // The callback is read before Stop clears it and called afterwards, so it can
                // start a new run without Stop undoing it.
                Action onArrived = _onArrived;
                Stop();
                onArrived?.Invoke();
            }
        }

        private void OnStateRunFinished()
        {
            if (_backpack.Count > 0)
            {
                foreach (ResourceValue resourceValue in _backpack)
                {
                    SceneSingleton<Level.Level>.Instance?.ModifyResourceCount(resourceValue);
                }
                _backpack.Clear();
                SceneSingleton<EventManager>.Instance?.DispatchEvent(new RunnerBackpackEvent(RunnerBackpackEventType.Unloaded, this));
            }
            // The backpack is unloaded even when no state is active. Only the state steps need
            // one.
            if (CurrentState == null)
            {
                return;
            }
            // RunAndDestroy removes the whole object. Otherwise a non-empty NextStateName sets the
            // object's state.
            if (CurrentState.StateType == RunnerComponentStateType.RunAndDestroy)
            {
                Destroy(LevelObject.gameObject);
            }
            else if (!string.IsNullOrEmpty(CurrentState.NextStateName))
            {
                LevelObject.CurrentStateName = CurrentState.NextStateName;
            }
        }
    }
}
