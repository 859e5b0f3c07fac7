/*
 * Numeric helpers for relative difference, digit counting and rounding. RoundWithPrecision counts
 * the value's integer digits, spends the rest of the precision on decimals, then dispatches to
 * Math.Round or to the local Floor and Ceiling, which scale by powers of ten.
 */
using System;
using System.Globalization;
using UtilsLite.Diagnostics;

namespace UtilsLite
{
    public static class MathEx
    {
        /// <summary>
        /// Returns the difference divided by the larger of the two magnitudes, so 10 and 8 give
        /// 2 / 10 = 0.2, as do -10 and -8. Both values below the tolerance in magnitude count as
        /// equal and return zero.
        /// </summary>
        public static double RelativeDifference(double x, double y)
        {
            if ((Math.Abs(x) < ms_tolerance) && (Math.Abs(Math.Abs(y)) < ms_tolerance))
            {
                return 0;
            }

            return Math.Abs(x - y) / Math.Max(Math.Abs(x), Math.Abs(y));
        }

        public static double PercentageRelativeDifference(double x, double y)
        {
            return RelativeDifference(x, y) * 100;
        }

        public static int IntegerDigits(double value)
        {
            // Counts characters before the decimal point of the invariant text, so 123.45 gives 3;
            // a lone leading zero is not counted, so 0.5 gives 0, and 42, with no point, gives its
            // length 2.
            string str = Math.Abs(value).ToString
            (
                CultureInfo.InvariantCulture
            );
            int pos = str.IndexOf
            (
                CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator,
                StringComparison.Ordinal
            );

            if (pos == -1)
            {
                return
                (
                    str.Length
                );
            }
            else if ((pos == 1) && (int.Parse(str.Substring(0, pos)) == 0))
            {
                pos--;
            }

            return pos;
        }

        public static double Ceiling(double value, int decimals)
        {
            Check.That<PreCondition>().WithId("710102000137").IsTrue(decimals >= 0);
            // Scaling makes the cut an integer boundary: 1.231 with 2 decimals becomes 123.1,
            // ceils to 124 and divides back to 1.24; the final Math.Round trims binary noise from
            // the division.
            var shift = Math.Pow(10, decimals);

            return Math.Round(Math.Ceiling(value * shift) / shift, decimals);
        }

        public static double Floor(double value, int decimals)
        {
            Check.That<PreCondition>().WithId("710102000138").IsTrue(decimals >= 0);
            var shift = Math.Pow(10, decimals);

            return Math.Round(Math.Floor(value * shift) / shift, decimals);
        }

        public static double RoundWithPrecision(double value, int precision, eRoundMode mode)
        {
            Check.That<PreCondition>().WithId("710102000139").IsTrue(precision >= 0);

            int intDigits = IntegerDigits(value);
            // Example: 123.456 at precision 5 has 3 integer digits and keeps 2 decimals, so
            // Nearest gives 123.46; when the integer digits exceed the precision, decimals clamps
            // to 0.
            int decimals = precision - intDigits;
            decimals = decimals < 0 ? 0 : decimals;

            switch (mode)
            {
                case eRoundMode.Nearest: return Math.Round(value, decimals);
                case eRoundMode.Floor: return Floor(value, decimals);
                case eRoundMode.Ceiling: return Ceiling(value, decimals);
                default: throw new ArgumentOutOfRangeException("mode");
            }
        }

        private static readonly double ms_tolerance = Math.Pow(10, -32);
    }
}
