/*
 * Turns temperatures into culture-formatted text with an optional unit suffix. Each method reads
 * the system culture from the lazily injected environment and formats with the numeric "N"
 * pattern. For one brand it then replaces dots with commas before appending the label. The double
 * overloads cast to decimal and forward to the decimal versions.
 */
using System;
using UtilsLite.Diagnostics;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Presentation.Infrastructure
{
	public static class TemperatureFormatter
	{
		public static readonly LazyInjectable<IAppEnvironment> AppEnvironment = new LazyInjectable<IAppEnvironment>();
		public static readonly LazyInjectable<IAppSettings> AppSettings = new LazyInjectable<IAppSettings>();

		public enum DecimalFormat
		{
			Integer = 0,
			Decimal = 1,
			Centesimal = 2
		};

		public static string FormatTemperature(this double value, int decimals = 1, string unitLabel = "°")
		{
			// Casting a NaN or infinite double to decimal throws OverflowException before any
			// formatting happens.
			return FormatTemperature((decimal)value, decimals, unitLabel);
		}

		public static string FormatTemperatureCompact(this double value, string unitLabel = "°")
		{
			return FormatTemperatureCompact((decimal)value, unitLabel);
		}

		public static string FormatTemperature(this decimal value, int decimals = 1, string unitLabel = "°", bool showPlus = false)
		{
			// Only zero or one decimal is accepted. With en-US, 21.46m and decimals 1 give
			// "21.5°".
			Check.That<PreCondition>().WithId("191030161029").IsTrue(decimals == 0 || decimals == 1);

			var culture = AppEnvironment.Value.SystemCulture;
			var format = string.Format("N{0}", decimals);
			var result = value.ToString(format, culture);

			// The replacement runs before the label is appended, so a dot inside unitLabel is left
			// untouched.
			if (AppSettings.Value.Brand == eBrand.ObvalioAzureSyvono)
				result = result.Replace(".", ",");

			if (!unitLabel.IsNullOrBlank())
				result += unitLabel;

			// Only strictly positive values get a plus. Zero stays bare, and negatives keep the
			// culture's minus sign.
			if (showPlus && value > decimal.Zero)
				result = "+" + result;

			return result;
		}

		public static string FormatWithDecimals(this decimal value, int decimals, string unitLabel)
		{
			// Unlike FormatTemperature, no check limits the decimal count and no plus sign is
			// added.
			var culture = AppEnvironment.Value.SystemCulture;
			var format = string.Format("N{0}", decimals);
			var result = value.ToString(format, culture);

			if (AppSettings.Value.Brand == eBrand.ObvalioAzureSyvono)
				result = result.Replace(".", ",");

			if (!unitLabel.IsNullOrBlank())
				result += unitLabel;

			return result;
		}

		/// <summary>
		/// Un formatter per le temperature con un solo decimale (solo se necessario).
		/// Se il valore non ha parte decimale lo mostra senza virgola (es: 38.0 --> 38, 38.5 --> 38.5).
		/// </summary>
		public static string FormatTemperatureCompact(this decimal value, string unitLabel = "°")
		{
			var culture = AppEnvironment.Value.SystemCulture;
			// REM: https://stackoverflow.com/questions/44353584/what-is-the-fastest-way-to-check-if-a-decimal-value-has-decimal-places/44356427#44356427
			var format = (value % decimal.One == decimal.Zero) ? "N0" : "N1";
			// A value with any fraction is rounded to one place, so 38.04m yields "38.0" rather
			// than "38".
			var result = value.ToString(format, culture);
			if (AppSettings.Value.Brand == eBrand.ObvalioAzureSyvono)
				result = result.Replace(".", ",");

			if (!unitLabel.IsNullOrBlank())
				result += unitLabel;

			return result;
		}

	}
}
