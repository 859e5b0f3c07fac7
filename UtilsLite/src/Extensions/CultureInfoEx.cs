using System;
using System.Globalization;

namespace UtilsLite.Extensions
{
    public static class CultureInfoEx
    {
        /// <summary>
        /// The first letter of the day's name in the culture, upper case (e.g. "M" for Monday in
        /// English, "L" for lunedì in Italian).
        /// </summary>
        public static string OneLetterDayOfWeek(this CultureInfo self, DayOfWeek dayOfWeek)
        {
            var name = self.DateTimeFormat.GetDayName(dayOfWeek);
            return name.Substring(0, 1).ToUpper(self);
        }
    }
}
