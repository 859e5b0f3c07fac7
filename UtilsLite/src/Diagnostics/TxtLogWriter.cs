/*
 * Turns each entry or exception into text lines headed by a millisecond timestamp, the kind and a
 * type name, and hands them to the appender given at construction, always in the invariant culture
 * so the layout is the same on every machine.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UtilsLite.IO;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// Writes log entries and exceptions as text lines to a file.
    /// </summary>
    public class TxtLogWriter : ILoggerImpl
    {
        private readonly ITxtFileAppender m_appender;

        public TxtLogWriter(ITxtFileAppender appender)
        {
            m_appender = appender;
        }

        public void WriteEntry(string msg, LogEntryContext entryContext)
        {
            m_appender.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}: {3}",
                entryContext.Timestamp, entryContext.Kind, entryContext.WriterType?.Name, msg));
        }

        public void WriteException(ExceptionInfo exception, eExceptionKind exceptionKind, Type policyNameType, Type catcherType, IEnumerable<string> extraInfos)
        {
            // The timestamp is the time of writing, not one from a context. The stack trace and
            // each extra info follow on their own "\n"-separated lines, and a null extraInfos
            // leaves the last line empty.
            m_appender.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}: {3}\n{4}",
                DateTime.UtcNow, exceptionKind, catcherType?.Name, exception.TypeName + ": " + exception.Message + "\n" + exception.StackTrace, string.Join("\n", extraInfos ?? new string[0])));
        }
    }
}
