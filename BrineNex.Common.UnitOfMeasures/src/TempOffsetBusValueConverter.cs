/*
 * Converts integer temperature differences between metric and US customary by the 9/5 factor
 * alone, with no offset added, unlike TemperatureBusValueConverter. When approx is set, it snaps
 * the result to a multiple of 5.
 */
using System;
using UtilsLite.Extensions;


namespace BrineNex.Common.UnitOfMeasures
{
	////////////////////////////////////////////////////////

	public class TempOffsetBusValueConverter : BusValueConverter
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
			// Integer division truncates toward zero before snapping: 27 gives 243/5 = 48, which
			// approx turns into 50.
			int r = 9*value/5;
			if (approx)
			{
				r = ApproximateRawValue(r, 5);
			}
			return r;
		}

		public static int FromUsCustomary(int value, bool approx = false)
		{
			// 50 gives 250/9 = 27, which approx turns into 25, so a round trip with approx need
			// not return the starting value.
			int r = value * 5 / 9;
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
