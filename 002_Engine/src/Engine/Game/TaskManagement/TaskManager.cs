/*
 * Runs the life of a task request on a level object. AddTask pays the non-worker costs, links the
 * task to the object and its WorkComponent, and then either ends it at once or queues it.
 * AssignWorkers hands queued tasks to free heroes, who later report back through StartWork and
 * FinishTask, while CancelTask ends a task early. _tasks holds every accepted task not yet done,
 * and _queue only those still waiting for heroes. Worker costs are never subtracted directly:
 * SyncWorkerResource reserves them by rewriting the level's worker count after each change.
 */
namespace Belmera.Game.TaskManagement
{
    using System.Collections.Generic;
    using System.Linq;
    using Belmera.Common.Events;
    using Belmera.Utils.Singleton;
    using LevelObject;
    using LevelObject.Components.Work;
    using LevelObject.Components.Worker;
    using NavGraph;
    using Resources;
    using UnityEngine;

    /// <summary>
    /// Takes the tasks asked for objects: pays their costs, queues them, sends free heroes to do them and ends them.
    /// It keeps the level's count of its worker resource: the heroes in service less those the tasks under way cost.
    /// </summary>
    public class TaskManager : SceneSingleton<TaskManager>
    {
        #region [ Inspector properties ]
        /// <summary>
        /// This is the level resource that mirrors available heroes. If left empty, it is taken
        /// from the first worker cost AddTask sees, and until then SyncWorkerResource does nothing.
        /// </summary>
        [SerializeField] WorkerResource _workerResource;
        #endregion

        #region [ Fields ]
        /// <summary>
        /// Tasks waiting for heroes, in the order they were added.
        /// </summary>
        private readonly List<TaskInQueue> _queue = new List<TaskInQueue>();
        /// <summary>
        /// Every accepted task not yet finished or cancelled, whether queued or under way; their
        /// worker costs make up the reserved heroes.
        /// </summary>
        private readonly List<TaskInQueue> _tasks = new List<TaskInQueue>();
        /// <summary>
        /// Idle heroes as reported through SetWorkerFree; destroyed ones are pruned during
        /// assignment.
        /// </summary>
        private readonly List<WorkerComponent> _freeWorkers = new List<WorkerComponent>();
        /// <summary>
        /// The net sum of all ModifyWorkers calls.
        /// </summary>
        private int _workersInService;
        #endregion

        protected override void Init()
        {
            // Any nav graph change retries assignment, since a queued task may be waiting only for
            // a path to a work point.
            SceneSingleton<EventManager>.Instance.AddEventListener<NavGraphEvent>(OnNavGraphEvent);
        }

        protected override void OnDestroy()
        {
            // The event manager may already be gone during teardown, hence the null-conditional.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<NavGraphEvent>(OnNavGraphEvent);
            base.OnDestroy();
        }

        private void OnNavGraphEvent(NavGraphEvent navGraphEvent)
        {
            AssignWorkers();
        }

        /// <summary>Asks for a task: refused when a cost is not met or the object already has a task.</summary>
        public void AddTask(LevelObject levelObject, Task task)
        {
            // The request is refused silently for a missing object or task, for an object that
            // already holds a task, or when the level cannot meet the costs.
            if (levelObject == null || task == null || levelObject.TaskInQueue != null || !task.IsTaskAvailable(levelObject))
            {
                return;
            }

            List<TaskCost> costs = task.GetCurrentCosts(levelObject);
            WorkComponent workComponent = levelObject.GetComponent<WorkComponent>();
            // Without a WorkComponent no heroes are needed. Otherwise the worker amounts are
            // summed and rounded, with a minimum of one: a worker cost of 2 gives 2, and no worker
            // cost gives 1.
            int neededWorkers = workComponent == null
                ? 0
                : Mathf.Max(1, Mathf.RoundToInt(costs.Where(cost => cost.Resource is WorkerResource).Sum(cost => cost.ResourceCount)));
            var taskInQueue = new TaskInQueue(levelObject, task, costs, neededWorkers);

            foreach (TaskCost cost in costs)
            {
                // Hero costs are not taken from the level here. Instead, adding the task to _tasks
                // and syncing below reserves them.
                if (cost.Resource is WorkerResource workerResource)
                {
                    _workerResource = _workerResource != null ? _workerResource : workerResource;
                    continue;
                }
                ModifyResource(cost.Resource, -cost.ResourceCount);
            }
            levelObject.TaskInQueue = taskInQueue;
            // This must come before SyncWorkerResource so that this task's heroes already count as
            // reserved.
            _tasks.Add(taskInQueue);
            SyncWorkerResource();
            if (workComponent != null)
            {
                workComponent.CurrentTask = taskInQueue;
            }
            Dispatch(TaskManagerEventType.TaskInQueueAdd, taskInQueue);

            // A task needing no heroes starts and finishes at once, right after the add event, and
            // never enters the queue.
            if (neededWorkers == 0)
            {
                StartWork(taskInQueue);
                FinishTask(taskInQueue);
                return;
            }
            _queue.Add(taskInQueue);
            AssignWorkers();
        }

