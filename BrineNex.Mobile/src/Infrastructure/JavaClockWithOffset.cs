/*
 * Wraps a JavaClock and shifts both its UTC and local readings by a fixed offset. For example, a
 * one hour offset makes both values read one hour ahead.
 */
using System;
using UtilsLite;
using UtilsLite.Droid;

namespace BrineNex.Mobile.Infrastructure
{
    public class JavaClockWithOffset : IClock
    {
        private readonly TimeSpan m_offset;
        private readonly JavaClock m_clock = new JavaClock();

        public JavaClockWithOffset(TimeSpan offset)
        {
            m_offset = offset;
        }

        public DateTime UtcNow => m_clock.UtcNow.Add(m_offset);

        public DateTime Now => m_clock.Now.Add(m_offset);
    }
}
