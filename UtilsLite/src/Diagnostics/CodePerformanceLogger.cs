using System;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// Times a named piece of code: Create starts the clock and disposing the result writes how long
    /// the code took to the log, at Debug level (Info when UseInfoLoggingLevel is set), while Enabled
    /// is set; otherwise nothing is written.
    /// </summary>
    public static class CodePerformanceLogger
    {
        public static bool Enabled { get; set; }

        public static bool UseInfoLoggingLevel { get; set; }

        public static IDisposable Create(string name)
        {
            return new Measure(name);
        }

        private sealed class Measure : IDisposable
        {
            private readonly string m_name;
            private readonly DateTime m_startedOn = DateTime.UtcNow;
            private readonly Stopwatch m_stopwatch = new Stopwatch();
            private bool m_disposed;

            public Measure(string name)
            {
                m_name = name;
                m_stopwatch.Start();
            }

            public void Dispose()
            {
                if (m_disposed)
                {
                    return;
                }
                m_disposed = true;
                m_stopwatch.Stop();
                if (!Enabled)
                {
                    return;
                }
                var item = new CodePerformanceItem(m_name, m_startedOn, m_stopwatch.Elapsed);
                if (UseInfoLoggingLevel)
                {
                    Logger.WriteInfo("{0}: {1} ms", item.Name, (int)item.Elapsed.TotalMilliseconds);
                }
                else
                {
                    Logger.WriteDebug("{0}: {1} ms", item.Name, (int)item.Elapsed.TotalMilliseconds);
                }
            }
        }
    }
}
