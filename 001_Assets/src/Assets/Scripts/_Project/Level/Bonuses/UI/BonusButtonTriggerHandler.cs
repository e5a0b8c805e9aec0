/*
 * Concrete handler for BonusButtonTrigger that adds no behaviour and passes count, event type and
 * trigger to the generic base.
 */
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;

namespace Level.Bonuses
{
    public class BonusButtonTriggerHandler : TriggerHandler<BonusButtonEvent, BonusButtonEventType, Bonus>
    {
        public BonusButtonTriggerHandler(int neededCount, BonusButtonEventType eventType,
            Trigger<BonusButtonEvent, BonusButtonEventType, Bonus> trigger) : base(neededCount, eventType, trigger)
        {
        }
    }
}
