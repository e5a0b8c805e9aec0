/*
 * Runs the work on an object heroes are sent to. Workers reserve work points through Occupy and
 * report in with WorkerArrived; once every worker of the current task is there, the work starts,
 * TaskManager.StartWork is called and each worker begins. Update then advances progress each
 * unpaused frame over the state's WorkTime, and at full progress FinishWork resets the work and
 * hands the task to TaskManager.FinishTask. A cancelled task comes back through StopWork, and
 * leaving the state cancels any task still set. Each step is broadcast as a WorkComponentEvent.
 */
namespace Belmera.Game.LevelObject.Components.Work
{
    using System.Collections.Generic;
    using System.Linq;
    using Belmera.Common.Events;
    using Belmera.Utils.Singleton;
    using NavGraph;
    using Resources;
    using TaskManagement;
    using UnityEngine;
    using Worker;

    /// <summary>
    /// On an object heroes work on: its work points, the work time of its state, the work's progress, and what the
    /// heroes carry home once the task has put the object in its next state.
    /// </summary>
    public class WorkComponent : BaseComponent<WorkComponentState, WorkComponentStateType>
    {
        #region [ Inspector properties ]
        /// <summary>
        /// When this list is empty, the NavGraphPoints found under this object are used instead.
        /// </summary>
        [SerializeField] List<NavGraphPoint> _workpoints = new List<NavGraphPoint>();
        #endregion

        #region [ Fields ]
        private TaskInQueue _currentTask;
        private bool _workStarted;
        private float _workProgress;
        /// <summary>
        /// Work point to the worker that took it; cleared with the arrivals whenever the work
        /// resets.
        /// </summary>
        private readonly Dictionary<NavGraphPoint, WorkerComponent> _occupiedWorkpoints = new Dictionary<NavGraphPoint, WorkerComponent>();
        private readonly List<WorkerComponent> _arrivedWorkers = new List<WorkerComponent>();
        #endregion

        #region [ Properties ]
        public TaskInQueue CurrentTask
        {
            get => _currentTask;
            internal set => _currentTask = value;
        }
        public bool WorkStarted => _workStarted;
        public float WorkTime => CurrentState == null ? 0f : CurrentState.WorkTime;
        public float WorkProgress => _workProgress;

        /// <summary>
        /// Not cached: with an empty list, GetComponentsInChildren runs on each read and includes
        /// this GameObject itself.
        /// </summary>
        private IEnumerable<NavGraphPoint> Workpoints =>
            _workpoints.Count > 0 ? _workpoints : GetComponentsInChildren<NavGraphPoint>();
        #endregion

        protected override void ActivateCurrentState()
        {
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
            // Leaving the state cancels a pending task; WorkStateChange is sent even when there
            // was none.
            if (_currentTask != null)
            {
                SceneSingleton<TaskManager>.Instance?.CancelTask(_currentTask);
            }
            Dispatch(WorkComponentEventType.WorkStateChange);
        }

        /// <summary>The work point in use, else the first one.</summary>
        public NavGraphPoint GetWorkpoint()
        {
            // Any occupied point is returned; with several taken, the dictionary's order decides.
            return _occupiedWorkpoints.Keys.FirstOrDefault() ?? Workpoints.FirstOrDefault();
        }

        /// <summary>
        /// The free work point with the shortest path from the given edges, and that path's length. Ignoring what
        /// blocks the way (to show it), a work point is given even when all are taken: the nearest one.
        /// </summary>
        public (NavGraphPoint point, float distance) GetNearestFreeWaypointWithDistance(List<NavGraphEdge> fromEdges,
            bool ignoreBlocked = false, IEnumerable<NavGraphPoint> taken = null)
        {
            (NavGraphPoint point, float distance) nearest = GetNearestWaypoint(fromEdges, ignoreBlocked, taken, false);
            // The second pass runs only with ignoreBlocked and nothing free; it counts taken
            // points too. Example: both points taken, ignoreBlocked true: the first pass gives
            // (null, MaxValue), the second the nearer taken point.
            return nearest.point == null && ignoreBlocked ? GetNearestWaypoint(fromEdges, true, taken, true) : nearest;
        }

        private (NavGraphPoint point, float distance) GetNearestWaypoint(List<NavGraphEdge> fromEdges, bool ignoreBlocked,
            IEnumerable<NavGraphPoint> taken, bool takenToo)
        {
            (NavGraphPoint point, float distance) nearest = (null, float.MaxValue);
            NavGraph navGraph = SceneSingleton<NavGraph>.Instance;
            foreach (NavGraphPoint workpoint in Workpoints)
            {
                // Null points are skipped, and unless takenToo so are points held here or listed
                // in taken.
                if (workpoint == null || (!takenToo && (_occupiedWorkpoints.ContainsKey(workpoint) || (taken != null && taken.Contains(workpoint)))))
                {
                    continue;
                }
                // With no NavGraph every point costs 0, so the first listed one wins; unreachable
                // points cost float.MaxValue, which never beats the starting value, so the result
                // stays null.
                float distance = navGraph == null ? 0f : navGraph.GetPath(fromEdges, workpoint.AffectedEdges, ignoreBlocked);
                if (distance < nearest.distance)
                {
                    nearest = (workpoint, distance);
                }
            }
            return nearest;
        }

