/*
 * Carries a nav graph event: its subtype and the NavGraph it concerns, both set once at
 * construction.
 */
namespace Belmera.Game.NavGraph
{
    using Belmera.Common.Events;

    public class NavGraphEvent : BaseEvent<NavGraphEventType, NavGraph>
    {
        public NavGraphEvent(NavGraphEventType eventSubtype, NavGraph target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