        /// <summary>
        /// Cancels a task. What was paid is given back when its work had not started; the heroes go free in any case.
        /// </summary>
        public void CancelTask(TaskInQueue taskInQueue)
        {
            // Null, finished or cancelled tasks, and tasks this manager does not hold, are
            // ignored. Marking the task done first makes any further call return here.
            if (taskInQueue == null || taskInQueue.IsDone || !_tasks.Contains(taskInQueue))
            {
                return;
            }
            taskInQueue.IsDone = true;
            _tasks.Remove(taskInQueue);
            _queue.Remove(taskInQueue);

            foreach (TaskCost cost in taskInQueue.PaidCosts)
            {
                // Costs are refunded only if work had not started, and only the non-worker ones.
                // The heroes come back through SyncWorkerResource now that the task has left
                // _tasks.
                if (!taskInQueue.IsStartedWork && !(cost.Resource is WorkerResource))
                {
                    ModifyResource(cost.Resource, cost.ResourceCount);
                }
            }
            SyncWorkerResource();
            // The link is cleared only if the object still points at this task.
            if (taskInQueue.Initiator != null && taskInQueue.Initiator.TaskInQueue == taskInQueue)
            {
                taskInQueue.Initiator.TaskInQueue = null;
            }
            WorkComponent workComponent = taskInQueue.Initiator == null ? null : taskInQueue.Initiator.GetComponent<WorkComponent>();
            if (workComponent != null)
            {
                workComponent.StopWork(taskInQueue);
            }
            // A copy is iterated, so the loop is unaffected if the list changes during the calls.
            foreach (WorkerComponent worker in taskInQueue.Workers.ToList())
            {
                worker.CancelTask();
            }
            Dispatch(TaskManagerEventType.TaskRemoved, taskInQueue);
            // Freed heroes and a shorter queue may let waiting tasks go ahead.
            AssignWorkers();
        }

        /// <summary>Work begins at the object (all its heroes are there).</summary>
        internal void StartWork(TaskInQueue taskInQueue)
        {
            // From here on, CancelTask no longer refunds the paid costs.
            taskInQueue.IsStartedWork = true;
            Dispatch(TaskManagerEventType.TaskStarted, taskInQueue);
        }

        /// <summary>Work done: the object takes its state after the task, the heroes carry its resources home.</summary>
        internal void FinishTask(TaskInQueue taskInQueue)
        {
            // Once the task is done, later calls return at once.
            if (taskInQueue.IsDone)
            {
                return;
            }
            taskInQueue.IsDone = true;
            _tasks.Remove(taskInQueue);
            _queue.Remove(taskInQueue);

            LevelObject levelObject = taskInQueue.Initiator;
            if (levelObject.TaskInQueue == taskInQueue)
            {
                levelObject.TaskInQueue = null;
            }
            WorkComponent workComponent = levelObject.GetComponent<WorkComponent>();
            if (workComponent != null && workComponent.CurrentTask == taskInQueue)
            {
                workComponent.CurrentTask = null;
            }

            // A null or empty state name leaves the object's state as it is.
            string stateAfterTask = levelObject.GetStateNameAfterTask(taskInQueue.Task);
            if (!string.IsNullOrEmpty(stateAfterTask))
            {
                levelObject.CurrentStateName = stateAfterTask;
            }

            // The whole backpack goes to the first hero only, and the others get null. With no
            // WorkComponent, every hero gets null.
            List<ResourceValue> backpack = workComponent?.SpendResourcesForWorkers();
            foreach (WorkerComponent worker in taskInQueue.Workers.ToList())
            {
                worker.FinishTask(backpack);
                backpack = null;
            }
            SyncWorkerResource();
            Dispatch(TaskManagerEventType.TaskFinished, taskInQueue);
            AssignWorkers();
        }

