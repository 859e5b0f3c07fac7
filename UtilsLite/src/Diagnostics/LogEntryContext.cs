using System;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// The kind and time of a log entry and the type that wrote it.
    /// </summary>
    public class LogEntryContext
    {
        public LogEntryContext(eLogEntryKind kind, DateTime timestamp, Type writerType)
        {
            Kind = kind;
            Timestamp = timestamp;
            WriterType = writerType;
        }

        public eLogEntryKind Kind { get; private set; }
        public DateTime Timestamp { get; private set; }
        public Type WriterType { get; private set; }
    }
}