        public IEnumerable<ResourceValue> GetResourcesForWorker(string stateName)
        {
            // A null or empty name, or one matching no state, gives an empty sequence.
            WorkComponentState state = string.IsNullOrEmpty(stateName)
                ? null
                : States.FirstOrDefault(componentState => componentState.StateName == stateName);
            return state?.ResourcesForWorker ?? Enumerable.Empty<ResourceValue>();
        }

        public bool HasResourcesForWorker()
        {
            return CurrentState?.ResourcesForWorker != null && CurrentState.ResourcesForWorker.Count > 0;
        }

        internal void Occupy(NavGraphPoint workpoint, WorkerComponent worker)
        {
            // The indexer overwrites, so a point taken twice keeps the last worker.
            _occupiedWorkpoints[workpoint] = worker;
        }

        /// <summary>A hero of the current task reached its work point; the work starts when all are there.</summary>
        internal void WorkerArrived(WorkerComponent worker)
        {
            // Ignored with no task, after the work has started, or from a hero not on the task;
            // repeated arrivals count once.
            if (_currentTask == null || _workStarted || !_currentTask.Workers.Contains(worker))
            {
                return;
            }
            if (!_arrivedWorkers.Contains(worker))
            {
                _arrivedWorkers.Add(worker);
            }
            // Example: with three workers on the task, the third distinct arrival starts the work.
            if (_arrivedWorkers.Count < _currentTask.Workers.Count)
            {
                return;
            }

            _workStarted = true;
            _workProgress = 0f;
            SceneSingleton<TaskManager>.Instance.StartWork(_currentTask);
            Dispatch(WorkComponentEventType.WorkStarted);
            foreach (WorkerComponent arrivedWorker in _arrivedWorkers)
            {
                arrivedWorker.BeginWork();
            }
            // A WorkTime of zero or less finishes at once, which clears _workStarted so Update
            // never divides by it.
            if (WorkTime <= 0f)
            {
                FinishWork();
            }
        }

        /// <summary>Takes the work off when its task is cancelled.</summary>
        internal void StopWork(TaskInQueue taskInQueue)
        {
            // A cancel for a different task leaves this one running.
            if (_currentTask != taskInQueue)
            {
                return;
            }
            _currentTask = null;
            ResetWork();
            Dispatch(WorkComponentEventType.WorkStateChange);
        }

        /// <summary>The resources of the state reached by the task, handed to the heroes (null when none).</summary>
        internal List<ResourceValue> SpendResourcesForWorkers()
        {
            // Each entry is copied, so the heroes' counts can change without altering the state's
            // settings.
            if (!HasResourcesForWorker())
            {
                return null;
            }
            Dispatch(WorkComponentEventType.WorkSpendingStart);
            return CurrentState.ResourcesForWorker
                .Select(resourceValue => new ResourceValue { Resource = resourceValue.Resource, Count = resourceValue.Count })
                .ToList();
        }

        private void Update()
        {
            // Paused counts as false when there is no Level instance.
            if (!_workStarted || _currentTask == null || (SceneSingleton<Level.Level>.Instance?.Paused ?? false))
            {
                return;
            }
            // Example: WorkTime 4 s with 0.02 s frames adds 0.005 per frame and reaches 1 after
            // 200 frames; Min keeps it from passing 1.
            _workProgress = Mathf.Min(1f, _workProgress + Time.deltaTime / WorkTime);
            Dispatch(WorkComponentEventType.WorkUpdated);
            if (_workProgress >= 1f)
            {
                FinishWork();
            }
        }

        private void FinishWork()
        {
            // WorkFinished is sent with progress at 1 before the reset zeroes it; _currentTask
            // itself is not cleared here.
            TaskInQueue taskInQueue = _currentTask;
            _workProgress = 1f;
            Dispatch(WorkComponentEventType.WorkFinished);
            ResetWork();
            SceneSingleton<TaskManager>.Instance.FinishTask(taskInQueue);
        }

        private void ResetWork()
        {
            _workStarted = false;
            _workProgress = 0f;
            _occupiedWorkpoints.Clear();
            _arrivedWorkers.Clear();
        }

        /// <summary>
        /// With no EventManager instance the event is dropped.
        /// </summary>
        private void Dispatch(WorkComponentEventType eventType)
        {
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new WorkComponentEvent(eventType, this));
        }
    }
}
