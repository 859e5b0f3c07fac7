/*
 * Converts integer temperatures in tenths of a degree between metric and US customary. It applies
 * 9/5 plus an offset of 320 and, when approx is set, snaps to multiples of 5. Any system other
 * than Metric and UsCustomary throws.
 */
using System;

namespace BrineNex.Common.UnitOfMeasures
{
	////////////////////////////////////////////////////////

	public class TemperatureBusValueConverter : BusValueConverter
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
			// 32767 and 32768 pass through unconverted in both directions, in addition to the int
			// extremes filtered by the base class.
			if (value == 32767 || value == 32768)
			{
				return value;
			}

			// This is computed in double and then truncated by the cast: 215 gives 387 + 320 =
			// 707, which approx snaps to 705, while 200 gives exactly 680.
			double r = 9.0 * value / 5;
			int result = (int)(320 + r);
			if (approx)
			{
				result = ApproximateRawValue(result, 5);
			}


			return result;
		}

		public static int FromUsCustomary(int value, bool approx = false)
		{
			if (value == 32767 || value == 32768)
			{
				return value;
			}

			// Integer arithmetic truncates toward zero: 680 gives 360*5/9 = 200.
			int r = (value - 320) * 5/ 9;
			if (approx)
			{
				r = ApproximateRawValue(r, 5);
			}
			return r;
		}

		////////////////////////////////////////////////////
	}

	////////////////////////////////////////////////////////
}
