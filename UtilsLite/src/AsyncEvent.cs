/*
 * Subscriber-facing side of an async event: it adds and removes handlers in a list handed over by
 * its owner, so every change is seen when the owner signals.
 */
using System;
using System.Threading.Tasks;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using System.Collections.Generic;

namespace UtilsLite
{
    public class AsyncEvent<TEvent> : IAsyncEvent<TEvent>
    {
        /// <summary>
        /// The list is kept by reference. The internal constructor lets only code in this assembly,
        /// such as the source, create one.
        /// </summary>
        internal AsyncEvent(List<Func<object, TEvent, Task>> subscribers)
        {
            Check.That<PreCondition>().WithId("171123053348").IsNotNull(subscribers);
            m_subscribers = subscribers;
        }

        public void Register(Func<object, TEvent, Task> subscriber)
        {
            Check.That<PreCondition>().WithId("171123054321").IsNotNull(subscriber);
            // Takes the same lock the source uses to snapshot and count the list.
            lock (m_subscribers) m_subscribers.Add(subscriber);
        }

        public void Unregister(Func<object, TEvent, Task> subscriber)
        {
            Check.That<PreCondition>().WithId("171123054637").IsNotNull(subscriber);
            lock (m_subscribers) m_subscribers.Remove(subscriber);
        }

        private readonly List<Func<object, TEvent, Task>> m_subscribers;
    }
}
