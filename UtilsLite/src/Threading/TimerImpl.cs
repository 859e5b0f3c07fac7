/*
 * Adapts System.Timers.Timer to ITimer, raising its Elapsed again as a plain EventHandler with
 * this wrapper as the sender and empty arguments.
 */
using System;

namespace UtilsLite.Threading
{
    /// <summary>
    /// ITimer over System.Timers.Timer; Elapsed is raised every Interval milliseconds while enabled.
    /// </summary>
    public class TimerImpl : ITimer
    {
        private readonly System.Timers.Timer m_timer;

        public TimerImpl(int interval)
        {
            m_timer = new System.Timers.Timer(interval);
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so handlers cannot count
            // on running on the caller's thread.
            m_timer.Elapsed += (s, e) => Elapsed?.Invoke(this, EventArgs.Empty);
        }

        public void Start() { m_timer.Start(); }

        public void Stop() { m_timer.Stop(); }

        public int Interval
        {
            // The timer holds a double, and the cast drops any fraction.
            get { return (int)m_timer.Interval; }
            set { m_timer.Interval = value; }
        }

        public event EventHandler Elapsed;

        public bool Enabled
        {
            get { return m_timer.Enabled; }
            set { m_timer.Enabled = value; }
        }

        public bool AutoReset
        {
            get { return m_timer.AutoReset; }
            set { m_timer.AutoReset = value; }
        }
    }
}
