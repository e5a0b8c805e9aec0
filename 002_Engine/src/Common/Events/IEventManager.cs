/*
 * Event contract: listeners are added and removed for each event class T, and events are sent
 * through DispatchEvent.
 */
using System;

namespace Belmera.Common.Events
{
    public interface IEventManager
    {
        void AddEventListener<T>(Action<T> eventDelegate) where T : BaseEvent;

        void RemoveEventListener<T>(Action<T> eventDelegate) where T : BaseEvent;

        void DispatchEvent(BaseEvent baseEvent);
    }
}
