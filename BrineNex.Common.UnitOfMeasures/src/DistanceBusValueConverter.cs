/*
 * Converts integer distance values between the controller's metric form and US customary by the
 * fixed factor 3.2808, rounding to the nearest integer. Metric passes through unchanged, and any
 * other system throws. The base class catches the int.MaxValue and int.MinValue sentinels before
 * these overrides run.
 */
using System;

namespace BrineNex.Common.UnitOfMeasures
{
	////////////////////////////////////////////////////////

	public class DistanceBusValueConverter : BusValueConverter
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
					// IMP and UNKNOWN reach this branch, so they throw instead of converting.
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
			// Holds the hundreds and the remainder of the result for the approx branch.
			int[] parts = new int[2];
			// Multiplies by 3.2808 rounded to nearest: 1000 gives (32808000+5000)/10000 = 3281.
			int result = (int)(((long)value * 32808 + 5000) / 10000);

			// With approx the result is rounded to the nearest hundred, halves up: 3281 becomes
			// 3300.
			if (approx)
			{
				parts[0] = result / 100;
				parts[1] = result % 100;

				if (parts[1] >= 50)
				{
					result = (parts[0] + 1) * 100;
				}
				else
				{
					result = parts[0] * 100;
				}
			}

			return result;
		}

		public static int FromUsCustomary(int value, bool approx = false)
		{
			// Adding 16404, half of 32808, rounds the division to nearest: 3281 gives 1000.
			int result = (int)(((long)value * 10000 + 16404) / 32808);
			// Only nearest-integer rounding happens in this direction, so a value approximated to
			// 3300 comes back as (33000000+16404)/32808 = 1006, not 1000.
			return result;
		}

		////////////////////////////////////////////////////
	}

	////////////////////////////////////////////////////////
}
