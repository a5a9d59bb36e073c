// Stand-in for Prism's Prism.Events (not served by the NuGet registry here): an event aggregator
// that keeps one event instance per type and calls each subscriber in turn.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

        public TEvent GetEvent<TEvent>() where TEvent : new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEvent), out var instance))
                {
                    instance = new TEvent();
                    _events.Add(typeof(TEvent), instance);
                }

                return (TEvent) instance;
            }
        }
    }

    public class PubSubEvent<T>
    {
        private readonly List<Action<T>> _subscribers = new List<Action<T>>();

        /// <summary>
        /// Unlike Prism, whose Subscribe holds a weak reference by default and returns a token for
        /// unsubscribing, this stub keeps strong references and never removes them.
        /// </summary>
        public void Subscribe(Action<T> action)
        {
            lock (_subscribers)
            {
                _subscribers.Add(action);
            }
        }

        public void Publish(T payload)
        {
            Action<T>[] subscribers;
            lock (_subscribers)
            {
                subscribers = _subscribers.ToArray();
            }

            foreach (var subscriber in subscribers)
            {
                subscriber(payload);
            }
        }
    }
}
