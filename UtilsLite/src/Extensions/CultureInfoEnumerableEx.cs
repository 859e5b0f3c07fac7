using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UtilsLite.Diagnostics;


namespace UtilsLite.Extensions
{
	public static class CultureInfoEnumerableEx
	{
		#region Methods

		/// <summary>
		/// Two cultures match when equal or when they share a neutral culture, so "en-US" matches
		/// "en-GB" and "en" matches "en-US".
		/// </summary>
		private static bool _Match(CultureInfo first, CultureInfo second)
		{
			if (first.Equals(second))
			{
				return true;
			}

			first = _ToNeutralCulture(first);
			second = _ToNeutralCulture(second);

			return first.Equals(second);
		}

		/// <summary>
		/// A specific culture maps to its parent, which is one level up. The invariant culture is
		/// neutral and maps to itself.
		/// </summary>
		private static CultureInfo _ToNeutralCulture(CultureInfo culture)
		{
			return culture.IsNeutralCulture
				? culture
				: culture.Parent;
		}

		//---------------------------------------------------------------------

		/// <summary>
		/// 	Tries to select the best culture of the specified ones, using behavior patterned after how ResourceManager
		/// 	fallbacks. 
		/// </summary>
		/// <param name="self"> 
		/// 	The cultures to select from. 
		/// </param>
		/// <param name="cultureToMatch">
		/// 	The culture to match. 
		/// </param> 
		/// <returns>
		/// 	A culture from self matching <paramref name="cultureToMatch" />
		/// 	or a fallback culture from self; otherwise null if none were found.
		/// </returns>
		public static CultureInfo TryGetBestMatching(
			this IEnumerable<CultureInfo> self,
			CultureInfo cultureToMatch)
		{
			Check.That<PreCondition>()
				.WithId("710102000424").IsNotNull(self);
			Check.That<PreCondition>()
				.WithId("710102000425").IsNotNull(cultureToMatch);

			// An exact match wins over a neutral match even when the neutral one comes earlier in
			// self.
			var result =
				self.Where(culture => culture.Equals(cultureToMatch))
					.FirstOrDefault();
			// The second pass may return a sibling culture such as "fr-CA" for "fr-FR". Because of
			// that, the order of self decides which sibling is returned.
			if (result == null)
			{
				result =
					self.Where(culture => _Match(culture, cultureToMatch))
						.FirstOrDefault();
			}

			return result;
		}

		/// <summary>
		/// 	Tries to select the set of cultures that can be matched with a specific culture's resources.
		/// </summary>
		/// <param name="self"> 
		/// 	The cultures to select from. 
		/// </param>
		/// <param name="cultureToMatch">
		/// 	The culture to match. 
		/// </param> 
		/// <returns>
		/// 	A read-only list, possibly empty, of the none, one or many fallbacks.
		/// </returns>
		public static IEnumerable<CultureInfo> TryGetMatchings(
			this IEnumerable<CultureInfo> self,
			CultureInfo cultureToMatch)
		{
			Check.That<PreCondition>()
				.WithId("710102000426").IsNotNull(self);
			Check.That<PreCondition>()
				.WithId("710102000427").IsNotNull(cultureToMatch);

			// The order is exact, then neutral, then invariant. Contains keeps a culture from
			// being listed twice, for example when cultureToMatch is already neutral.
			var cultureFound =
				from culture in self
				where culture.Equals(cultureToMatch)
				select culture;

			var cultures = new List<CultureInfo>();
			var current = cultureFound.FirstOrDefault();
			if (current != null)
			{
				cultures.Add(current);
			}

			current =
				(from culture in self
				 where culture.Equals(_ToNeutralCulture(cultureToMatch))
				 select culture)
					.FirstOrDefault();
			if ((current != null) && !cultures.Contains(current))
			{
				cultures.Add(current);
			}

			current =
				(from culture in self
				 where culture.Equals(CultureInfo.InvariantCulture)
				 select culture)
					.FirstOrDefault();
			if ((current != null) && !cultures.Contains(current))
			{
				cultures.Add(current);
			}

			return cultures.AsReadOnly();
		}


		#endregion
	}
}
