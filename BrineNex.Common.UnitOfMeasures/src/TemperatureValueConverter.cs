/*
 * Converts a metric temperature to US customary as a double or a decimal. It scales the value to
 * tenths, passes it through BusValueConverter.Temperature, and divides the result by 10.
 */
using System;


namespace BrineNex.Common.UnitOfMeasures
{
	////////////////////////////////////////////////////////

	public static class TemperatureValueConverter
	{
		////////////////////////////////////////////////////

		public static double ToUsCustomary(double presentationValue, bool approx = true, double step = 0.5)
		{
			// NB: PRESENTATIONVALUE NON DEVE MAI ESSERE INTERMINI!!
			int iPresentationValue = (int)(presentationValue*10);
			int s = (int)step * 10;

			// Example: 21.5 becomes 215, converts to 707, snaps to 705 with the default approx,
			// and returns 70.5.
			double result = BusValueConverter.Temperature.ToMeasurementSystem(iPresentationValue, eMeasurementSystem.UsCustomary, approx, s)/10.0;
			return result;
		}

		public static decimal ToUsCustomary(decimal presentationValue, bool approx = true, double step = 0.5)
		{
			return Convert.ToDecimal(ToUsCustomary(Convert.ToDouble(presentationValue),approx,step));
		}

		////////////////////////////////////////////////////
	}

	////////////////////////////////////////////////////////
}
