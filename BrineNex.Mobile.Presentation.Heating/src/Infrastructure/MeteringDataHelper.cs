/*
 * Rounds and formats metering values for display, both energy (in kWh or a converted gas unit) and
 * currency. The numeric helpers choose a precision from the value's magnitude and return decimals.
 * The string extensions apply matching bands as invariant-culture format strings, so the separator
 * is always a dot.
 */
using System;
using System.Globalization;
using BrineNex.Common.UnitOfMeasures;
using UtilsLite;

namespace BrineNex.Mobile.Presentation.Heating.Infrastructure
{
	public static class MeteringDataHelper
	{
	    private const string k_valueNotDefined = "--";
	    
		public static decimal RoundKwh(decimal value) => (decimal)_RoundKwh((double)value);
		/// <summary>
		/// The bands are tested one after another and at most one matches. At or above 10 the
		/// precision is 0, in [1,10) it is 2, in [0.1,1) it is 1 and in [0.01,0.1) it is 2. For
		/// example 0.005 becomes 0.01, and anything below 0.001, including negatives, stays 0.0.
		/// </summary>
		private static double _RoundKwh(double value)
		{
			double result = 0.0;
			if (value >= 10) result = MathEx.RoundWithPrecision(value, 0, default(eRoundMode));
			if (value < 10.0 && value >= 1.0) result = MathEx.RoundWithPrecision(value, 2, default(eRoundMode));
			if (value < 1.0 && value >= 0.1) result = MathEx.RoundWithPrecision(value, 1, default(eRoundMode));
			if (value < 0.1 && value >= 0.01) result = MathEx.RoundWithPrecision(value, 2, default(eRoundMode));
			if (value < 0.01 && value >= 0.001) result = 0.01;
			return result;
		}

	    /// <summary>
	    /// Converts from kWh first, then applies the kWh magnitude bands to the converted number
	    /// for every listed unit. Any other enum value throws ArgumentOutOfRangeException.
	    /// </summary>
	    public static decimal RoundGasEnergyUnit(decimal valueInKwh, eGasEnergyUnit unit, IEnergyConverter converter)
		{
			var value = Convert.ToDouble(valueInKwh);
			var valueConverted = converter.Convert(eGasEnergyUnit.kWh, unit, value);

			switch (unit)
			{
				case eGasEnergyUnit.kWh:
					return (decimal)_RoundKwh(valueConverted);
				case eGasEnergyUnit.m3:
				case eGasEnergyUnit.Liter:
				case eGasEnergyUnit.Smc:
				case eGasEnergyUnit.GigaJoule:
				case eGasEnergyUnit.Gallons:
				case eGasEnergyUnit.Therm:
				case eGasEnergyUnit.MegaBtu:
					return (decimal)_RoundKwh(valueConverted);
				default:
					throw new ArgumentOutOfRangeException(nameof(unit));
			}
		}

		public static decimal KwhToGasEnergyUnit(decimal valueInKwh, eGasEnergyUnit unit, IEnergyConverter converter) 
            => KwhToGasEnergyUnit( Convert.ToDouble( valueInKwh ), unit, converter );

        /// <summary>
        /// Converts only and does no rounding. The cast back to decimal throws OverflowException if
        /// the converter returns NaN or a value beyond decimal range.
        /// </summary>
        public static decimal KwhToGasEnergyUnit(double valueInKwh, eGasEnergyUnit unit, IEnergyConverter converter)
        {
            var value = valueInKwh;
            return (decimal)converter.Convert( eGasEnergyUnit.kWh, unit, value );
        }

        /// <summary>
        /// Questo metodo effettua un round sulla base della quantità.
        /// </summary>
        public static string ToKwhRoundedString(this decimal value)
        {
            // Uses the same bands as the numeric kWh rounding, but as format strings. Values of 10
            // and above, and anything below 0.001, fall through to F0, so 0.0005 prints "0".
            if (value < 10 && value >= 1) return value.ToString("F2", CultureInfo.InvariantCulture);
            if (value < 1 && value >= 0.1m) return value.ToString("F1", CultureInfo.InvariantCulture);
            if (value < 0.1m && value >= 0.01m) return value.ToString("F2", CultureInfo.InvariantCulture);
            if (value < 0.01m && value >= 0.001m) return "0.01";
            return value.ToString("F0", CultureInfo.InvariantCulture);
            
        }

        public static decimal RoundCurrency(decimal value) => (decimal) _RoundCurrency((double) value);
        /// <summary>
        /// Above 9.95 rounds to a whole number, from 0.1 to 9.95 to one decimal, and below 0.1
        /// returns 0. Math.Round defaults to banker's rounding, so 0.25 becomes 0.2.
        /// </summary>
        private static double _RoundCurrency(double value)
        {
            double result = 0.0;
            if (value > 9.95) result = Math.Round(value, 0);
            if (value <= 9.95 && value >= 0.1) result = Math.Round(value, 1);
     
            return result;
        }

        /// <summary>
        /// Questo metodo effettua un round sulla base della quantità.
        /// </summary>
        public static string ToCurrencyRoundedString(this decimal value)
        {
            if (value > 9.95m) return value.ToString("F0", CultureInfo.InvariantCulture);
            if (value <= 9.95m && value >= 0.1m) return value.ToString("F1", CultureInfo.InvariantCulture);
            // Reached only below 0.1, including negatives: zero prints "0.0" and other values get
            // two decimals.
            return value.ToString(value == 0 ? "F1" : "F2", CultureInfo.InvariantCulture);
        }

	    public static string CurrencyFormatted(decimal currency)
	    {
	        // Any amount below 0.0000001, including zero and negatives, shows the placeholder.
	        if (currency - 0.0m < 0.0000001m)
	            return k_valueNotDefined;

	        if (currency < 9.95m && currency >= 0.1m)
	            return currency.ToString("F2", CultureInfo.InvariantCulture);

	        // Falls back to the decimal's own scale, so 12.50m prints "12.50".
	        return currency.ToString(CultureInfo.InvariantCulture);
	    }
	}
}
