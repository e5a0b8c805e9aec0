/*
 * Drives a hero through its task by switching its level object's state and reports its
 * availability to the task manager through two flags. _inService is counted with
 * ModifyWorkers(+1/-1), and _free is reported with SetWorkerFree. The task manager calls
 * StartTask, and the runner's arrival hands the hero to the task object's WorkComponent. After
 * that, BeginWork and then FinishTask, or CancelTask, move it on. Each state it sets goes through
 * LevelObject.CurrentStateName. That raises StateChanged, which runs Refresh, so the flags are
 * always recomputed from the state name and whether a task is held.
 */
namespace Belmera.Game.LevelObject.Components.Worker
{
    using System.Collections.Generic;
    using Belmera.Common.Events;
    using Belmera.Utils.Singleton;
    using NavGraph;
    using Resources;
    using Runner;
    using TaskManagement;
    using UnityEngine;
    using Work;

    /// <summary>
    /// On a hero. Free in its free state at base; the task manager gives it a task: it runs to the work point,
    /// works, then runs back to base with what the object gave (its runner's backpack) and is free again.
    /// It counts among the level's heroes from its first arrival at base until it leaves the task states.
    /// </summary>
    public class WorkerComponent : MonoBehaviour
    {
        #region [ Inspector properties ]
        /// <summary>
        /// These names are compared exactly with the level object's state names. They must match
        /// entries in its state list, or the states set here offer nothing.
        /// </summary>
        [SerializeField] string _freeStateName = "Idle";
        [SerializeField] string _runStateName = "Run";
        [SerializeField] string _workStateName = "Work";
        [SerializeField] string _returnStateName = "RunToBase";
        #endregion

        #region [ Fields ]
        private LevelObject _levelObject;
        private RunnerComponent _runner;
        /// <summary>
        /// Non-null from StartTask until FinishTask or CancelTask. While it is set, Refresh never
        /// reports the hero as free.
        /// </summary>
        private TaskInQueue _currentTask;
        /// <summary>
        /// Each of these two flags mirrors what was last reported to the task manager. SetFree and
        /// SetInService only report a change, so counts are never added twice.
        /// </summary>
        private bool _inService;
        private bool _free;
        #endregion

        public TaskInQueue CurrentTask => _currentTask;

        /// <summary>
        /// With no nav graph in the scene this returns a new empty list, so callers can iterate it
        /// without a null check.
        /// </summary>
        internal List<NavGraphEdge> AffectedEdges => SceneSingleton<NavGraph>.Instance == null
            ? new List<NavGraphEdge>()
            : SceneSingleton<NavGraph>.Instance.GetAffectedEdges(transform.position);

        private void Awake()
        {
            // _runner may be null. StartTask then treats the hero as already at the work point.
            _levelObject = GetComponent<LevelObject>();
            _runner = GetComponent<RunnerComponent>();
        }

        private void Start()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            // Runs after registering, so a hero that starts in its free state is counted and
            // reported free at once.
            Refresh();
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            // Cancels through the task manager first, then takes both flags down. This gives one
            // SetWorkerFree(false) and one ModifyWorkers(-1), and only if they had been raised.
            if (_currentTask != null)
            {
                SceneSingleton<TaskManager>.Instance?.CancelTask(_currentTask);
            }
            SetFree(false);
            SetInService(false);
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            // Only this hero's own StateChanged counts. Its other events and other objects' events
            // are ignored.
            if (levelObjectEvent.Target == _levelObject && levelObjectEvent.EventSubtype == LevelObjectEventType.StateChanged)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Example: with no task, state "Idle" sets in-service and free. With no task, state
        /// "RunToBase" clears free only. A state outside the four, such as a caught state, takes
        /// the hero out of service and cancels any task. A hero that has never reached "Idle" is
        /// not in service, so the last check skips it.
        /// </summary>
        private void Refresh()
        {
            string stateName = _levelObject == null ? null : _levelObject.CurrentStateName;
            if (_currentTask == null && stateName == _freeStateName)
            {
                SetInService(true);
                SetFree(true);
                return;
            }
            if (_currentTask == null)
            {
                SetFree(false);
            }
            // A null stateName, when there is no level object, also counts as outside the four
            // states here.
            if (_inService && stateName != _freeStateName && stateName != _runStateName && stateName != _workStateName
                && stateName != _returnStateName)
            {
                // caught, sent away...: no longer one of the heroes at work
                SetInService(false);
                if (_currentTask != null)
                {
                    SceneSingleton<TaskManager>.Instance?.CancelTask(_currentTask);
                }
            }
        }

