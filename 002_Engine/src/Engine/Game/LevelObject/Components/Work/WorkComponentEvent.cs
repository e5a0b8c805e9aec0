/*
 * An event carrying a work event subtype and the work component it concerns, for event manager
 * listeners.
 */
namespace Belmera.Game.LevelObject.Components.Work
{
    using Belmera.Common.Events;

    public class WorkComponentEvent : BaseEvent<WorkComponentEventType, WorkComponent>
    {
        public WorkComponentEvent(WorkComponentEventType eventSubtype, WorkComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
