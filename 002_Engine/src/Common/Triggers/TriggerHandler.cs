/*
 * Counts events of class TEvent from the scene's EventManager. Start resets the count and
 * subscribes. An event counts when its subtype equals EventType and the trigger accepts it; each
 * one adds one and broadcasts CountChanged. At NeededCount the handler unsubscribes and broadcasts
 * TriggerFullFilled. Start may be called again after that to count anew.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;

namespace Belmera.Common.Triggers
{
    /// <summary>Once started, counts the trigger's fitting events and tells it with <see cref="TriggerHandlerEvent"/>s; stops when fulfilled.</summary>
    public class TriggerHandler<TEvent, TType, TTarget> : ITriggerHandler
        where TEvent : BaseEvent<TType, TTarget>
        where TType : struct, IConvertible
    {
        /// <summary>
        /// Prevents a second subscription, so a repeated Start only resets the count.
        /// </summary>
        private bool _listening;

        public TriggerHandler(int neededCount, TType eventType, Trigger<TEvent, TType, TTarget> trigger)
        {
            NeededCount = neededCount;
            EventType = eventType;
            Trigger = trigger;
        }

        public int NeededCount { get; protected set; }

        public int CurrentCount { get; protected set; }

        public TType EventType { get; protected set; }

        public Trigger<TEvent, TType, TTarget> Trigger { get; protected set; }

        /// <summary>Starts counting from zero.</summary>
        public virtual void Start()
        {
            CurrentCount = 0;
            if (!_listening)
            {
                SceneSingleton<EventManager>.Instance.AddEventListener<TEvent>(OnEvent);
                _listening = true;
            }
        }

        public virtual void Stop()
        {
            if (_listening)
            {
                // Tolerates a missing EventManager, unlike Start.
                SceneSingleton<EventManager>.Instance?.RemoveEventListener<TEvent>(OnEvent);
                _listening = false;
            }
        }

        protected virtual void OnEvent(TEvent triggerEvent)
        {
            // EqualityComparer compares the generic struct subtype, because == is not available
            // for an unconstrained TType.
            if (EqualityComparer<TType>.Default.Equals(triggerEvent.EventSubtype, EventType) && Trigger.EventFitsConditions(triggerEvent, this))
            {
                IncreaseCount();
            }
        }

        protected void IncreaseCount()
        {
            CurrentCount++;
            SceneSingleton<EventManager>.Instance.DispatchEvent(new TriggerHandlerEvent(TriggerHandlerEventType.CountChanged, this));
            // With NeededCount 3, the third fitting event sends CountChanged with CurrentCount 3,
            // then stops listening and sends TriggerFullFilled. With NeededCount 0 or less, the
            // first fitting event fulfils it.
            if (CurrentCount >= NeededCount)
            {
                Stop();
                SceneSingleton<EventManager>.Instance.DispatchEvent(new TriggerHandlerEvent(TriggerHandlerEventType.TriggerFullFilled, this));
            }
        }
    }
}
