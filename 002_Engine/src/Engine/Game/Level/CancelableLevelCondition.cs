/*
 * Adds a cancel trigger to a level condition. Each time the cancel handler is fulfilled, the
 * condition's count drops by one and both handlers start again so counting continues. The main
 * handler is also restarted when it is fulfilled while the condition still falls short of its
 * needed count.
 */
namespace Belmera.Game.Level
{
    using System;
    using Belmera.Common.Events;
    using Belmera.Common.Triggers;
    using Belmera.Utils.Singleton;
    using UnityEngine;

    /// <summary>A level condition whose count goes back by one each time its cancel trigger fires.</summary>
    [Serializable]
    public class CancelableLevelCondition : LevelCondition
    {
        #region [ Inspector properties ]

        [SerializeField] BaseTrigger _cancelTrigger;

        #endregion

        [NonSerialized] private ITriggerHandler _cancelHandler;

        public override void StartListen()
        {
            base.StartListen();
            // Without a cancel trigger, the condition behaves like a plain LevelCondition.
            if (_cancelTrigger == null)
            {
                return;
            }
            // A handler left from an earlier listen is stopped before a new one is made, so the
            // old one stops counting.
            _cancelHandler?.Stop();
            _cancelHandler = _cancelTrigger.GetHandler();
            // Removing before adding keeps a single subscription when StartListen runs again.
            SceneSingleton<EventManager>.Instance.RemoveEventListener<TriggerHandlerEvent>(OnCancelTriggerEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<TriggerHandlerEvent>(OnCancelTriggerEvent);
            _cancelHandler.Start();
        }

        public override void StopListen()
        {
            base.StopListen();
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnCancelTriggerEvent);
            _cancelHandler?.Stop();
        }

        protected override void OnTriggerHandlerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            base.OnTriggerHandlerEvent(triggerHandlerEvent);
            if (triggerHandlerEvent.Target == Handler && triggerHandlerEvent.EventSubtype == TriggerHandlerEventType.TriggerFullFilled && !IsComplete)
            {
                // counts were cancelled meanwhile: the trigger goes on counting
                Handler.Start();
            }
        }

        private void OnCancelTriggerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            if (triggerHandlerEvent.Target != _cancelHandler || triggerHandlerEvent.EventSubtype != TriggerHandlerEventType.TriggerFullFilled)
            {
                return;
            }
            // SetCount clamps at zero, so a cancel at count 0 changes nothing and sends no event.
            // Count 2 of 3 becomes 1 and sends CountChanged.
            SetCount(CurrentCount - 1);
            if (Handler.CurrentCount >= Handler.NeededCount)
            {
                // the trigger had finished counting: let it count again
                Handler.Start();
            }
            // The cancel handler stopped itself when it was fulfilled. Restarting it lets it
            // cancel again.
            _cancelHandler.Start();
        }
    }
}
