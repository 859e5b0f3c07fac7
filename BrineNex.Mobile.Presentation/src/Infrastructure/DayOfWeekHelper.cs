using System;
using System.Linq;
using UtilsLite;
using BrineNex.Mobile.Core.Infrastructure;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Presentation.Infrastructure
{
	public static class DayOfWeekHelper
	{
		public static readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();

		/// <summary>
		/// Restituisce la lista di tutte le costanti DayOfWeek ordinate in base al giorno 
		/// specificato nelle preferenze locali.
		/// </summary>
		public static IOrderedEnumerable<DayOfWeek> OrderedDaysOfWeeks()
		{
			// The culture's first day decides the order, e.g. Monday first in many European
			// cultures and Sunday first in en-US.
			var firstDayOfWeek = AppEnvironment.Value.SystemCulture.DateTimeFormat.FirstDayOfWeek;
			var mapper = new DayOfWeekMapper(firstDayOfWeek, 1);
			// Sorting by the mapped value puts the culture's first day at the head and keeps the
			// other days in weekday order after it.
			return EnumHelper<DayOfWeek>.Values.OrderBy(x => mapper.MappedValue(x));
		}

        public static string Translate(this DayOfWeek self)
        {
			var dayNames = AppEnvironment.Value.SystemCulture.DateTimeFormat.DayNames;
			// DayNames is indexed by the DayOfWeek value, Sunday = 0, so the lookup does not
			// depend on the culture's first day.
			return dayNames[(int)self];
        }
	}
}
