/*
 * Adds resource amounts to the level each time the base production cycle completes, repeating
 * until the state is OneTimeProducing or the component deactivates. Its speed is the product of
 * every ResourceValueProducerSpeedBonus that affects this object. The speed is recomputed on
 * activation and whenever a matching bonus event arrives.
 */
namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    using System.Collections.Generic;
    using Bonuses;
    using Bonuses.LevelObjectBonuses.Speed;
    using Belmera.Common.Events;
    using Belmera.Utils.Singleton;
    using Level;
    using Resources;
    using UnityEngine;

    [DisallowMultipleComponent]
    public class ResourceValueProducerComponent : BaseProducerComponent<ResourceValueProducerComponentState>
    {
        /// <summary>
        /// Null when no state is active.
        /// </summary>
        public List<ResourceValue> ResourceValues => CurrentState?.ResourceValues;

        protected override void ActivateCurrentState()
        {
            base.ActivateCurrentState();
            SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);

            // Must run on activation: the base multiplier starts at 0, so without this call
            // progress would not advance.
            RefreshResultSpeedBonus();
        }

        protected override void DeactivateCurrentState()
        {
            base.DeactivateCurrentState();
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
        }
        
        private void OnBonusEvent(BonusEvent bonusEvent)
        {
            if (!(bonusEvent.Target is ResourceValueProducerSpeedBonus speedBonus) || speedBonus == null || !speedBonus.IsLevelObjectAffected(LevelObject))
            {
                return;
            }

            RefreshResultSpeedBonus();
        }

        protected override void RefreshResultSpeedBonus()
        {
            // Starting from 1 lets removed bonuses drop out; bonuses of 1.25 and 2 give 2.5.
            SpeedModifier = 1f;

            if (SceneSingleton<Level>.Instance == null)
            {
                return;
            }

            foreach (ResourceValueProducerSpeedBonus speedBonus in SceneSingleton<Level>.Instance.GetBonuses<ResourceValueProducerSpeedBonus>())
            {
                if (!speedBonus.IsLevelObjectAffected(LevelObject))
                {
                    continue;
                }

                SpeedModifier *= speedBonus.SpeedModifier;
            }
            base.RefreshResultSpeedBonus();
        }

        /// <summary>
        /// Left empty, so this producer dispatches no per-step progress event.
        /// </summary>
        protected override void DispatchUpdateEvent()
        {
        }

        protected override void Produce()
        {
            // Each entry is passed to the level in turn, and one Produced event follows the whole
            // list.
            foreach (ResourceValue resourceValue in CurrentState.ResourceValues)
            {
                SceneSingleton<Level>.Instance.ModifyResourceCount(resourceValue);
            }
            SceneSingleton<EventManager>.Instance.DispatchEvent(new ResourceValueProducerComponentEvent(ResourceValueProducerComponentEventType.Produced, this));
        }
    }
}
