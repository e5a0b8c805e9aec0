/*
 * A base for triggers whose events concern a level object. Each subclass says how to reach that
 * object through GetEventLevelObject. EventFitsConditions rejects events with no object, then
 * objects other than a bound handler's target, then objects lacking the tags, in that order.
 * GetHandler is virtual so subclasses can return their own handler type.
 */
using System;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject.Triggers;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
    /// <summary>A trigger on events about level objects: the object must carry the trigger's tags, and be the handler's target when it has one.</summary>
    public abstract class TriggerWithLevelObject<TEvent, TType, TTarget> : Trigger<TEvent, TType, TTarget>
        where TEvent : BaseEvent<TType, TTarget>
        where TType : struct, IConvertible
    {
        /// <summary>
        /// The tag set an event's level object must contain for the event to count.
        /// </summary>
        [SerializeField]
        private TagCollection _levelObjectTags = new TagCollection();

        public override ITriggerHandler GetHandler()
        {
            return new TriggerWithLevelObjectHandler<TEvent, TType, TTarget>(NeededCount, EventType, this);
        }

        public override bool EventFitsConditions(TEvent triggerEvent, TriggerHandler<TEvent, TType, TTarget> triggerHandler)
        {
            LevelObject levelObject = GetEventLevelObject(triggerEvent);
            // An event that yields no level object never counts, whatever the tags.
            if (levelObject == null)
            {
                return false;
            }
            // An unbound handler, with TargetLevelObject null, or a handler of another type, lets
            // any object through. A bound one only lets its own object through.
            if (triggerHandler is TriggerWithLevelObjectHandler<TEvent, TType, TTarget> handler && handler.TargetLevelObject != null && handler.TargetLevelObject != levelObject)
            {
                return false;
            }
            // The object's tag collection must contain the trigger's tag collection.
            return levelObject.TagCollection.Contains(_levelObjectTags);
        }

        protected abstract LevelObject GetEventLevelObject(TEvent triggerEvent);
    }
}
