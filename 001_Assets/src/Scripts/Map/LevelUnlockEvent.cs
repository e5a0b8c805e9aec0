/*
 * Event dispatched through the event manager so that level-dependent UI re-checks progress; the
 * constructor only sets its subtype.
 */
using Belmera.Common.Events;

namespace Map
{
    public class LevelUnlockEvent : BaseEvent<LevelUnlockEventType, string>
    {
        public LevelUnlockEvent(LevelUnlockEventType levelUnlockEventType)
        {
            EventSubtype = levelUnlockEventType;
        }
    }
}
