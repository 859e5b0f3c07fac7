/*
 * Maps each currency enum value to its localized display name, read from the application's string
 * resources.
 */
using Android.Content;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Presentation.Heating.Consumptions;
using System.Collections.Generic;
using UtilsLite;

namespace BrineNex.Mobile.Infrastructure
{
    public class CurrencyTextProvider : ICurrencyTextProvider
    {
        /// <summary>
        /// The application context is captured once at construction and used only for resource
        /// lookups.
        /// </summary>
        private readonly Context m_context;

        public CurrencyTextProvider()
        {
            m_context = Android.App.Application.Context;
        }

        public string TextFor(eCurrency currency)
        {
            // The dictionary is rebuilt on every call, so every currency string is resolved even
            // though only one is returned. The capacity is the enum's value count. Each key may
            // appear only once, because a duplicate entry in the initializer throws
            // ArgumentException.
            var values = new Dictionary<eCurrency, string>(EnumHelper<eCurrency>.Values.Count)
            {
                { eCurrency.Euro, m_context.Resources.GetString(Resource.String.SpCurrencyEuro) },
                { eCurrency.Dollar, m_context.Resources.GetString(Resource.String.SpCurrencyNorthAmericanCentDollar) },
                { eCurrency.CanadianDollar, m_context.Resources.GetString(Resource.String.SpCurrencyCanadianDollar) },
                { eCurrency.AustralianDollar, m_context.Resources.GetString(Resource.String.SpCurrencyAustralianDollar) },
                { eCurrency.YuanRenminbi, m_context.Resources.GetString(Resource.String.SpCurrencyYuanRenminbi) },
                { eCurrency.IndianRupee, m_context.Resources.GetString(Resource.String.SpCurrencyIndianRupee) },
                { eCurrency.JapaneseYen, m_context.Resources.GetString(Resource.String.SpCurrencyJapaneseYen) },
                { eCurrency.NewTaiwanDollar, m_context.Resources.GetString(Resource.String.SpCurrencyNewTaiwanDollar) },
                { eCurrency.SaudiRiyal, m_context.Resources.GetString(Resource.String.SpCurrencySaudiRiyal) },
                { eCurrency.EmiratDirham, m_context.Resources.GetString(Resource.String.SpCurrencyEmiratDirham) },
                { eCurrency.Bitcoin, m_context.Resources.GetString(Resource.String.SpCurrencyBitcoin) }, //Bitcoin
                { eCurrency.CzechCrown, m_context.Resources.GetString(Resource.String.SpCurrencyCzechCrown) }, //Czech crown
                { eCurrency.PolishZloty, m_context.Resources.GetString(Resource.String.SpCurrencyPolishZloty) },
                { eCurrency.Hungaryfont, m_context.Resources.GetString(Resource.String.SpCurrencyHungaryfont) },
                { eCurrency.NorwegianCrown, m_context.Resources.GetString(Resource.String.SpCurrencyNorwegianCrown) },
                { eCurrency.SwedishCrown, m_context.Resources.GetString(Resource.String.SpCurrencySwedishCrown) },
                { eCurrency.SwissFranc, m_context.Resources.GetString(Resource.String.SpCurrencySwissFranc) },
                { eCurrency.SingaporeDollar, m_context.Resources.GetString(Resource.String.SpCurrencySingaporeDollar) },
                { eCurrency.SriLankaSingaporeDollar, m_context.Resources.GetString(Resource.String.SpCurrencySriLankaSingaporeDollar) },
                { eCurrency.Korea, m_context.Resources.GetString(Resource.String.SpCurrencyKorea) }
            };

            // GetValueOrDefault returns null for a currency that has no entry, so unmapped values
            // fall back to a tilde plus the enum name. For example, an unmapped value X displays
            // as "~X".
            return values.GetValueOrDefault(currency) ?? $"~{currency}";
        }
    }
}
