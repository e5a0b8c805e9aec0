/*
 * Event raised by an ObjectProducerComponent, carrying a subtype such as StartProduce,
 * UpdateProgress, Produced or Disable, with the producer as target.
 */
namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    using Belmera.Common.Events;

    public class ObjectProducerEvent : BaseEvent<ObjectProducerEventType, ObjectProducerComponent>
    {
        public ObjectProducerEvent(ObjectProducerEventType eventSubtype, ObjectProducerComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
