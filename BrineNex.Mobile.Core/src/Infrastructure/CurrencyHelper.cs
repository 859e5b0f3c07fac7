/*
 * Maps country codes to currencies and currencies to display symbols, and both maps are filled
 * once by the static constructor. Country codes are stored uppercased, each with a list of
 * currencies in the order they were added, and GetDefaultCurrency hands back the first one.
 * Symbols sit in a one-to-one map, which also defines the set that All returns. Several currencies
 * share a symbol, such as "$", and every currency reports two decimals.
 */
using System.Collections.Generic;
using System.Linq;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Core.Infrastructure {
    public static class CurrencyHelper {
        /// <summary>
        /// Static field initializers run before this body whatever their textual position, so both
        /// maps exist here even though they are declared at the end of the class.
        /// </summary>
        static CurrencyHelper() {
            _AddToMap("AR", eCurrency.ArgentinePeso);
            _AddToMap("AT", eCurrency.Euro);
            _AddToMap("BY", eCurrency.BelarusianRuble);
            _AddToMap("BE", eCurrency.Euro);
            _AddToMap("CN", eCurrency.ChineseYuan);
            _AddToMap("HR", eCurrency.CroatianKuna);
            _AddToMap("CZ", eCurrency.CzechKoruna);
            _AddToMap("DK", eCurrency.DanishKrone);
            _AddToMap("FR", eCurrency.Euro);
            _AddToMap("DE", eCurrency.Euro);
            _AddToMap("GR", eCurrency.Euro);
            _AddToMap("HK", eCurrency.HongKongDollar);
            _AddToMap("HU", eCurrency.HungarianForint);
            _AddToMap("IR", eCurrency.IranianRial);
            _AddToMap("IE", eCurrency.Euro);
            _AddToMap("IT", eCurrency.Euro);
            _AddToMap("KZ", eCurrency.KazakhstaniTenge);
            _AddToMap("LI", eCurrency.SwissFranc);
            _AddToMap("LT", eCurrency.Euro);
            _AddToMap("MO", eCurrency.MacanesePataca);
            _AddToMap("NL", eCurrency.Euro);
            _AddToMap("PL", eCurrency.PolishZwoty);
            _AddToMap("PT", eCurrency.Euro);
            _AddToMap("RO", eCurrency.RomanianLeu);
            _AddToMap("RU", eCurrency.RussianRuble);
            _AddToMap("ES", eCurrency.Euro);
            _AddToMap("CH", eCurrency.SwissFranc);
            _AddToMap("TR", eCurrency.TurkishLira);
            _AddToMap("UA", eCurrency.UkrainianHryvnia);
            // A second entry for an existing code appends rather than replaces: "UA" ends up as
            // [UkrainianHryvnia, RussianRuble], so its default currency is UkrainianHryvnia.
            _AddToMap("UA", eCurrency.RussianRuble);
            _AddToMap("GB", eCurrency.BritishPound);
            _AddToMap("US", eCurrency.UnitedStatesDollar);

            _AddToMap(eCurrency.ArgentinePeso, "$");
            _AddToMap(eCurrency.Euro, "€");
            _AddToMap(eCurrency.BelarusianRuble, "Br");
            _AddToMap(eCurrency.ChineseYuan, "¥");
            _AddToMap(eCurrency.CroatianKuna, "kn");
            _AddToMap(eCurrency.CzechKoruna, "Kč");
            _AddToMap(eCurrency.DanishKrone, "kr");
            _AddToMap(eCurrency.HongKongDollar, "$");
            _AddToMap(eCurrency.HungarianForint, "Ft");
            _AddToMap(eCurrency.IranianRial, "﷼");
            _AddToMap(eCurrency.KazakhstaniTenge, "₸");
            _AddToMap(eCurrency.SwissFranc, "Fr");
            _AddToMap(eCurrency.MacanesePataca, "P");
            _AddToMap(eCurrency.PolishZwoty, "zł");
            _AddToMap(eCurrency.RomanianLeu, "lei");
            _AddToMap(eCurrency.RussianRuble, "₽");
            _AddToMap(eCurrency.TurkishLira, "₺");
            _AddToMap(eCurrency.UkrainianHryvnia, "₴");
            _AddToMap(eCurrency.BritishPound, "£");
            _AddToMap(eCurrency.UnitedStatesDollar, "$");
        }

        private static void _AddToMap(string countryCode, eCurrency currency) {
            // Codes must be non-empty and exactly two characters long. The check runs before
            // uppercasing, so "it" passes and is stored as "IT".
            Check.That<PreCondition>().WithId("180130152130").IsNotNullOrEmpty(countryCode, true).WithId("180130152138").IsTrue(countryCode.Length == 2);

            countryCode = countryCode.ToUpper();
            ms_currencyByCountryMap.GetValueOrAdd(countryCode, () => new List<eCurrency>()).Add(currency);
        }

        private static void _AddToMap(eCurrency currency, string currencySymbol)
        {
            Check.That<PreCondition>().WithId("180130153457").IsNotNullOrEmpty(currencySymbol);

            // Dictionary.Add throws on a repeated key, so each currency can be given a symbol only
            // once.
            ms_currencySymbolMap.Add(currency, currencySymbol);
        }

        public static Option<eCurrency> GetDefaultCurrency(string countryCode) {
            // The lookup is case-sensitive against uppercased keys, so callers must pass uppercase
            // codes. A null code becomes "XX", which the static constructor never adds, so the
            // result is None.
            var candidate = DictionaryEx.GetValueOrDefault(ms_currencyByCountryMap, countryCode ?? "XX", Null.OfType<List<eCurrency>>());
            if (candidate.IsNullOrEmpty()) {
                return Option<eCurrency>.None;
            }
            return candidate.First();
        }

        public static string GetCurrencySymbol(eCurrency currency)
        {
            // Currencies that the IsInvalid check flags get a "--" placeholder. Any other currency
            // without a symbol entry makes the indexer throw KeyNotFoundException.
            if (currency.IsInvalid())
            {
                return "--";
            }
            return ms_currencySymbolMap[currency];
        }

        public static int Decimals(eCurrency currency)
        {
            // Returns 2 for every currency; the argument is not read.
            return 2;
        }

        public static IEnumerable<eCurrency> All() {
            // Returns the live key view of the symbol map, so only currencies that were given a
            // symbol are listed, in no guaranteed order.
            return ms_currencySymbolMap.Keys;
        }

        private static readonly Dictionary<string, List<eCurrency>> ms_currencyByCountryMap = new Dictionary<string, List<eCurrency>>();
        private static readonly Dictionary<eCurrency, string> ms_currencySymbolMap = new Dictionary<eCurrency, string>();
    }
}
