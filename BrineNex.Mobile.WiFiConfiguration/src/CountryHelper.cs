/*
 * Maps country enum values to two-letter codes in both directions and answers yes/no questions
 * about each country. The static constructor passes every pair to _AddToMap, which fills a
 * code-to-country dictionary and a country-to-code dictionary. After that the two dictionaries are
 * only read. Lookups come in three forms: one that throws, one that falls back to the Invalid
 * value, and a validity check that also applies IsEnabled. The other methods are switch tables
 * over the enum that return false for a few listed countries and true for the rest.
 */
using System;
using System.Collections.Generic;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using System.Linq;

namespace BrineNex.Mobile.WiFiConfiguration
{
	//***********************************************************************
	public static class CountryHelper
	{
		//-------------------------------------------------------------------
		static CountryHelper()
        {
            // Each code and each country may appear only once. A repeat makes Dictionary.Add throw
            // inside the static constructor, and after that every use of the class fails with
            // TypeInitializationException.
            _AddToMap(eCountry.Italy, "IT");
			_AddToMap(eCountry.Spain, "ES");
			_AddToMap(eCountry.Germany, "DE");
			_AddToMap(eCountry.Hungary, "HU");
			_AddToMap(eCountry.France, "FR");
			_AddToMap(eCountry.China, "CN");
			_AddToMap(eCountry.GreatBritain, "GB");
			_AddToMap(eCountry.Macao, "MO");
			_AddToMap(eCountry.HongKong, "HK");
			_AddToMap(eCountry.Poland, "PL");
			_AddToMap(eCountry.Turkey, "TR");
			_AddToMap(eCountry.Russia, "RU");
			_AddToMap(eCountry.Romania, "RO");
			_AddToMap(eCountry.Denmark, "DK");
			_AddToMap(eCountry.Portugal, "PT");
			_AddToMap(eCountry.Austria, "AT");
			_AddToMap(eCountry.Netherlands, "NL");
			_AddToMap(eCountry.Belgium, "BE");
			_AddToMap(eCountry.CzechRepublic, "CZ");
			_AddToMap(eCountry.Ukraine, "UA");
			_AddToMap(eCountry.Argentina, "AR");
			_AddToMap(eCountry.Croatia, "HR");
			_AddToMap(eCountry.Greece, "GR");
			_AddToMap(eCountry.Belarus, "BY");
			_AddToMap(eCountry.Switzerland, "CH");
			_AddToMap(eCountry.Ireland, "IE");
			_AddToMap(eCountry.Lithuania, "LT");
			_AddToMap(eCountry.Kazakhstan, "KZ");
			_AddToMap(eCountry.Iran, "IR");
			_AddToMap(eCountry.Liechtenstein, "LI");
			_AddToMap(eCountry.Cyprus, "CY");
			_AddToMap(eCountry.Serbia, "RS");
			_AddToMap(eCountry.Slovakia, "SK");
			_AddToMap(eCountry.Estonia, "EE");
            _AddToMap(eCountry.Latvia, "LV");
            _AddToMap(eCountry.Bulgaria, "BG");
            _AddToMap(eCountry.Canada, "CA");
            _AddToMap(eCountry.Usa, "US");
            _AddToMap(eCountry.IsleOfMan, "IM");
            _AddToMap(eCountry.Morocco, "MA");
            _AddToMap(eCountry.India, "IN");
            _AddToMap(eCountry.Vietnam, "VN");
            _AddToMap(eCountry.Singapore, "SG");
            _AddToMap(eCountry.Indonesia, "ID");
            _AddToMap(eCountry.Slovenia, "SI");
            _AddToMap(eCountry.ALBANIA, "AL");
            _AddToMap(eCountry.AUSTRALIA, "AU");
            _AddToMap(eCountry.BOSNIA_HERZEGOVINA, "BA");
            _AddToMap(eCountry.FIJI, "FJ");
            _AddToMap(eCountry.FINLAND, "FI");
            _AddToMap(eCountry.KOSOVO, "XK");
            _AddToMap(eCountry.MACEDONIA, "MK");
            _AddToMap(eCountry.MAURITIUS, "MU");
            _AddToMap(eCountry.MONTENEGRO, "ME");
            _AddToMap(eCountry.NEW_ZEALAND, "NZ");
            _AddToMap(eCountry.NORWAY, "NO");
            _AddToMap(eCountry.SOUTH_AFRICA, "ZA");
            _AddToMap(eCountry.SWEDEN, "SE");
        }

