/*
 * Carries a resource value event: its subtype and the ResourceValue it concerns, both set at
 * construction.
 */
namespace Belmera.Game.Resources
{
    using Belmera.Common.Events;

    public class ResourceValueEvent : BaseEvent<ResourceValueEventType, ResourceValue>
    {
        public ResourceValueEvent(ResourceValueEventType eventSubtype, ResourceValue target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
