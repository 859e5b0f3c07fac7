/*
 * Converts integer pressure values between metric and US customary with the factor 10000/689. It
 * rounds to nearest in integer arithmetic and throws for any system other than Metric and
 * UsCustomary.
 */
using System;

namespace BrineNex.Common.UnitOfMeasures
{
	////////////////////////////////////////////////////////

	public class PressureBusValueConverter : BusValueConverter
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
			// 344 is half of 689 rounded down, so the division rounds to nearest: 100 gives
			// 1000344/689 = 1451.
			int result = (value * 10000 + 344) / 689;
			return result;
		}

		public static int FromUsCustomary(int value, bool approx = false)
		{
			// The reverse rounds by adding 5000 before dividing by 10000: 1451 gives 1004739/10000
			// = 100, so in this case the round trip returns the starting value.
			int result = (value * 689 + 5000) / 10000;
			return result;
		}

		////////////////////////////////////////////////////
	}

	////////////////////////////////////////////////////////
}
