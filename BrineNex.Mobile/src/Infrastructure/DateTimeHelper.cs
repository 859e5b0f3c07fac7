/*
 * Formats a DateTime as a zero-padded month/day or time string by taking the current thread
 * culture's short date or short time pattern and rewriting it, instead of using fixed formats.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;

namespace BrineNex.Mobile.Infrastructure
{
    public static  class DateTimeHelper
    {
        /// <summary>
        /// Example: a short date pattern like "M/d/yyyy" loses its y's to become "M/d/", loses the
        /// trailing separator to become "M/d", then is padded to "MM/dd", so 5 March formats as
        /// "03/05".
        /// </summary>
        public static  string ToMonthDay( this DateTime datetime)
        {

            string shortDatePattern = new CultureInfo(Thread.CurrentThread.CurrentCulture.Name)
                                              .DateTimeFormat.ShortDatePattern;

            shortDatePattern= shortDatePattern.Replace("Y","").Replace("y","");
            // The regex strips only one non-alphanumeric character at each end, the separator that
            // was next to the removed year, as in "yyyy-MM-dd" to "-MM-dd" to "MM-dd".
            shortDatePattern = new Regex(@"^[^a-zA-Z0-9]|[^a-zA-Z0-9]$").Replace(shortDatePattern, "");

            // Padding is skipped when the doubled form already exists, so "dd" is never turned
            // into "dddd".
            if (!shortDatePattern.Contains("dd"))
            {
                shortDatePattern = shortDatePattern.Replace("d", "dd");
            }

            if (!shortDatePattern.Contains("MM"))
            {
                shortDatePattern = shortDatePattern.Replace("M", "MM");
            }

            var str = datetime.ToString(shortDatePattern);
            return str;
        }

        /// <summary>
        /// Example: a pattern like "h:mm tt" already has "mm" and has no "H", so only "h" is
        /// doubled, giving "hh:mm tt" and "03:07 PM".
        /// </summary>
        public static  string ToTime(this DateTime datetime)
        {

            var shortTimePattern = new CultureInfo(Thread.CurrentThread.CurrentCulture.Name)
                                              .DateTimeFormat.ShortTimePattern;

            if (!shortTimePattern.Contains("mm"))
            {
                shortTimePattern = shortTimePattern.Replace("m", "mm");
            }
            if (!shortTimePattern.Contains("HH"))
            {
                shortTimePattern = shortTimePattern.Replace("H", "HH");
            }

            // All three checks run, so a pattern using both H and h gets both padded.
            if (!shortTimePattern.Contains("hh"))
            {
                shortTimePattern = shortTimePattern.Replace("h", "hh");
            }

            var str = datetime.ToString(shortTimePattern);
            return str;
        }
    }
}
