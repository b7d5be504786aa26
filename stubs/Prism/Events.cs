// Stand-in for Prism's Prism.Events (Prism.Core 8): the event aggregator as QuickCastUI calls it.
// Delivery is synchronous on the publisher's thread; subscribers are held strongly.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : new();
    }

    public class EventAggregator : IEventAggregator
    {
        readonly Dictionary<Type, object> mEvents = new Dictionary<Type, object>();

        public TEventType GetEvent<TEventType>() where TEventType : new()
        {
            lock (mEvents)
            {
                if (!mEvents.TryGetValue(typeof(TEventType), out object ev))
                    mEvents[typeof(TEventType)] = ev = new TEventType();
                return (TEventType)ev;
            }
        }
    }

    public class PubSubEvent<TPayload>
    {
        readonly List<Action<TPayload>> mSubscribers = new List<Action<TPayload>>();

        /// <summary>
        /// Prism's Subscribe returns a SubscriptionToken for Unsubscribe; this one returns nothing,
        /// so a subscriber can never be removed.
        /// </summary>
        public void Subscribe(Action<TPayload> action)
        {
            lock (mSubscribers)
                mSubscribers.Add(action);
        }

        public void Publish(TPayload payload)
        {
            Action<TPayload>[] subscribers;
            lock (mSubscribers)
                subscribers = mSubscribers.ToArray();
            foreach (var action in subscribers)
                action(payload);
        }
    }

    public class PubSubEvent
    {
        readonly PubSubEvent<object> mEvent = new PubSubEvent<object>();

        public void Subscribe(Action action)
        {
            mEvent.Subscribe(o => action());
        }

        public void Publish()
        {
            mEvent.Publish(null);
        }
    }
}
