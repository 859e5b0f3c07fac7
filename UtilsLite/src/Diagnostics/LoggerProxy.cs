using System;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// Writes to Logger on behalf of one type: its entries carry that type as their writer.
    /// </summary>
    public class LoggerProxy
    {
        private readonly Type m_writerType;

        /// <summary>
        /// The owner is the writing type itself, or an instance of it.
        /// </summary>
        public LoggerProxy(object owner)
        {
            m_writerType = owner as Type ?? owner.GetType();
        }

        public void WriteDebug(string msg, params object[] args) => Logger.Write(eLogEntryKind.Debug, msg, args, m_writerType);

        public void WriteInfo(string msg, params object[] args) => Logger.Write(eLogEntryKind.Info, msg, args, m_writerType);

        public void WriteWarning(string msg, params object[] args) => Logger.Write(eLogEntryKind.Warning, msg, args, m_writerType);

        public void WriteError(string msg, params object[] args) => Logger.Write(eLogEntryKind.Error, msg, args, m_writerType);
    }
}
