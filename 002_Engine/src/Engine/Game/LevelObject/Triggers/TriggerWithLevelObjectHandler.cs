/*
 * A trigger handler that can be tied to one level object. TriggerWithLevelObject reads
 * TargetLevelObject to ignore events about other objects.
 */
using System;
using Belmera.Common.Events;
using Belmera.Common.Triggers;

namespace Belmera.Game.LevelObject.Triggers
{
    /// <summary>A trigger handler that may be bound to one level object.</summary>
    public class TriggerWithLevelObjectHandler<TEvent, TType, TTarget> : TriggerHandler<TEvent, TType, TTarget>
        where TEvent : BaseEvent<TType, TTarget>
        where TType : struct, IConvertible
    {
        /// <summary>
        /// Unbound form: TargetLevelObject stays null, and any object carrying the tags passes the
        /// target check.
        /// </summary>
        public TriggerWithLevelObjectHandler(int neededCount, TType eventType, Trigger<TEvent, TType, TTarget> trigger) : base(neededCount, eventType, trigger)
        {
        }

        /// <summary>
        /// Bound form: only events about targetLevelObject pass. Passing null behaves like the
        /// unbound form.
        /// </summary>
        public TriggerWithLevelObjectHandler(int neededCount, TType eventType, Trigger<TEvent, TType, TTarget> trigger, LevelObject targetLevelObject) : base(neededCount, eventType, trigger)
        {
            TargetLevelObject = targetLevelObject;
        }

        /// <summary>
        /// Subclasses may change the binding after construction through the protected setter.
        /// </summary>
        public LevelObject TargetLevelObject { get; protected set; }
    }
}
