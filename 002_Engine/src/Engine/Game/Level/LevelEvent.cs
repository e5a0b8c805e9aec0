/*
 * Event carrying a level step, with the Level itself as target.
 */
namespace Belmera.Game.Level
{
    using Belmera.Common.Events;

    public class LevelEvent : BaseEvent<LevelEventType, Level>
    {
        public LevelEvent(LevelEventType eventSubtype, Level target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
