/*
 * Holds one UTC instant that moves only when told to. WithUtcNow and Adjust both change this
 * instance and return it, so calls can be chained.
 */
using System;

namespace UtilsLite
{
    /// <summary>
    /// A clock that shows the time it is given, for tests and demos.
    /// </summary>
    public class MockClock : IMockClock
    {
        private DateTime m_utcNow;

        public MockClock()
            : this(DateTime.UtcNow)
        {
        }

        public MockClock(DateTime utcNow)
        {
            // Local and Unspecified inputs are both taken as local time and converted to UTC.
            m_utcNow = utcNow.ToUniversalTime();
        }

        public DateTime UtcNow
        {
            get { return m_utcNow; }
        }

        public DateTime Now
        {
            get { return m_utcNow.ToLocalTime(); }
        }

        public MockClock WithUtcNow(DateTime utcNow)
        {
            m_utcNow = utcNow.ToUniversalTime();
            return this;
        }

        public MockClock Adjust(TimeSpan timeSpan)
        {
            m_utcNow = m_utcNow.Add(timeSpan);
            return this;
        }
    }
}
