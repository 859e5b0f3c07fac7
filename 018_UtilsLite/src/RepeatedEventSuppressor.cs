using System;
using System.Collections.Generic;
using System.Threading;

namespace UtilsLite
{
    /// <summary>
    /// Collapses a burst of events with the same key into one: each NotifyEvent restarts the key's
    /// period, and only when the period passes with no newer event for that key is Survived raised,
    /// once, with the last event given.
    /// </summary>
    public class RepeatedEventSuppressor<TKey, TEvt>
    {
        private readonly object m_sync = new object();
        private readonly int m_millisecondsPeriod;
        private readonly Dictionary<TKey, Pending> m_pending = new Dictionary<TKey, Pending>();

        public RepeatedEventSuppressor(int millisecondsPeriod)
        {
            m_millisecondsPeriod = millisecondsPeriod;
        }

        public event EventHandler<SurvivedEventArgs<TKey, TEvt>> Survived;

        public void NotifyEvent(TKey key, TEvt evt)
        {
            lock (m_sync)
            {
                Pending pending;
                if (!m_pending.TryGetValue(key, out pending))
                {
                    pending = new Pending();
                    m_pending.Add(key, pending);
                    pending.Timer = new Timer(_ => _OnPeriodElapsed(key, pending), null, Timeout.Infinite, Timeout.Infinite);
                }
                pending.Evt = evt;
                pending.Timer.Change(m_millisecondsPeriod, Timeout.Infinite);
            }
        }

        private void _OnPeriodElapsed(TKey key, Pending pending)
        {
            TEvt evt;
            lock (m_sync)
            {
                // A newer NotifyEvent may have restarted or replaced this key's period meanwhile.
                Pending current;
                if (!m_pending.TryGetValue(key, out current) || !ReferenceEquals(current, pending))
                    return;
                m_pending.Remove(key);
                evt = pending.Evt;
                pending.Timer.Dispose();
            }

            var handler = Survived;
            if (handler != null)
                handler(this, new SurvivedEventArgs<TKey, TEvt>(key, evt));
        }

        private sealed class Pending
        {
            public Timer Timer;
            public TEvt Evt;
        }
    }
}
