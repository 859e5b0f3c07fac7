using System.Collections.Generic;
using Android.OS;

namespace UtilsLite.Droid
{
    /// <summary>
    /// A handler that holds its messages back while paused (the screen is not in front) and hands
    /// them on, in order, when resumed.
    /// </summary>
    public abstract class PauseHandlerBase : Handler
    {
        private readonly List<Message> m_buffer = new List<Message>();
        private readonly object m_sync = new object();
        private bool m_paused;
        private int m_generation;

        public void Pause()
        {
            lock (m_sync) m_paused = true;
        }

        public void Resume()
        {
            List<Message> held;
            lock (m_sync)
            {
                m_paused = false;
                held = new List<Message>(m_buffer);
                m_buffer.Clear();
            }
            foreach (var msg in held) SendMessage(msg);
        }

        /// <summary>
        /// Drops the held messages and those still waiting for their delay.
        /// </summary>
        public void Clear()
        {
            lock (m_sync)
            {
                m_buffer.Clear();
                m_generation++;
            }
        }

        public bool SendMessageDelayed(Message msg, long delayMillis)
        {
            int generation;
            lock (m_sync) generation = m_generation;
            PostDelayed(() =>
            {
                lock (m_sync) if (generation != m_generation) return;
                HandleMessage(msg);
            }, delayMillis);
            return true;
        }

        public bool SendMessageDelayed(int what, long delayMillis) => SendMessageDelayed(ObtainMessage(what), delayMillis);

        public bool SendMessage(int what) => SendMessage(ObtainMessage(what));

        public override void HandleMessage(Message msg)
        {
            lock (m_sync)
            {
                if (m_paused)
                {
                    if (_StoreMessage(msg)) m_buffer.Add(msg);
                    return;
                }
            }
            _ProcessMessage(msg);
        }

        /// <summary>
        /// Whether a message that arrives while paused is kept for the resume.
        /// </summary>
        protected abstract bool _StoreMessage(Message msg);

        protected abstract void _ProcessMessage(Message msg);
    }
}
