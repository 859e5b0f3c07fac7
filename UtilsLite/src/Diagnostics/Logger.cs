/*
 * Keeps one process-wide list of loggers, each with an entry filter and an exception filter, and
 * fans every log call out to them. Entries whose kind is below LoggingLevel are dropped. The
 * message is formatted once with Culture, or the current culture, and stamped with the UTC time.
 * It then goes to each logger whose entry filter accepts it. Exceptions skip the level check and
 * pass only through the exception filters. The list is locked only to add or to copy, so writes
 * run over a snapshot.
 */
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
        /// <summary>
        /// Guarded by locking on itself, and read only through the copy that _Loggers makes.
        /// </summary>
        private static readonly List<Entry> ms_loggers = new List<Entry>();

        /// <summary>
        /// The culture the entries are formatted in; the current culture until set.
        /// </summary>
        public static readonly SettableOnce<CultureInfo> Culture = new SettableOnce<CultureInfo>();

        /// <summary>
        /// Entries whose kind number is below this level's number are dropped; the level starts at
        /// Debug.
        /// </summary>
        public static eLoggingLevel LoggingLevel { get; set; } = eLoggingLevel.Debug;

        public static void AddLogger(ILoggerImpl logger)
        {
            // No name, and filters that accept every entry and every exception.
            AddLogger(logger, null, (impl, context) => true, (impl, context) => true);
        }

        /// <summary>
        /// A logger that gets only the entries and the exceptions its filters let through.
        /// </summary>
        public static void AddLogger(ILoggerImpl logger, string name,
            Func<ILoggerImpl, LogEntryContext, bool> entryFilter,
            Func<ILoggerImpl, ExceptionContext, bool> exceptionFilter)
        {
            lock (ms_loggers)
            {
                // Nothing checks for duplicates: a logger added twice is listed twice and receives
                // each message twice.
                ms_loggers.Add(new Entry { Impl = logger, EntryFilter = entryFilter, ExceptionFilter = exceptionFilter });
            }
        }

        /// <summary>
        /// Hands the exception to each logger whose exception filter takes it.
        /// </summary>
        public static void WriteException(ExceptionInfo exception, eExceptionKind exceptionKind, Type policyType, Type catcherType, IEnumerable<string> extraInfos)
        {
            // LoggingLevel plays no part here; only each logger's exception filter decides.
            var context = new ExceptionContext(catcherType, policyType, exceptionKind);
            foreach (var logger in _Loggers())
            {
                if (logger.ExceptionFilter(logger.Impl, context))
                {
                    logger.Impl.WriteException(exception, exceptionKind, policyType, catcherType, extraInfos);
                }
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
            Write(kind, msg, args, null);
        }

        internal static void Write(eLogEntryKind kind, string msg, object[] args, Type writerType)
        {
            // eLogEntryKind and eLoggingLevel share their numbers.
            if ((int)kind < (int)LoggingLevel)
            {
                return;
            }
            var loggers = _Loggers();
            // Returning before formatting means no formatting is done when no logger is listening.
            if (loggers.Length == 0)
            {
                return;
            }
            // Without args, msg is used as given, so braces in it need no escaping. With args,
            // WriteInfo("{0} of {1}", 3, 5) gives "3 of 5", and string.Format throws
            // FormatException if msg refers to an index past args.
            var text = (args == null || args.Length == 0)
                ? msg
                : string.Format(Culture.Value ?? CultureInfo.CurrentCulture, msg, args);
            // One context serves every logger, so all of them see the same timestamp.
            var context = new LogEntryContext(kind, DateTime.UtcNow, writerType);
            foreach (var logger in loggers)
            {
                if (logger.EntryFilter(logger.Impl, context))
                {
                    logger.Impl.WriteEntry(text, context);
                }
            }
        }

        private static Entry[] _Loggers()
        {
            lock (ms_loggers)
            {
                // Copying under the lock lets loggers be added while a write is running, and keeps
                // the calls to loggers outside the lock.
                return ms_loggers.ToArray();
            }
        }

        /// <summary>
        /// One registered logger and its two filters; both filters also receive the logger itself.
        /// </summary>
        private class Entry
        {
            public ILoggerImpl Impl;
            public Func<ILoggerImpl, LogEntryContext, bool> EntryFilter;
            public Func<ILoggerImpl, ExceptionContext, bool> ExceptionFilter;
        }
    }
}