        internal void StartTask(TaskInQueue taskInQueue, NavGraphPoint workpoint)
        {
            // The task is stored before the state switch below, so the Refresh it triggers sees a
            // busy hero.
            _currentTask = taskInQueue;
            // The flag is cleared here rather than through SetFree, so no WorkerFree event and no
            // SetWorkerFree call is made for this change.
            _free = false;
            SetState(_runStateName);
            if (_runner == null)
            {
                // With no runner, arrival happens at once, in the same call.
                OnArrived();
                return;
            }
            // OnArrived runs as the runner's completion callback once the work point is reached.
            _runner.RunTo(workpoint, OnArrived);
        }

        internal void BeginWork()
        {
            // WorkTargetStarted has the same value as WorkerBusy, so listeners for either name
            // receive this.
            SetState(_workStateName);
            Dispatch(WorkerComponentEventType.WorkTargetStarted);
        }

        internal void FinishTask(List<ResourceValue> backpack)
        {
            // Dispatched before _currentTask is cleared, so listeners can still read CurrentTask.
            Dispatch(WorkerComponentEventType.WorkTargetFinished);
            _currentTask = null;
            // A null backpack, or a hero with no runner, brings nothing home. The task still
            // finishes and the hero heads back.
            if (backpack != null && _runner != null)
            {
                _runner.Backpack.AddRange(backpack);
            }
            GoBack();
        }

        internal void CancelTask()
        {
            _currentTask = null;
            _runner?.Stop();
            string stateName = _levelObject.CurrentStateName;
            // The hero only turns back while running out or working. In the return state it is
            // already heading home, and outside service it is left where it is.
            if (_inService && (stateName == _runStateName || stateName == _workStateName))
            {
                GoBack();
            }
        }

        private void OnArrived()
        {
            // If the task was cleared before arrival, or its initiator has no WorkComponent,
            // arrival does nothing.
            WorkComponent workComponent = _currentTask?.Initiator.GetComponent<WorkComponent>();
            if (workComponent != null)
            {
                workComponent.WorkerArrived(this);
            }
        }

        private void GoBack()
        {
            // An empty return state name sends the hero straight to the free state. With
            // _returnStateName "" it goes to "Idle", and then Refresh, seeing no task, reports it
            // free.
            SetState(string.IsNullOrEmpty(_returnStateName) ? _freeStateName : _returnStateName);
        }

        private void SetState(string stateName)
        {
            // Skips empty names and the state already held. Assigning CurrentStateName would
            // otherwise rerun the level object's full deactivate and activate cycle and raise
            // StateChanged again.
            if (!string.IsNullOrEmpty(stateName) && _levelObject.CurrentStateName != stateName)
            {
                _levelObject.CurrentStateName = stateName;
            }
        }

        private void SetFree(bool free)
        {
            if (_free == free)
            {
                return;
            }
            _free = free;
            // WorkerFree is only dispatched on becoming free. The task manager is told in both
            // directions.
            if (free)
            {
                Dispatch(WorkerComponentEventType.WorkerFree);
            }
            SceneSingleton<TaskManager>.Instance?.SetWorkerFree(this, free);
        }

        private void SetInService(bool inService)
        {
            if (_inService == inService)
            {
                return;
            }
            _inService = inService;
            // Each true is matched by at most one false, so this hero adds a net 0 or 1 to the
            // task manager's count.
            SceneSingleton<TaskManager>.Instance?.ModifyWorkers(inService ? 1 : -1);
        }

        private void Dispatch(WorkerComponentEventType eventType)
        {
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new WorkerComponentEvent(eventType, this));
        }
    }
}
