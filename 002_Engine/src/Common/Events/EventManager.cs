using System;
using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Events
{
    /// <summary>
    /// Routes each dispatched event to listeners registered for its exact runtime type; listeners
    /// on a base type are not called.
    /// </summary>
    public class EventManager : ApplicationSingleton<EventManager>, IEventManager
    {
        /// <summary>
        /// Maps each caller delegate to a single wrapper, so RemoveEventListener can pass
        /// Delegate.Remove the same wrapper instance that was combined.
        /// </summary>
        private Dictionary<Delegate, Action<BaseEvent>> _actions;
        private Dictionary<Type, Action<BaseEvent>> _delegates;
        private Coroutine _eventsCoroutine;
        private Queue<BaseEvent> _eventsQueue;

        protected override void Init()
        {
            _actions = new Dictionary<Delegate, Action<BaseEvent>>();
            _delegates = new Dictionary<Type, Action<BaseEvent>>();
            _eventsQueue = new Queue<BaseEvent>();
        }

        /// <summary>
        /// Adds an event delegate.
        /// </summary>
        /// <param name="eventDelegate">The method to call when the event is dispatched.</param>
        /// <typeparam name="T">The <see cref="T:Belmera.Common.Events.BaseEvent" /> type for the event to listen for.</typeparam>
        public void AddEventListener<T>(Action<T> eventDelegate) where T : BaseEvent
        {
            Type eventType = typeof(T);
            if (!_delegates.ContainsKey(eventType))
            {
                _delegates.Add(eventType, null);
            }

            if (!_actions.ContainsKey(eventDelegate))
            {
                _actions[eventDelegate] = delegate (BaseEvent baseEvent)
                {
                    eventDelegate.Invoke(baseEvent as T);
                };
            }

            // Adding the same delegate twice combines the wrapper twice, and it then runs twice
            // per event.
            _delegates[eventType] = (Action<BaseEvent>)Delegate.Combine(_delegates[eventType], _actions[eventDelegate]);
        }

        /// <summary>
        /// Removes an event delegate.
        /// </summary>
        /// <param name="eventDelegate">The method that was subscribed when adding the event listener.</param>
        /// <typeparam name="T">The <see cref="T:Belmera.Common.Events.BaseEvent" /> type for the event to listen for.</typeparam>
        public void RemoveEventListener<T>(Action<T> eventDelegate) where T : BaseEvent
        {
            Type eventType = typeof(T);
            if (!_delegates.ContainsKey(eventType) || !_actions.ContainsKey(eventDelegate))
            {
                return;
            }

            _delegates[eventType] = (Action<BaseEvent>)Delegate.Remove(_delegates[eventType], _actions[eventDelegate]);
            // The wrapper is kept while another copy of it is still subscribed.
            if (_delegates[eventType] == null || Array.IndexOf(_delegates[eventType].GetInvocationList(), _actions[eventDelegate]) < 0)
            {
                _actions.Remove(eventDelegate);
            }
        }

        /// <summary>
        /// Dispatches a <see cref="T:Belmera.Common.Events.BaseEvent" />.
        /// </summary>
        /// <param name="baseEvent">Event to dispatch.</param>
        public void DispatchEvent(BaseEvent baseEvent)
        {
            var type = baseEvent.GetType();
            // Events that have no listeners are dropped.
            if (_delegates.ContainsKey(type) && _delegates[type] != null)
                _eventsQueue.Enqueue(baseEvent);
            // A dispatch made inside a handler only queues its event; the outer loop runs it after
            // the current handler, in FIFO order.
            if (_eventsQueue.Count != 1)
                return;

            while (_eventsQueue.Count > 0)
            {
                var evt = _eventsQueue.Dequeue();
                _delegates[evt.GetType()](evt);
            }
        }
    }
}
