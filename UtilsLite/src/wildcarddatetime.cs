/*
 * Pairs a WildcardDate with a time of day in [0, 24h), describing a recurring moment.
 * FromAbsoluteDateTime splits a DateTime into its recurring date and its time; Equals and
 * GetHashCode combine both parts, comparing dates through WildcardDate's == operator.
 */
using System;
using UtilsLite.Diagnostics;

namespace UtilsLite
{
    public class WildcardDateTime
    {
        public WildcardDateTime(WildcardDate date, TimeSpan timeOfDay)
        {
            Check.That<PreCondition>().WithId("710102000210").IsNotNull(date);
            // The upper bound is exclusive, so a span of exactly one day is rejected.
            Check.That<PreCondition>().WithId("710102000211").IsTrue(timeOfDay >= TimeSpan.Zero && timeOfDay < TimeSpan.FromDays(1));

            m_date = date;
            m_timeOfDay = timeOfDay;
        }

        public TimeSpan TimeOfDay
        {
            get { return m_timeOfDay; }
        }

        public WildcardDate Date
        {
            get { return m_date; }
        }

        public static WildcardDateTime FromAbsoluteDateTime(DateTime absDateTime)
        {
            return new WildcardDateTime
            (
                WildcardDate.FromAbsoluteDate(absDateTime),
                absDateTime.TimeOfDay
            );
        }

        /// <summary>
        /// The time added is this argument, checked against the same range as the constructor; the
        /// instance's own TimeOfDay takes no part.
        /// </summary>
        public DateTime ToAbsoluteDateTime(int year, TimeSpan timeOfDay)
        {
            Check.That<PreCondition>().WithId("710102000212").IsTrue(timeOfDay >= TimeSpan.Zero && timeOfDay < TimeSpan.FromDays(1));
            return
            (
                Date.ToAbsoluteDate(year).Add(timeOfDay)
            );
        }

        public override bool Equals(object obj)
        {
            var wcDateTime = obj as WildcardDateTime;

            if (wcDateTime == null)
            {
                return false;
            }

            // WildcardDate's == handles null dates before calling Equals.
            return Date == wcDateTime.Date && TimeOfDay == wcDateTime.TimeOfDay;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((17 * 397) ^ Date.GetHashCode()) * 397 ^ TimeOfDay.GetHashCode();
            }
        }

        public override string ToString()
        {
            // The null-conditional turns a null Date into an empty date part.
            return Date?.ToString() + " " + TimeOfDay;
        }

        public static bool operator == (WildcardDateTime first, WildcardDateTime second)
        {
            // Same null rules as WildcardDate's operators: two nulls are equal, one null is
            // unequal, and Equals runs only on two objects.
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

        public static bool operator != (WildcardDateTime first, WildcardDateTime second)
        {
            return !(first == second);
        }

        private readonly WildcardDate m_date;
        private readonly TimeSpan m_timeOfDay;
    }
}
