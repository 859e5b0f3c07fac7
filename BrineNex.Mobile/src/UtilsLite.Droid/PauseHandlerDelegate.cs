using System;
using Android.OS;

namespace UtilsLite.Droid
{
    /// <summary>
    /// A PauseHandlerBase that processes its messages with the given delegate; storeMessage picks
    /// the messages kept while paused (all when null).
    /// </summary>
    public class PauseHandlerDelegate : PauseHandlerBase
    {
        private readonly Action<Message> m_processMessage;
        private readonly Func<Message, bool> m_storeMessage;

        public PauseHandlerDelegate(Action<Message> processMessage, Func<Message, bool> storeMessage = null)
        {
            m_processMessage = processMessage;
            m_storeMessage = storeMessage;
        }

        protected override bool _StoreMessage(Message msg) => m_storeMessage?.Invoke(msg) ?? true;

        protected override void _ProcessMessage(Message msg) => m_processMessage(msg);
    }
}
