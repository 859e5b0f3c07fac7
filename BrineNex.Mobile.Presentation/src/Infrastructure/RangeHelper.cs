/*
 * Extension methods that convert a Range between numeric types. Each one asserts the source is not
 * null, converts the lower and upper bounds one at a time and builds a new Range of the target
 * type.
 */
using System;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Collections;


namespace BrineNex.Mobile.Presentation.Infrastructure
{
	public static class RangeHelper
	{
		public static Range<decimal> ToDecimal(this Range<double> self)
		{
			Check.That<Assertion>().WithId("200701171430").IsNotNull(self);
			// Convert.ToDecimal throws OverflowException when a bound is NaN, infinite or beyond
			// the decimal range.
			var lowerBound = Convert.ToDecimal(self.LowerBound);
			var upperBound = Convert.ToDecimal(self.UpperBound);
			var result = new Range<decimal>(lowerBound, upperBound);
			return result;
		}

		public static Range<decimal> ToDecimal(this Range<int> range)
		{
			Check.That<Assertion>().WithId("200701171430").IsNotNull(range);
			var lowerBound = Convert.ToDecimal(range.LowerBound);
			var upperBound = Convert.ToDecimal(range.UpperBound);
			var result = new Range<decimal>(lowerBound, upperBound);
			return result;
		}

		public static Range<decimal> ToDecimal(this Range<float> range)
		{
			Check.That<Assertion>().WithId("200701171430").IsNotNull(range);
			// Convert.ToDecimal keeps at most seven significant digits of a float, so a bound of
			// 0.1f becomes 0.1.
			var lowerBound = Convert.ToDecimal(range.LowerBound);
			var upperBound = Convert.ToDecimal(range.UpperBound);
			var result = new Range<decimal>(lowerBound, upperBound);
			return result;
		}

		public static Range<float> ToFloat(this Range<decimal> self)
		{
			Check.That<Assertion>().WithId("200701171430").IsNotNull(self);
			var lowerBound = (float)(decimal)self.LowerBound;
			var upperBound = (float)(decimal)self.UpperBound;
			var result = new Range<float>(lowerBound, upperBound);
			return result;
		}

		public static Range<float> ToFloat(this Range<double> self)
		{
			Check.That<Assertion>().WithId("200701171430").IsNotNull(self);
			// Narrowing to float rounds to about seven significant digits and turns bounds beyond
			// float range into infinity.
			var lowerBound = (float)self.LowerBound;
			var upperBound = (float)self.UpperBound;
			var result = new Range<float>(lowerBound, upperBound);
			return result;
		}

		public static Range<float> ToFloat(this Range<int> self)
		{
			Check.That<Assertion>().WithId("200701171430").IsNotNull(self);
			// The implicit int-to-float conversion loses precision past 2^24, so 16777217 becomes
			// 16777216.
			float lowerBound = self.LowerBound;
			float upperBound = self.UpperBound;
			var result = new Range<float>(lowerBound, upperBound);
			return result;
		}
	}
}
