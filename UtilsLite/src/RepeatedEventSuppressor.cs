using System;
using System.Collections.Generic;
using System.Threading;

namespace UtilsLite
{
    /// <summary>
    /// Collapses a burst of events of one key into one: Survived is raised, on a timer thread,
    /// once the key has had no new event for the given milliseconds, with the last event's args.
    /// </summary>
    public class RepeatedEventSuppressor<TKey, TArgs>
    {
        private readonly int m_millisecs;
        private readonly Dictionary<TKey, Tuple<Timer, TArgs>> m_pending = new Dictionary<TKey, Tuple<Timer, TArgs>>();

        public RepeatedEventSuppressor(int millisecs)
        {
            m_millisecs = millisecs;
        }

        public event EventHandler<SurvivedEventArgs<TKey, TArgs>> Survived;

        public void NotifyEvent(TKey key, TArgs args)
        {
            lock (m_pending)
            {
                Tuple<Timer, TArgs> pending;
                if (m_pending.TryGetValue(key, out pending))
                    pending.Item1.Dispose();
                var timer = new Timer(_ => _Elapsed(key), null, m_millisecs, Timeout.Infinite);
                m_pending[key] = Tuple.Create(timer, args);
            }
        }

        private void _Elapsed(TKey key)
        {
            Tuple<Timer, TArgs> pending;
            lock (m_pending)
            {
                if (!m_pending.TryGetValue(key, out pending))
                    return;
                m_pending.Remove(key);
            }
            pending.Item1.Dispose();
            Survived?.Invoke(this, new SurvivedEventArgs<TKey, TArgs>(key, pending.Item2));
        }
    }
}
