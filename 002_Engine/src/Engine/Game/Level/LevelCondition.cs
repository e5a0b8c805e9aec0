/*
 * Turns a trigger into a level goal. StartListen resets the count, subscribes to
 * TriggerHandlerEvents and starts the handler. Each CountChanged from its own handler raises the
 * count by one, clamped to NeededCount, and sends CountChanged or Completed. A condition with no
 * trigger completes at once. StopListen unsubscribes and stops the handler.
 */
namespace Belmera.Game.Level
{
    using System;
    using Belmera.Common.Events;
    using Belmera.Common.Triggers;
    using Belmera.Utils.Singleton;
    using UnityEngine;

    /// <summary>A goal, dialog or tutorial of a level: it counts through its trigger and says so with <see cref="LevelConditionEvent"/>s.</summary>
    [Serializable]
    public class LevelCondition
    {
        #region [ Inspector properties ]

        [SerializeField] BaseTrigger _trigger;

        #endregion

        #region [ Fields ]

        /// <summary>
        /// Runtime only: the handler is created on first use, and StartListen sets the count back
        /// to zero.
        /// </summary>
        [NonSerialized] private ITriggerHandler _handler;
        [NonSerialized] private int _currentCount;

        #endregion

        #region [ Properties ]

        public BaseTrigger Trigger => _trigger;
        public int CurrentCount => _currentCount;

        /// <summary>Counts its trigger asks for; none when there is no trigger.</summary>
        public int NeededCount => Handler?.NeededCount ?? 0;

        public bool IsComplete => _currentCount >= NeededCount;

        /// <summary>
        /// Creates the handler on first access and keeps it. Null when there is no trigger.
        /// </summary>
        protected ITriggerHandler Handler => _handler ?? (_trigger == null ? null : _handler = _trigger.GetHandler());

        #endregion

        public virtual void StartListen()
        {
            _currentCount = 0;
            if (Handler == null)
            {
                Dispatch(LevelConditionEventType.Completed);
                return;
            }
            // a condition of a config may be listened to again on the next load of its level
            SceneSingleton<EventManager>.Instance.RemoveEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
            Handler.Start();
        }

        public virtual void StopListen()
        {
            // Tolerates a missing EventManager or handler.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
            Handler?.Stop();
        }

        protected void SetCount(int count)
        {
            // With NeededCount 3, count 3 plus one stays 3 and returns without an event. A count
            // of -1 becomes 0.
            count = Mathf.Clamp(count, 0, NeededCount);
            if (count == _currentCount)
            {
                return;
            }
            _currentCount = count;
            Dispatch(IsComplete ? LevelConditionEventType.Completed : LevelConditionEventType.CountChanged);
        }

        protected virtual void OnTriggerHandlerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            // Only CountChanged counts. The handler sends it for its final step too, so the
            // TriggerFullFilled that follows adds nothing here.
            if (triggerHandlerEvent.Target != _handler || triggerHandlerEvent.EventSubtype != TriggerHandlerEventType.CountChanged)
            {
                return;
            }
            SetCount(_currentCount + 1);
        }

        private void Dispatch(LevelConditionEventType eventType)
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelConditionEvent(eventType, this));
        }
    }
}
