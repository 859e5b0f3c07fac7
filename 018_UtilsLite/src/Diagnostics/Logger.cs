using System;
using System.Collections.Generic;
using System.Globalization;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// Writes log entries to every logger added, leaving out the entries below LoggingLevel.
    /// </summary>
    public static class Logger
    {
        private static readonly List<ILoggerImpl> ms_loggers = new List<ILoggerImpl>();

        /// <summary>
        /// The culture the entries are formatted in; the current culture until set.
        /// </summary>
        public static readonly SettableOnce<CultureInfo> Culture = new SettableOnce<CultureInfo>();

        public static eLoggingLevel LoggingLevel { get; set; } = eLoggingLevel.Debug;

        public static void AddLogger(ILoggerImpl logger)
        {
            lock (ms_loggers)
            {
                ms_loggers.Add(logger);
            }
        }

        public static void WriteDebug(string msg, params object[] args)
        {
            _Write(eLogEntryKind.Debug, msg, args);
        }

        public static void WriteInfo(string msg, params object[] args)
        {
            _Write(eLogEntryKind.Info, msg, args);
        }

        public static void WriteWarning(string msg, params object[] args)
        {
            _Write(eLogEntryKind.Warning, msg, args);
        }

        public static void WriteError(string msg, params object[] args)
        {
            _Write(eLogEntryKind.Error, msg, args);
        }

        private static void _Write(eLogEntryKind kind, string msg, object[] args)
        {
            // eLogEntryKind and eLoggingLevel share their numbers.
            if ((int)kind < (int)LoggingLevel)
            {
                return;
            }
            ILoggerImpl[] loggers;
            lock (ms_loggers)
            {
                loggers = ms_loggers.ToArray();
            }
            if (loggers.Length == 0)
            {
                return;
            }
            var text = (args == null || args.Length == 0)
                ? msg
                : string.Format(Culture.Value ?? CultureInfo.CurrentCulture, msg, args);
            var context = new LogEntryContext(kind, DateTime.UtcNow, null);
            foreach (var logger in loggers)
            {
                logger.WriteEntry(text, context);
            }
        }
    }
}
