/*
 * Converts DateTime values to and from counts of milliseconds (Int64) or seconds (Int32) since a
 * reference instant. Conversions to numbers first bring local times to UTC. Conversions back add
 * the count to the reference, so the result has the reference's Kind.
 */
using System;

namespace UtilsLite
{
    /// <summary>
    /// Turns instants into numbers counted from TimeReference (1970-01-01 UTC): milliseconds as
    /// Int64, seconds as Int32.
    /// </summary>
    public class DateTimeConverter
    {
        public static readonly DateTime DefaultReference = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static readonly DateTimeConverter Default = new DateTimeConverter(DefaultReference);

        private readonly DateTime m_timeReference;

        public DateTimeConverter(DateTime timeReference)
        {
            m_timeReference = timeReference;
        }

        public DateTime TimeReference
        {
            get { return m_timeReference; }
        }

        private TimeSpan _Since(DateTime dateTime)
        {
            // Only Local is converted, so an Unspecified value is treated as if it were already
            // UTC.
            var utc = dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : dateTime;
            return utc - m_timeReference;
        }

        public long ToInt64(DateTime dateTime)
        {
            // The cast truncates toward zero. For example, 1.5 s after the reference gives 1500,
            // and 0.9 ms before it gives 0.
            return (long)_Since(dateTime).TotalMilliseconds;
        }

        public int ToInt32(DateTime dateTime)
        {
            // Drops fractional seconds, so 1970-01-01 00:00:01.9 UTC gives 1 with the default
            // reference.
            return (int)_Since(dateTime).TotalSeconds;
        }

        public DateTime FromInt64(long milliseconds)
        {
            // The result's Kind is the reference's Kind, which is Utc for Default.
            return m_timeReference.AddMilliseconds(milliseconds);
        }

        public DateTime FromInt32(int seconds)
        {
            return m_timeReference.AddSeconds(seconds);
        }
    }
}
