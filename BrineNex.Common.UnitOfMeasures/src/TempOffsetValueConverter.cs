/*
 * Converts a temperature difference from metric to US customary as a double or a decimal. It
 * scales the value to tenths, passes it to BusValueConverter.TempOffset, and scales the result
 * back.
 */
using System;


namespace BrineNex.Common.UnitOfMeasures
{
	////////////////////////////////////////////////////////

	public static class TempOffsetValueConverter
	{
		////////////////////////////////////////////////////

		public static double ToUsCustomary(double presentationValue, bool approx = true, double step = 0.5)
		{
			// NB: PRESENTATIONVALUE NON DEVE MAI ESSERE INTERMINI!!
			int iPresentationValue = (int)(presentationValue * 10);
			int s = (int)step * 10;

			// Example: 2.0 becomes 20, converts to 36, snaps to 35 with approx, and returns 3.5.
			// Tenths are truncated, so 2.07 is handled as 2.0.
			double result = BusValueConverter.TempOffset.ToMeasurementSystem(iPresentationValue, eMeasurementSystem.UsCustomary, approx, s) / 10.0;
			return result;
		}

		public static decimal ToUsCustomary(decimal presentationValue, bool approx = true, double step = 0.5)
		{
			return Convert.ToDecimal(ToUsCustomary(Convert.ToDouble(presentationValue), approx, step));
		}

		////////////////////////////////////////////////////
	}

	////////////////////////////////////////////////////////
}
