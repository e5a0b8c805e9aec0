/*
 * The untyped base lets different events be handled together; the generic form adds a subtype
 * value, such as an enum, and a target.
 */
using System;

namespace Belmera.Common.Events
{
    public abstract class BaseEvent
    {
    }

    public abstract class BaseEvent<TEventType, TEventTarget> : BaseEvent 
        where TEventType : struct, IConvertible
    {
        public TEventType EventSubtype { get; protected set; }

        public TEventTarget Target { get; protected set; }
    }
}
