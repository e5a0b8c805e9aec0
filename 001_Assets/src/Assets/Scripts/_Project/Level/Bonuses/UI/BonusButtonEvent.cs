/*
 * Event that BonusButton dispatches through the EventManager. Its subtype marks activation,
 * readiness or deactivation, and its target is the Bonus asset involved.
 */
using Belmera.Common.Events;
using Belmera.Game.Bonuses;

namespace Level.Bonuses
{
    public enum BonusButtonEventType
    {
        BonusActivated,
        BonusReady,
        BonusDeactivated
    }

    public class BonusButtonEvent : BaseEvent<BonusButtonEventType, Bonus>
    {
        public BonusButtonEvent(BonusButtonEventType eventType, Bonus target)
        {
            EventSubtype = eventType;
            Target = target;
        }
    }
}
