/*
 * Raises events to asynchronous handlers. The source owns the subscriber list and exposes an
 * AsyncEvent over that same list, so callers can subscribe but cannot raise. Signal awaits
 * handlers one after another, while SignalParallel starts them all first and then awaits each.
 * Both work on a locked snapshot, so registrations made during signalling affect only later
 * signals. Both report handler exceptions to ExceptionManager and then either skip or rethrow
 * them, depending on the constructor flag.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using System.Collections.Generic;

namespace UtilsLite
{
    public class AsyncEventSource<TEvent>: DiagnosableObject where TEvent : EventArgs
    {
        public AsyncEventSource(bool ignoreSubscriberExceptions = false)
        {
            m_ignoreSubscriberExceptions = ignoreSubscriberExceptions;
            m_event = new AsyncEvent<TEvent>(m_subscribers);
        }

        public async Task Signal(object sender, TEvent e)
        {
            Check.That<PreCondition>()
                .WithId("171123054105").IsNotNull(sender)
                .WithId("171123054109").IsNotNull(e);

            var subscribers = _TakeSnapshot();
            foreach (var subscriber in subscribers)
            {
                try
                {
                    // Each handler finishes before the next starts, so when exceptions are
                    // rethrown a failing handler keeps the rest from running.
                    await subscriber(sender, e);
                }
                catch (Exception exc)
                {
                    ExceptionManager.Manage(exc);

                    if (m_ignoreSubscriberExceptions) continue;
                    ExceptionHelper.PreserveStackTrace(exc);
                    throw;
                }
            }
        }

        public async Task SignalParallel(object sender, TEvent e)
        {
            Check.That<PreCondition>()
                .WithId("171123054028").IsNotNull(sender)
                .WithId("171123054044").IsNotNull(e);

            var list = new List<Task>();

            var subscribers = _TakeSnapshot();
            foreach (var subscriber in subscribers)
            {
                try
                {
                    // Catches exceptions a handler throws synchronously before returning its task;
                    // when those are ignored, that handler simply has no task to await.
                    var task = subscriber(sender, e);
                    list.Add(task);
                }
                catch (Exception exc)
                {
                    ExceptionManager.Manage(exc);

                    if (m_ignoreSubscriberExceptions) continue;
                    ExceptionHelper.PreserveStackTrace(exc);
                    throw;
                }
            }

            // Tasks are awaited in registration order. With rethrowing on, the first failure in
            // that order is thrown and later tasks are not awaited here, though they keep running.
            foreach (var task in list)
            {
                try
                {
                    await task;
                }
                catch (Exception exc)
                {
                    ExceptionManager.Manage(exc);

                    if (m_ignoreSubscriberExceptions) continue;
                    ExceptionHelper.PreserveStackTrace(exc);
                    throw;
                }
            }
        }

        private IEnumerable<Func<object, TEvent, Task>> _TakeSnapshot()
        {
            IEnumerable<Func<object, TEvent, Task>> result;
            // Copying under the lock keeps enumeration apart from concurrent Register and
            // Unregister calls.
            lock (m_subscribers) result = m_subscribers.ToArray();
            return result;
        }

        public IAsyncEvent<TEvent> Event
        {
            get { return m_event; }
        }

        public int SubscriberCount
        {
            get { lock (m_subscribers) return m_subscribers.Count; }
        } 
        
        private readonly List<Func<object, TEvent, Task>> m_subscribers = 
            new List<Func<object, TEvent, Task>>();
        private readonly bool m_ignoreSubscriberExceptions;
        private readonly AsyncEvent<TEvent> m_event;
    }

    /// <summary>
    /// Non-generic form for events that carry plain EventArgs.
    /// </summary>
    public class AsyncEventSource: AsyncEventSource<EventArgs>
    {
        public AsyncEventSource(bool ignoreSubscriberExceptions = false)
            : base(ignoreSubscriberExceptions)
        {}
    } 
}
