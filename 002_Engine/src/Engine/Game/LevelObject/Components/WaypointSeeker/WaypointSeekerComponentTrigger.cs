/*
 * Trigger asset fed by WaypointSeekerComponentEvents, mapping each event to the LevelObject of the
 * seeker component that raised it.
 */
namespace Belmera.Game.LevelObject.Components.WaypointSeeker
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "Belmera/Trigger/Waypoint seeker trigger")]
    public class WaypointSeekerComponentTrigger : TriggerWithLevelObject<WaypointSeekerComponentEvent, WaypointSeekerComponentEventType, WaypointSeekerComponent>
    {
        protected override LevelObject GetEventLevelObject(WaypointSeekerComponentEvent triggerEvent) => triggerEvent.Target.LevelObject;
    }
}
