/*
 * Converts integer power values between metric and US customary at a ratio of 3.4121. It rounds to
 * nearest using integer arithmetic and throws for any system other than Metric and UsCustomary.
 */
using System;

namespace BrineNex.Common.UnitOfMeasures
{
	////////////////////////////////////////////////////////

	public class PowerBusValueConverter : BusValueConverter
	{
		////////////////////////////////////////////////////

		protected override int _ToMeasurementSystem(int value, eMeasurementSystem system, bool approx, int? step)
		{
			switch (system)
			{
				case eMeasurementSystem.Metric:
					return value;

				case eMeasurementSystem.UsCustomary:
					return ToUsCustomary(value, approx);

				default:
					throw new ArgumentOutOfRangeException("system");
			}
		}

		protected override int _FromMeasurementSystem(int value, eMeasurementSystem system, bool approx, int? step)
		{
			switch (system)
			{
				case eMeasurementSystem.Metric:
					return value;

				case eMeasurementSystem.UsCustomary:
					return FromUsCustomary(value, approx);

				default:
					throw new ArgumentOutOfRangeException("system");
			}
		}

		////////////////////////////////////////////////////

		public static int ToUsCustomary(int value, bool approx)
		{
			// Adding 5000 before dividing by 10000 rounds half up for positive values: 100 gives
			// 3417100/10000 = 341. The product is an int, so value*34121 must stay within int
			// range.
			int result = (value * 34121 + 5000) / 10000;
			return result;
		}

		public static int FromUsCustomary(int value, bool approx = false)
		{
			// 17060 is about half of 34121, which gives the same rounding in reverse: 341 gives
			// 3427060/34121 = 100.
			int result = (value * 10000 + 17060) / 34121;
			return result;
		}

		////////////////////////////////////////////////////
	}

	////////////////////////////////////////////////////////
}
