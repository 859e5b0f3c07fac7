using System;

namespace UtilsLite
{
    /// <summary>
    /// A value with the time it refers to, e.g. one point of a consumption sequence.
    /// </summary>
    public class HistoricValue<T> : IHistoricValue<T>
    {
        public HistoricValue(DateTime timestamp, T value)
        {
            Timestamp = timestamp;
            Value = value;
        }

        public DateTime Timestamp { get; private set; }

        public T Value { get; private set; }
    }
}
