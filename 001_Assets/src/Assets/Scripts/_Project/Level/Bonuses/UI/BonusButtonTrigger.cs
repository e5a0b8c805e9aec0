/*
 * Trigger asset over bonus button events, filtered by bonus. GetHandler builds a
 * BonusButtonTriggerHandler from the asset's needed count and event type, and EventFitsConditions
 * accepts an event when its bonus is in _possibleBonuses.
 */
using System.Collections.Generic;
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;
using UnityEngine;

namespace Level.Bonuses
{
    [CreateAssetMenu(menuName = "CountryHeroes/Trigger/Bonus trigger" , fileName = "BonusTrigger")]
    public class BonusButtonTrigger : Trigger<BonusButtonEvent, BonusButtonEventType, Bonus>
    {
        [SerializeField] private List<Bonus> _possibleBonuses;

        public override ITriggerHandler GetHandler()
        {
            return new BonusButtonTriggerHandler(NeededCount, EventType, this);
        }

        public override bool EventFitsConditions(BonusButtonEvent triggerEvent, TriggerHandler<BonusButtonEvent, BonusButtonEventType, Bonus> triggerHandler)
        {
            return ContainsBonus(triggerEvent.Target);
        }

        public bool ContainsBonus(Bonus bonus)
        {
            // An empty list accepts every bonus.
            return _possibleBonuses.Count == 0 || _possibleBonuses.Contains(bonus);
        }
    }
}
