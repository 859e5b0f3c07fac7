/*
 * Describes a recurring date as a weekday's numbered or last occurrence within a month, with no
 * year. ToAbsoluteDate resolves it for a given year by walking that month day by day.
 * FromAbsoluteDate goes the other way: a date whose weekday recurs later in the month is counted
 * back to the 1st, and one whose weekday does not is marked Last. Equality, hashing and the
 * operators compare weekday, occurrence and month only.
 */
using System;
using System.Globalization;
using System.Text;
using UtilsLite.Diagnostics;

namespace UtilsLite
{
    public class WildcardDate
    {
        public WildcardDate(DayOfWeek dayOfWeek, eDayOfWeekOccurrence occurrence, byte month)
        {
            Check.That<PreCondition>().WithId("710102000207").IsTrue(EnumHelper<DayOfWeek>.Contains(dayOfWeek));
            Check.That<PreCondition>().WithId("710102000208").IsTrue(EnumHelper<eDayOfWeekOccurrence>.Contains(occurrence));
            Check.That<PreCondition>().WithId("710102000209").IsTrue(month >= 1 && month <= 12);
            m_dayOfWeek = dayOfWeek;
            m_occurrence = occurrence;
            m_month = month;
        }

        public DayOfWeek DayOfWeek
        {
            get { return m_dayOfWeek; }
        }

        public eDayOfWeekOccurrence Occurrence
        {
            get { return m_occurrence; }
        }

        public byte Month
        {
            get { return m_month; }
        }

        public DateTime ToAbsoluteDate(int year)
        {
            var date = new DateTime(year, m_month, 1);
            DateTime resultDate = date;
            int occurrence = 0;

            // Every matching weekday bumps the count and is remembered; if the count never reaches
            // the occurrence's numeric value, the loop runs past the month's end and the last
            // matching weekday is returned.
            for (; date.Month == m_month; date = date.AddDays(1))
            {
                if (date.DayOfWeek == m_dayOfWeek)
                {
                    ++occurrence;
                    resultDate = date;
                }

                if (occurrence == (byte) m_occurrence)
                {
                    resultDate = date;

                    break;
                }
            }

            return resultDate;
        }

        public static WildcardDate FromAbsoluteDate(DateTime date)
        {
            var dayOfWeek = date.DayOfWeek;
            byte month = (byte)date.Month;
            bool last = true;

            // Looks for the same weekday later in the month; finding one means this date is not
            // that weekday's last appearance.
            for (var i = date.AddDays(1); i.Month == month; i = i.AddDays(1))
            {
                if (dayOfWeek == i.DayOfWeek)
                {
                    last = false;

                    break;
                }
            }

            if (!last)
            {
                int occurrence = 0;

                // Counts matching weekdays from this date back to the 1st inclusive: in a 31-day
                // month starting on a Friday, the 15th counts the 1st, 8th and 15th, giving 3.
                for (var i = date; i.Month == month; i = i.AddDays(-1))
                {
                    if (dayOfWeek == i.DayOfWeek)
                    {
                        ++occurrence;
                    }
                }

                // The count becomes the enum value directly, and ToAbsoluteDate compares against
                // the same numeric value, so the two directions agree.
                return
                (
                    new WildcardDate(date.DayOfWeek, (eDayOfWeekOccurrence)((byte)occurrence), month)
                );
            }
            else
            {
                // A date with no later same weekday is stored as Last rather than by count, so the
                // 29th of that example month gives Last, not 5.
                return
                (
                    new WildcardDate(date.DayOfWeek, eDayOfWeekOccurrence.Last, month)
                );
            }
        }

        public override bool Equals(object obj)
        {
            var wcDate = obj as WildcardDate;

            if (wcDate == null)
            {
                return false;
            }

            if (DayOfWeek != wcDate.DayOfWeek)
            {
                return false;
            }

            if (Occurrence != wcDate.Occurrence)
            {
                return false;
            }

            if (Month != wcDate.Month)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (((17 * 397) ^ (DayOfWeek.GetHashCode())) * 397 ^ Occurrence.GetHashCode()) * 397 ^ Month.GetHashCode();
            }
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append(Occurrence);
            builder.Append(' ');
            builder.Append(DayOfWeek);
            builder.Append(" of ");
                        // The month name follows the current culture, while occurrence and weekday
                        // print as enum names.
                        var monthName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(m_month);
            builder.Append(monthName);

            return
            (
                builder.ToString()
            );
        }

        public static bool operator == (WildcardDate first, WildcardDate second)
        {
            // Two nulls are equal, one null against an object is unequal, and Equals runs only
            // when both sides are non-null.
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            if (ReferenceEquals(first, null))
            {
                return false;
            }

            if (ReferenceEquals(second, null))
            {
                return false;
            }

            return first.Equals(second);
        }

        public static bool operator != (WildcardDate first, WildcardDate second)
        {
            return !(first == second);
        }

        private readonly System.DayOfWeek m_dayOfWeek;
        private readonly eDayOfWeekOccurrence m_occurrence;
        private readonly byte m_month;
    }
}
