namespace Belmera.Game.TaskManagement
{
    public enum TaskManagerEventType
    {
        /// <summary>Accepted and queued; its costs are paid.</summary>
        TaskInQueueAdd,
        /// <summary>Heroes are assigned and on their way.</summary>
        EventInvoked,
        /// <summary>Work begins at the object.</summary>
        TaskStarted,
        StarTask = TaskStarted,
        /// <summary>Work done: the object has taken its state after the task; the task leaves the queue done.</summary>
        TaskFinished,
        Completed = TaskFinished,
        Canceled = TaskFinished,
        /// <summary>Cancelled before it was done; what was paid for it is given back.</summary>
        TaskRemoved
    }
}
