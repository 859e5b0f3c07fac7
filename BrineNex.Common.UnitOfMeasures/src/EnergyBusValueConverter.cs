/*
 * Converts integer energy values between metric and US customary at a ratio of 34121420 per
 * 10000000. It dispatches on the system and throws for any system other than those two.
 */
using System;

namespace BrineNex.Common.UnitOfMeasures
{
	////////////////////////////////////////////////////////

	public class EnergyBusValueConverter : BusValueConverter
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
			var converted = 0;
			var correction = 0;
			do
			{
				// The value is processed in chunks so that value*3412 in the final step stays
				// within int range. Each 100000 slice adds 341214 and adds 20 to the correction
				// used in the last division. Example: 250000 adds 341214 twice, then
				// (50000*3412+40)/1000 = 170600, for a total of 853028.
				if (value > 10000000)
				{
					value = value - 10000000;
					converted = converted + 34121420;
				}
				else if (value > 100000)
				{
					value = value - 100000;
					converted = converted + 341214;
					correction = correction + 20;
				}
				else
				{
					converted = converted + (value * 3412 + correction) / 1000;
					value = 0;
				}
			} while (value > 0);

			return converted;
		}

		public static int FromUsCustomary(int value, bool approx = false)
		{
			var converted = 0;
			var correction = 0;
			do
			{
				// The inverse works the same way. Each 341214 slice yields 100000, and the
				// accumulated correction is subtracted before dividing by 3412. A remainder whose
				// scaled value does not exceed the correction adds nothing. Example: 3412 becomes
				// 1000.
				if (value > 34121420)
				{
					value = value - 34121420;
					converted = converted + 10000000;
				}
				else if (value > 341214)
				{
					value = value - 341214;
					converted = converted + 100000;
					correction = correction + 20;
				}
				else
				{
					if (value * 1000 > correction)
					{
						converted += (value * 1000 - correction) / 3412;
					}
					value = 0;
				}
			} while (value > 0);

			return converted;
		}
	}

	////////////////////////////////////////////////////////
}
