/*
 * A trigger asset that only counts level object events when the object carries the trigger's tags
 * and its current state name is one of the selected states.
 */
namespace Belmera.Game.LevelObject
{
    using Belmera.Common.Triggers;
    using UnityEngine;

    /// <summary>Counts level object events that find the object in one of the given states.</summary>
    [CreateAssetMenu(menuName = "Belmera/Trigger/Level object state trigger", fileName = "LevelObjectStateTrigger")]
    public class LevelObjectStateTrigger : TriggerWithLevelObject<LevelObjectEvent, LevelObjectEventType, LevelObject>
    {
        #region [ Inspector properties ]

        [SerializeField] [StatesListSelector] LevelObjectStatesList _states = new LevelObjectStatesList();

        #endregion

        public override ITriggerHandler GetHandler()
        {
            // The handler made here binds no target object, so events about any suitably tagged
            // object can count.
            return new LevelObjectStateTriggerHandler(NeededCount, EventType, this);
        }

        public override bool EventFitsConditions(LevelObjectEvent triggerEvent, TriggerHandler<LevelObjectEvent, LevelObjectEventType, LevelObject> triggerHandler)
        {
            // The state is read when the event arrives. A StateChanged event is raised after the
            // switch, so it is matched against the new state name, while State_Enter also already
            // sees the new name.
            return base.EventFitsConditions(triggerEvent, triggerHandler) && _states.Contains(triggerEvent.Target.CurrentStateName);
        }

        protected override LevelObject GetEventLevelObject(LevelObjectEvent triggerEvent) => triggerEvent.Target;
    }
}
