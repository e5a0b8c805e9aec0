namespace Belmera.Game.LevelObject.Components.Worker
{
    public enum WorkerComponentEventType
    {
        /// <summary>The hero starts working at the object of its task.</summary>
        WorkTargetStarted,
        WorkerBusy = WorkTargetStarted,
        WorkTargetFinished,
        /// <summary>The hero is back at base, without a task.</summary>
        WorkerFree
    }
}
