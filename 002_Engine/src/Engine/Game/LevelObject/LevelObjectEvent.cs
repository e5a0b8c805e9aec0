/*
 * An event carrying a level object event subtype and the level object it concerns. It is used for
 * state changes, appearing and disappearing.
 */
namespace Belmera.Game.LevelObject
{
    using Belmera.Common.Events;

    public class LevelObjectEvent : BaseEvent<LevelObjectEventType, LevelObject>
    {
        public LevelObjectEvent(LevelObjectEventType eventSubtype, LevelObject target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
