/*
 * Trigger asset fed by ResourceValueProducerComponentEvents. It maps each event to the LevelObject
 * of the producer that raised it and is listed in the Belmera trigger asset menu.
 */
namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "Belmera/Trigger/Resource value producer trigger", fileName = "ResourceValueProducerTrigger")]
    public class ResourceValueProducerComponentTrigger : TriggerWithLevelObject<ResourceValueProducerComponentEvent, ResourceValueProducerComponentEventType, ResourceValueProducerComponent>
    {
        protected override LevelObject GetEventLevelObject(ResourceValueProducerComponentEvent triggerEvent) => triggerEvent.Target.LevelObject;
    }
}
