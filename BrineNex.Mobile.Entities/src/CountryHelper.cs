/*
 * Maps eCountry values to two-letter codes and back, and answers per-country rules. The static
 * constructor fills both dictionaries through _AddToMap before any method runs, so lookups see the
 * full table. The code-based lookups read ms_map and TwoLettersCode reads ms_reverseMap.
 * Enablement, map availability and the address and city requirements are fixed switch statements,
 * and Iran is mapped but disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Entities
{
   public static class CountryHelper
   {
      #region private data

      /// <summary>
      /// Maps an upper-case code to its country; filled only by _AddToMap.
      /// </summary>
      private static readonly Dictionary<string, eCountry> ms_map =
         new Dictionary<string, eCountry>();

      /// <summary>
      /// Inverse of ms_map. Both dictionaries stay one-to-one because each call to _AddToMap adds
      /// to both.
      /// </summary>
      private static readonly Dictionary<eCountry, string> ms_reverseMap =
         new Dictionary<eCountry, string>();

      /// <summary>
      /// Each pair must be unique in both directions. Dictionary.Add throws on a repeated code or
      /// country, which fails the type initializer and makes every later use of CountryHelper throw
      /// TypeInitializationException.
      /// </summary>
      static CountryHelper()
      {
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
      }

      private static void   _AddToMap(eCountry country, string twoLettersCode)
      {
         Check.That<PreCondition>()
            .WithId("150319101848").IsNotNullOrEmpty(twoLettersCode)
            .WithId("150319101901").IsTrue(twoLettersCode.Length == 2);
         // Codes are stored in upper case, so lookups that upper-case their input, such as
         // IsTwoLettersCodeValid, match whatever case was passed here.
         twoLettersCode = twoLettersCode.ToUpper();
         ms_map.Add(twoLettersCode, country);
         ms_reverseMap.Add(country, twoLettersCode);
      }
      #endregion

      #region public methods

      public static string          TwoLettersCode(this eCountry self)
      {
         // The indexer throws KeyNotFoundException for a country with no entry, including the
         // invalid enum value.
         return ms_reverseMap[self];
      }

      /// <summary>
      /// The lookup is exact: the input is neither trimmed nor upper-cased, so "it" or " IT" misses
      /// the key, and a miss throws KeyNotFoundException. Disabled countries such as Iran are still
      /// returned.
      /// </summary>
      public static eCountry        FromTwoLettersCode(string countryCode)
      {
         Check.That<PreCondition>()
            .WithId("150319101546").IsNotNullOrEmpty(countryCode, trim: true);
         return ms_map[countryCode];
      }

      public static eCountry        FromTwoLettersCodeOrInvalid(string countryCode)
      {
         // Null becomes empty and misses the key. Any unknown or differently-cased code yields the
         // invalid marker instead of throwing.
         return ms_map.TryGetValue(countryCode.EmptyIfNull(), out eCountry ret) ? ret : EnumHelper<eCountry>.Invalid;
      }

      /// <summary>
      /// Lists every enum value that IsEnabled accepts and that has a code in the map (callers
      /// ask each one's TwoLettersCode).
      /// </summary>
      public static IEnumerable<eCountry> EnabledCountries()
      {
         return EnumHelper<eCountry>.Values.Where(x => IsEnabled(x) && ms_reverseMap.ContainsKey(x));
      }

      /// <summary>
      /// Only Iran is disabled; every other value counts as enabled, including values that have no
      /// code.
      /// </summary>
      public static bool            IsEnabled(this eCountry country)
      {
         switch (country)
         {
            case eCountry.Iran:
               return false;
            default:
               return true;
         }
      }

      /// <summary>
      /// Trims and upper-cases the input before the lookup, so " gb " is valid, while "IR" is not
      /// because Iran is disabled.
      /// </summary>
      public static bool            IsTwoLettersCodeValid(string countryCode)
      {
         string   realCode = (countryCode ?? string.Empty).Trim().ToUpper();
         return ms_map.TryGetValue(realCode, out eCountry country) && IsEnabled(country);
      }

      /// <summary>
      /// Returns true for every country, valid or not.
      /// </summary>
      public static bool IsSubjectToGdpr(this eCountry country)
      {
         return true;
      }

      /// <summary>
      /// The invalid value returns false before the switch is reached; China, Macao and Hong Kong
      /// are excluded.
      /// </summary>
      public static bool            GoogleMapsAvailable(this eCountry country)
      {
         if (EnumUtils.IsInvalid(country)) return false;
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

      /// <summary>
      /// Requires a valid country. IsCityRequired uses the same seven exceptions, so the two
      /// methods give the same answer for every country.
      /// </summary>
      public static bool IsAddressRequired(this eCountry country)
      {
         Check.That<PreCondition>().WithId("160203155806").IsTrue(EnumUtils.IsValid(country));
         switch (country)
         {
            case eCountry.China:
            case eCountry.Macao:
            case eCountry.HongKong:
            case eCountry.Russia:
            case eCountry.Liechtenstein:
            case eCountry.Slovenia:
            case eCountry.IsleOfMan:
               return false;
            default: return true;
         }
      }

      public static bool IsCityRequired(this eCountry country)
      {
         Check.That<PreCondition>().WithId("160203155843").IsTrue(EnumUtils.IsValid(country));
         switch (country)
         {
            case eCountry.China:
            case eCountry.Macao:
            case eCountry.HongKong:
            case eCountry.Russia:
            case eCountry.Liechtenstein:
            case eCountry.Slovenia:
            case eCountry.IsleOfMan:
               return false;
            default: return true;
         }
      }
      #endregion
   }
}
