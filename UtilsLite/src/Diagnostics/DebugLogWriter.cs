/*
 * Formats each log entry or exception as one line on System.Diagnostics.Debug, which writes only
 * in builds that define DEBUG.
 */
using System;
using System.Collections.Generic;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// Writes log entries and exceptions to the debugger's output.
    /// </summary>
    public class DebugLogWriter : ILoggerImpl
    {
        public void WriteEntry(string msg, LogEntryContext entryContext)
        {
            // A null WriterType leaves the name empty, giving lines like "Info : text".
            System.Diagnostics.Debug.WriteLine("{0} {1}: {2}", entryContext.Kind, entryContext.WriterType?.Name, msg);
        }

        public void WriteException(ExceptionInfo exception, eExceptionKind exceptionKind, Type policyNameType, Type catcherType, IEnumerable<string> extraInfos)
        {
            System.Diagnostics.Debug.WriteLine("{0} {1}: {2}", exceptionKind, catcherType?.Name, exception.TypeName + ": " + exception.Message);
        }
    }
}
