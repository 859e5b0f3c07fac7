using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// Timed marks of the start-up and login phases, kept in memory while enabled; Dump writes
    /// one line per mark with the milliseconds since the first one.
    /// </summary>
    public static class PerfEvents
    {
        private static readonly List<Tuple<DateTime, string>> ms_events = new List<Tuple<DateTime, string>>();

        static PerfEvents()
        {
            Enabled = true;
        }

        public static bool Enabled { get; set; }

        public static void Add(string name)
        {
            if (!Enabled)
                return;
            lock (ms_events)
                ms_events.Add(Tuple.Create(DateTime.UtcNow, name));
        }

        /// <summary>
        /// Marks name.Begin now and name.End when the returned scope is disposed.
        /// </summary>
        public static IDisposable AddScope(string name)
        {
            Add(name + ".Begin");
            return DisposableAction.Create(() => { }, () => Add(name + ".End"));
        }

        public static void Clear()
        {
            lock (ms_events)
                ms_events.Clear();
        }

        /// <summary>
        /// Stops recording; the marks taken so far stay.
        /// </summary>
        public static void Stop()
        {
            Enabled = false;
        }

        public static string Dump(CultureInfo culture)
        {
            Tuple<DateTime, string>[] events;
            lock (ms_events)
                events = ms_events.ToArray();
            var sb = new StringBuilder();
            if (events.Any())
            {
                var start = events[0].Item1;
                foreach (var e in events)
                    sb.AppendLine(string.Format(culture, "{0:N0}\t{1}", (e.Item1 - start).TotalMilliseconds, e.Item2));
            }
            return sb.ToString();
        }
    }
}