	    //-------------------------------------------------------------------
	    private static void _AddToMap(eCountry country, string twoLettersCode)
	    {
            Check.That<PreCondition>()
                .WithId("150319101848").IsNotNullOrEmpty(twoLettersCode)
                .WithId("150319101901").IsTrue(twoLettersCode.Length == 2);

			// Codes are stored upper-case, so a lookup that doesn't upper-case its input, such as
			// FromTwoLettersCode, only matches upper-case codes.
			twoLettersCode = twoLettersCode.ToUpper();
			// Both dictionaries are added to in the same call, which keeps each one the exact
			// inverse of the other.
			ms_map.Add(twoLettersCode, country);
			ms_reverseMap.Add(country, twoLettersCode);
	    }

        //-------------------------------------------------------------------
        public static string TwoLettersCode(this eCountry self)
		{
			// Throws KeyNotFoundException for any value that the static constructor did not
			// register.
			return ms_reverseMap[self];
		}

		//-------------------------------------------------------------------
		public static eCountry FromTwoLettersCode(string countryCode)
		{
            Check.That<PreCondition>()
                .WithId("150319101546").IsNotNullOrEmpty(countryCode, true);

			// The lookup is exact and case-sensitive, with no trimming. "IT" gives Italy, while
			// "it" or "IT " throws KeyNotFoundException.
			return ms_map[countryCode];
		}

		//-------------------------------------------------------------------
		public static eCountry FromTwoLettersCodeOrInvalid(string countryCode)
		{
			eCountry retVal;
			// This is also an exact match, but a miss returns the Invalid value instead of
			// throwing, so "it" gives Invalid.
			if (ms_map.TryGetValue(countryCode.EmptyIfNull(), out retVal))
			{
				return retVal;
			}
			else
			{
				return EnumHelper<eCountry>.Invalid;
			}
		}

        //-------------------------------------------------------------------
        public static IEnumerable<eCountry> EnabledCountries()
        {
            // Keeps each enum value for which IsEnabled is true, which is every value except Iran.
            return EnumHelper<eCountry>.Values
                .Where(IsEnabled);
        }

        //-------------------------------------------------------------------
        public static bool IsEnabled(this eCountry country)
        {
            switch (country)
            {
                case eCountry.Iran:
                    return false;

                default:
                    return true;
            }
        }

        //-------------------------------------------------------------------
        public static bool IsTwoLettersCodeValid(string countryCode)
		{
			// Null becomes empty, and the code is then trimmed and upper-cased before the lookup.
			// For example, " it " becomes "IT", finds Italy, which is enabled, so the result is
			// true. "ir" finds Iran, which IsEnabled rejects, so the result is false.
			var code = (countryCode ?? string.Empty).Trim().ToUpper();
			eCountry country;
			return 
				ms_map.TryGetValue(code, out country) &&
                country.IsEnabled();
		}

        //-------------------------------------------------------------------
        public static bool IsSubjectToGdpr(this eCountry country)
        {
            // Returns true for every value, invalid ones included.
            return true;
        }

        //-------------------------------------------------------------------
        public static bool GoogleMapsAvailable(this eCountry country)
        {
            // Invalid is handled before the switch, so it returns false instead of reaching the
            // default true.
            if (country.IsInvalid())
            {
                return false;
            }

            switch (country)
            {
                case eCountry.China:
                case eCountry.Macao:
                case eCountry.HongKong:
                    return false;

                default:
                    return true;
            }
        }

        //-------------------------------------------------------------------
        public static bool IsAddressRequired(this eCountry country)
        {
            // Unlike in GoogleMapsAvailable, an invalid country here fails the precondition
            // instead of giving false.
            Check.That<PreCondition>()
                .WithId("160203155806").IsTrue(country.IsValid());

            // Lists the same seven countries as IsCityRequired, in a different order.
            switch (country)
            {
                case eCountry.China:
                case eCountry.Macao:
                case eCountry.HongKong:
                case eCountry.Russia:
                case eCountry.Liechtenstein:
                case eCountry.IsleOfMan:
                case eCountry.Slovenia:
                    return false;

                default:
                    return true;
            }
        }

        //-------------------------------------------------------------------
        public static bool IsCityRequired(this eCountry country)
        {
            Check.That<PreCondition>()
                .WithId("160203155843").IsTrue(country.IsValid());
            
            switch (country)
            {
                case eCountry.China:
                case eCountry.Macao:
                case eCountry.HongKong:
                case eCountry.Russia:
                case eCountry.IsleOfMan:
                case eCountry.Liechtenstein:
                case eCountry.Slovenia:
                    return false;

                default:
                    return true;
            }
        }

        //-------------------------------------------------------------------
        private static readonly Dictionary<string, eCountry> ms_map = new Dictionary<string, eCountry>();
		/// <summary>
		/// Static field initializers run before the static constructor body, so both dictionaries
		/// already exist when the constructor calls _AddToMap, even though they are declared after
		/// it.
		/// </summary>
		private static readonly Dictionary<eCountry, string> ms_reverseMap = new Dictionary<eCountry, string>();
	}
}
