using System;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// How long a named piece of code took, started at StartedOn.
    /// </summary>
    public class CodePerformanceItem
    {
        public CodePerformanceItem(string name, DateTime startedOn, TimeSpan elapsed)
        {
            Name = name;
            StartedOn = startedOn;
            Elapsed = elapsed;
        }

        public string Name { get; private set; }
        public DateTime StartedOn { get; private set; }
        public TimeSpan Elapsed { get; private set; }
    }
}
