/*
 * The handler type created by LevelObjectStateTrigger. It uses the constructor without a target
 * object, so its TargetLevelObject stays null.
 */
namespace Belmera.Game.LevelObject
{
    using Triggers;

    public class LevelObjectStateTriggerHandler : TriggerWithLevelObjectHandler<LevelObjectEvent, LevelObjectEventType, LevelObject>
    {
        public LevelObjectStateTriggerHandler(int neededCount, LevelObjectEventType eventType, LevelObjectStateTrigger trigger) : base(neededCount, eventType, trigger)
        {
        }
    }
}
