/*
 * An event carrying a worker event subtype and the worker it concerns, sent through the event
 * manager.
 */
namespace Belmera.Game.LevelObject.Components.Worker
{
    using Belmera.Common.Events;

    public class WorkerComponentEvent : BaseEvent<WorkerComponentEventType, WorkerComponent>
    {
        public WorkerComponentEvent(WorkerComponentEventType eventSubtype, WorkerComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
