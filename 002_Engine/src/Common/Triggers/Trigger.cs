/*
 * Trigger asset typed by event class: it stores which event subtype counts. Each GetHandler call
 * returns a new handler with its own count. Subclasses decide in EventFitsConditions whether a
 * matching event counts, and they can see the handler's progress while doing so.
 */
using System;
using Belmera.Common.Events;
using UnityEngine;

namespace Belmera.Common.Triggers
{
    /// <summary>A trigger counting the <typeparamref name="TEvent"/>s of its event type that fit its conditions.</summary>
    public abstract class Trigger<TEvent, TType, TTarget> : BaseTrigger
        where TEvent : BaseEvent<TType, TTarget>
        where TType : struct, IConvertible
    {
        [SerializeField]
        private TType _eventType;

        public TType EventType => _eventType;

        public override ITriggerHandler GetHandler()
        {
            return new TriggerHandler<TEvent, TType, TTarget>(NeededCount, EventType, this);
        }

        public abstract bool EventFitsConditions(TEvent triggerEvent, TriggerHandler<TEvent, TType, TTarget> triggerHandler);
    }
}