        internal void SetWorkerFree(WorkerComponent worker, bool free)
        {
            // Freeing a hero triggers assignment. Freeing an already free hero, or taking a hero
            // off the free list, does not.
            if (free && !_freeWorkers.Contains(worker))
            {
                _freeWorkers.Add(worker);
                AssignWorkers();
            }
            else if (!free)
            {
                _freeWorkers.Remove(worker);
            }
        }

        /// <summary>A hero joins (+1) or leaves (-1) the heroes the level can count on.</summary>
        internal void ModifyWorkers(int count)
        {
            _workersInService += count;
            SyncWorkerResource();
        }

        /// <summary>The level's worker resource: heroes at work or free, less those the tasks under way cost.</summary>
        private void SyncWorkerResource()
        {
            Level.Level level = SceneSingleton<Level.Level>.Instance;
            if (_workerResource == null || level == null)
            {
                return;
            }
            float reserved = _tasks.SelectMany(task => task.PaidCosts)
                .Where(cost => cost.Resource is WorkerResource)
                .Sum(cost => cost.ResourceCount);
            // Adds the difference needed so the level ends at max(0, heroes in service minus
            // reserved). For example, with 5 heroes, 2 reserved and a current count of 4, this
            // adds -1, leaving 3. With 7 reserved, the count goes to 0.
            ModifyResource(_workerResource, Mathf.Max(0f, _workersInService - reserved) - level.GetResourceCount(_workerResource));
        }

        private void AssignWorkers()
        {
            // Walks a copy of the queue in order. A task that cannot be staffed is skipped without
            // blocking later ones: with 2 free heroes and a queue of A needing 3 and B needing 1,
            // B goes first.
            foreach (TaskInQueue taskInQueue in _queue.ToList())
            {
                _freeWorkers.RemoveAll(worker => worker == null);
                // Nested CancelTask calls rerun this method and may already have removed or
                // staffed a later task, so queue membership is checked again.
                if (!_queue.Contains(taskInQueue) || _freeWorkers.Count < taskInQueue.NeededWorkers)
                {
                    continue;
                }
                WorkComponent workComponent = taskInQueue.Initiator == null ? null : taskInQueue.Initiator.GetComponent<WorkComponent>();
                if (workComponent == null)
                {
                    // A queued task whose object has lost its WorkComponent is cancelled.
                    CancelTask(taskInQueue);
                    continue;
                }
                var assignments = new List<(WorkerComponent, NavGraphPoint)>();
                foreach (WorkerComponent worker in _freeWorkers.ToList())
                {
                    if (assignments.Count == taskInQueue.NeededWorkers)
                    {
                        break;
                    }
                    // Each hero is offered the points already picked in this pass along with its
                    // own edges. A hero for whom no point comes back is passed over.
                    NavGraphPoint workpoint = workComponent.GetNearestFreeWaypointWithDistance(worker.AffectedEdges, false,
                        assignments.Select(assignment => assignment.Item2)).point;
                    if (workpoint != null)
                    {
                        assignments.Add((worker, workpoint));
                    }
                }
                // This is all or nothing: no hero is taken unless every needed hero has a point.
                if (assignments.Count < taskInQueue.NeededWorkers)
                {
                    // no way there for now: it waits in the queue until heroes or the roads change
                    continue;
                }

                // The task leaves the queue and its heroes are claimed before any event or
                // StartTask call, so a reentrant AssignWorkers sees them as taken.
                _queue.Remove(taskInQueue);
                foreach ((WorkerComponent worker, NavGraphPoint workpoint) in assignments)
                {
                    _freeWorkers.Remove(worker);
                    taskInQueue.Workers.Add(worker);
                    workComponent.Occupy(workpoint, worker);
                }
                // Listeners hear of the assignment after every work point is occupied and before
                // any hero starts.
                Dispatch(TaskManagerEventType.EventInvoked, taskInQueue);
                foreach ((WorkerComponent worker, NavGraphPoint workpoint) in assignments)
                {
                    worker.StartTask(taskInQueue, workpoint);
                }
            }
        }

        private void ModifyResource(Resource resource, float count)
        {
            Level.Level level = SceneSingleton<Level.Level>.Instance;
            // A missing resource or level, or an amount of about zero, changes nothing.
            if (resource == null || level == null || Mathf.Approximately(count, 0f))
            {
                return;
            }
            level.ModifyResourceCount(resource, count);
        }

        private static void Dispatch(TaskManagerEventType eventType, TaskInQueue taskInQueue)
        {
            // No event is sent when there is no EventManager.
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new TaskInQueueEvent(eventType, taskInQueue));
        }
    }
}
