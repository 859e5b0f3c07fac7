using System;
using UtilsLite;
using UtilsLite.Collections;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Infrastructure;


namespace BrineNex.Mobile.Presentation.Infrastructure
{
	public static class MonthNameHelper
	{
		public static readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();

		/// <summary>
		/// The ToUpper call lets the check match whatever case the culture reports.
		/// </summary>
		private static bool _IsChinese()
		{
			return AppEnvironment.Value.SystemCulture.TwoLetterISOLanguageName.ToUpper() == "ZH";
		}

		/// <summary>
		/// Restituisce il <see cref="string"/> della sillaba del mese corrente in base
		/// alle preferenze locali dell'utente (lingua)
		/// </summary>
		public static string LocalizedMonthName(this DateTime dateTime)
		{
			// Restituisce il mese nella cultura dell'utente corrente.
			// Inoltre la prima lettera è sempre MAIUSCOLA indipendentemente dall'impostazione dell'utente.
			var longMonthNames = AppEnvironment.Value.SystemCulture.DateTimeFormat.MonthNames;
			// Month is 1..12 but MonthNames is zero-based, so December reads index 11.
			var longName = longMonthNames[dateTime.Month - 1];
			// Chinese month names are returned unchanged because capitalisation has no meaning for
			// them.
			return (_IsChinese()) ? longName : longName.Capitalize();
		}
    
		public static string LocalizedAbbrMonthName(this DateTime date)
		{
			// Restituisce il mese nella cultura dell'utente corrente.
			// Inoltre la prima lettera è sempre MAIUSCOLA indipendentemente dall'impostazione dell'utente.
			var systemCulture = AppEnvironment.Value.SystemCulture;
			if (_IsChinese())
			{
				// Chinese takes the culture's own abbreviation, because cutting the long name to
				// three characters would not give a short form.
				return systemCulture.DateTimeFormat.GetAbbreviatedMonthName(date.Month);
			}
			else
			{
				// Takes up to the first three letters of the full month name.
				var longName = systemCulture.DateTimeFormat.MonthNames[date.Month - 1];
				return longName.Substring(0, Math.Min(3, longName.Length)).Capitalize();
			}
		}
	}
}
