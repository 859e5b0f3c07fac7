using System;

namespace UtilsLite
{
    /// <summary>
    /// Numbers the days of the week from a chosen first day: with Monday first and start 0,
    /// Monday is 0 and Sunday is 6.
    /// </summary>
    public class DayOfWeekMapper
    {
        private readonly DayOfWeek m_firstDayOfWeek;
        private readonly int m_startValue;

        public DayOfWeekMapper(DayOfWeek firstDayOfWeek, int startValue = 0)
        {
            m_firstDayOfWeek = firstDayOfWeek;
            m_startValue = startValue;
        }

        public int MappedValue(DayOfWeek dayOfWeek)
        {
            return ((int)dayOfWeek - (int)m_firstDayOfWeek + 7) % 7 + m_startValue;
        }
    }
}
