/*
 * Event carrying a bonus step, with the bonus itself as target.
 */
namespace Belmera.Game.Bonuses
{
    using Belmera.Common.Events;

    public class BonusEvent : BaseEvent<BonusEventType, Bonus>
    {
        public BonusEvent(BonusEventType eventSubtype, Bonus target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
