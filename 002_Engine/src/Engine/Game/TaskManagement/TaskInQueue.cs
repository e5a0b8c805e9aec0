namespace Belmera.Game.TaskManagement
{
    using System.Collections.Generic;
    using LevelObject;
    using LevelObject.Components.Worker;

    /// <summary>A task asked for an object, from the click until it is done or cancelled.</summary>
    public class TaskInQueue
    {
        public TaskInQueue(LevelObject initiator, Task task, List<TaskCost> paidCosts, int neededWorkers)
        {
            Initiator = initiator;
            Task = task;
            PaidCosts = paidCosts;
            NeededWorkers = neededWorkers;
        }

        /// <summary>The object the task was asked for.</summary>
        public LevelObject Initiator { get; }
        /// <summary>The object worked on (the initiator itself).</summary>
        public LevelObject Target => Initiator;
        public Task Task { get; }
        public bool IsStartedWork { get; internal set; }
        public bool IsDone { get; internal set; }

        internal List<TaskCost> PaidCosts { get; }
        internal int NeededWorkers { get; }
        internal List<WorkerComponent> Workers { get; } = new List<WorkerComponent>();
    }
}
