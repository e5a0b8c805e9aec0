namespace Belmera.Game.LevelObject.Components.Work
{
    public enum WorkComponentEventType
    {
        WorkStarted,
        WorkUpdated,
        WorkFinished,
        /// <summary>The object, in its state after the task, hands its resources to the heroes.</summary>
        WorkSpendingStart,
        /// <summary>The work is taken off: cancelled, or the object left the state it was worked in.</summary>
        WorkStateChange
    }
}
