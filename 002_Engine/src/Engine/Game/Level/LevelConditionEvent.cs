/*
 * Event reporting a level condition's new count or completion, with the condition as target.
 */
namespace Belmera.Game.Level
{
    using Belmera.Common.Events;

    public class LevelConditionEvent : BaseEvent<LevelConditionEventType, LevelCondition>
    {
        public LevelConditionEvent(LevelConditionEventType eventSubtype, LevelCondition target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
