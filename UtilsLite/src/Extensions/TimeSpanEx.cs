using System;

namespace UtilsLite.Extensions
{
    public static class TimeSpanEx
    {
        /// <summary>
        /// Hours and minutes, e.g. "07:30".
        /// </summary>
        public static string ToShortTimeString(this TimeSpan self)
        {
            return self.ToString(@"hh\:mm");
        }

        /// <summary>
        /// The time of day in the culture's short time pattern, e.g. "07:30" or "7:30 AM".
        /// </summary>
        public static string ToShortTimeString(this TimeSpan self, IFormatProvider culture)
        {
            return DateTime.Today.Add(self).ToString("t", culture);
        }

        public static TimeSpan RoundToHours(this TimeSpan self)
        {
            return TimeSpan.FromHours(Math.Round(self.TotalHours, MidpointRounding.AwayFromZero));
        }

        public static TimeSpan RoundToSeconds(this TimeSpan self)
        {
            return TimeSpan.FromSeconds(Math.Round(self.TotalSeconds, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Rounds to a whole multiple of minutesStep minutes (a step of 0 counts as 1).
        /// </summary>
        public static TimeSpan RoundToMinutes(this TimeSpan self, int minutesStep, eRoundMode mode)
        {
            var step = Math.Max(1, minutesStep);
            return TimeSpan.FromMinutes(_Round(self.TotalMinutes / step, mode) * step);
        }

        /// <summary>
        /// Gives the whole milliseconds of the time span to roundFunc and returns its answer.
        /// </summary>
        public static TimeSpan RoundToMilliseconds(this TimeSpan self, Func<int, int> roundFunc)
        {
            return TimeSpan.FromMilliseconds(roundFunc((int)self.TotalMilliseconds));
        }

        /// <summary>
        /// Rounds to a whole multiple of step milliseconds (a step of 0 counts as 1).
        /// </summary>
        public static TimeSpan RoundToMilliseconds(this TimeSpan self, int step, eRoundMode mode)
        {
            var s = Math.Max(1, step);
            return TimeSpan.FromMilliseconds(_Round(self.TotalMilliseconds / s, mode) * s);
        }

        private static double _Round(double value, eRoundMode mode)
        {
            switch (mode)
            {
                case eRoundMode.Floor: return Math.Floor(value);
                case eRoundMode.Ceiling: return Math.Ceiling(value);
                default: return Math.Round(value, MidpointRounding.AwayFromZero);
            }
        }
    }
}
