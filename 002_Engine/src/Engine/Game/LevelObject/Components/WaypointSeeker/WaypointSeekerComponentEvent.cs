/*
 * An event carrying a waypoint seeker event subtype and the component it concerns, sent through
 * the event manager.
 */
namespace Belmera.Game.LevelObject.Components.WaypointSeeker
{
    using Belmera.Common.Events;

    public class WaypointSeekerComponentEvent : BaseEvent<WaypointSeekerComponentEventType, WaypointSeekerComponent>
    {
        public WaypointSeekerComponentEvent(WaypointSeekerComponentEventType eventSubtype, WaypointSeekerComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
