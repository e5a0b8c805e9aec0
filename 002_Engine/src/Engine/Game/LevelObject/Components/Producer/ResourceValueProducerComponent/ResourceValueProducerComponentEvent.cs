/*
 * Event raised by a ResourceValueProducerComponent, such as Produced after each completed cycle,
 * with the producing component as target.
 */
namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    using Belmera.Common.Events;

    public class ResourceValueProducerComponentEvent : BaseEvent<ResourceValueProducerComponentEventType, ResourceValueProducerComponent>
    {
        public ResourceValueProducerComponentEvent(ResourceValueProducerComponentEventType componentEventSubtype, ResourceValueProducerComponent target)
        {
            EventSubtype = componentEventSubtype;
            Target = target;
        }
    }
}
