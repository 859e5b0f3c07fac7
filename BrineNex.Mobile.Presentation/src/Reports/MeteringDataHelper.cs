/*
 * Rounds report values with precision that depends on magnitude: from 10 up to whole numbers, from
 * 1 to two decimals, from 0.1 to one decimal, from 0.01 to two decimals, and from 0.001 straight
 * to 0.01. Anything smaller, including zero and negatives, gives 0, and the decimal overload goes
 * through double.
 */
using UtilsLite;

namespace BrineNex.Mobile.Presentation.Reports
{
	public static class MeteringDataHelper
	{
		public static decimal Round(decimal value)
		{
			return (decimal)Round((double)value);
		}

		public static double Round(double value)
		{
			double result = 0.0;

			if (value >= 10.0)
				result = MathEx.RoundWithPrecision(value, 0, eRoundMode.Nearest);

			if (value < 10.0 && value >= 1.0)
				result = MathEx.RoundWithPrecision(value, 2, eRoundMode.Nearest);

			if (value < 1.0 && value >= 0.1)
				result = MathEx.RoundWithPrecision(value, 1, eRoundMode.Nearest);

			if (value < 0.1 && value >= 0.01)
				result = MathEx.RoundWithPrecision(value, 2, eRoundMode.Nearest);

			if (value < 0.01 && value >= 0.001)
				result = 0.01;

			return result;
		}
	}
}
