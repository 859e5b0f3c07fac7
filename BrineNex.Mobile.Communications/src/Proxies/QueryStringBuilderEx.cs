/*
 * Builds request query strings as a fluent chain. Each method writes one key through the inherited
 * AddOrReplace and returns the same builder, so calls chain, and a later call with the same key
 * overwrites the earlier value. Values are prepared here first: nulls become empty strings,
 * doubles are formatted with the invariant culture, and some flags are spelled as fixed tokens.
 * Ints and some bools go to AddOrReplace unchanged and are formatted by the base.
 */
using System.Collections.Generic;
using System.Globalization;

using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Web;

using BrineNex.Common.Communications.Models;


namespace BrineNex.Mobile.Communications.Proxies
{
    public class QueryStringBuilderEx : QueryStringBuilder
    {
        /// <summary>
        /// httpUtils must not be null. Its UrlEncode method is read here and handed to the base, so
        /// a null throws NullReferenceException at construction.
        /// </summary>
        public QueryStringBuilderEx(IHttpUtils httpUtils)
            : base(httpUtils.UrlEncode)
        {
        }

        public QueryStringBuilderEx AppId(string appId)
        {
            AddOrReplace("appId", appId);

            return this;
        }

        public QueryStringBuilderEx ZoneNum(int zoneNum)
        {
            AddOrReplace("zoneNum", zoneNum);

            return this;
        }

        public QueryStringBuilderEx Name(string name)
        {
            AddOrReplace("name", name);

            return this;
        }

        public QueryStringBuilderEx Culture(CultureInfo culture)
        {
            // A null culture sends an empty culture value instead of dropping the key; otherwise a
            // name such as it-IT is sent.
            var identifier = string.Empty;
            if (culture != null)
                identifier = culture.Name;

            AddOrReplace("culture", identifier);

            return this;
        }

        public QueryStringBuilderEx EnergyUsages(IEnumerable<eEnergyUsageDTO> usages)
        {
            // Null gives an empty value, so the key is always present; otherwise the items are
            // joined by ToCommaSeparatedString.
            if (usages != null)
                AddOrReplace("usages", usages.ToCommaSeparatedString());
            else
                AddOrReplace("usages", string.Empty);

            return this;
        }

        public QueryStringBuilderEx HasSlp(bool value)
        {
            // bool.ToString yields True or False with a capital letter. BlockingOnly instead
            // passes the bool itself, and the base decides how to format it.
            AddOrReplace("hasSlp", value.ToString());

            return this;
        }

        public QueryStringBuilderEx GatewayId(string gatewayId)
        {
            // Null or blank ids are skipped, not cleared, so an id set earlier on this builder
            // stays in the query.
            if (!gatewayId.IsNullOrBlank())
                AddOrReplace("gatewayId", gatewayId);

            return this;
        }

        public QueryStringBuilderEx SerialNumber(string serialNumber)
        {
            if (!serialNumber.IsNullOrBlank())
                AddOrReplace("serialNumber", serialNumber);

            return this;
        }

        public QueryStringBuilderEx BlockingOnly(bool blockingOnly)
        {
            AddOrReplace("blockingOnly", blockingOnly);

            return this;
        }

        public QueryStringBuilderEx FaultIndex(int faultIndex)
        {
            AddOrReplace("faultIndex", faultIndex);

            return this;
        }

        public QueryStringBuilderEx Multiplicity(int multiplicity)
        {
            AddOrReplace("multiplicity", multiplicity);

            return this;
        }

        public QueryStringBuilderEx IsFirstRoundTrip(bool isFirstRoundTrip)
        {
            AddOrReplace("isFirstRoundTrip", isFirstRoundTrip);

            return this;
        }

        public QueryStringBuilderEx IsCooling(bool isCooling)
        {
            AddOrReplace("isCooling", isCooling);

            return this;
        }

        public QueryStringBuilderEx MenuItems(IEnumerable<eMenuItemDTO> menuItems)
        {
            if (menuItems != null)
                AddOrReplace("menuItems", menuItems.ToCommaSeparatedString());
            else
                AddOrReplace("menuItems", string.Empty);

            return this;
        }

        public QueryStringBuilderEx AuthToken(string authToken)
        {
            // Null becomes an empty value, so the key is always sent, unlike GatewayId, which
            // omits it.
            AddOrReplace("authToken", authToken ?? string.Empty);

            return this;
        }

        public QueryStringBuilderEx Brand(string brand)
        {
            AddOrReplace("brand", brand ?? string.Empty);

            return this;
        }

        public QueryStringBuilderEx Randomize(IClock clock)
        {
            // The value comes from clock.UtcNow through DateTimeConverter.Default.ToInt32, so it
            // follows the clock reading rather than being random.
            AddOrReplace("rnd", DateTimeConverter.Default.ToInt32(clock.UtcNow));

            return this;
        }

        public QueryStringBuilderEx GwRegistrationFailure(int failure)
        {
            // Takes a plain int under the key failureReason; the builder applies no range check.
            AddOrReplace("failureReason", failure);

            return this;
        }

        public QueryStringBuilderEx Piggyback(bool enabled)
        {
            AddOrReplace("piggyback", enabled.ToString());

            return this;
        }

        public QueryStringBuilderEx AcceptGdprTermsAndConds(bool gdprTermsAndConditions)
        {
            // Sent as y or n, not as True or False.
            AddOrReplace("acceptGdprTermsAndConds", gdprTermsAndConditions ? "y" : "n");

            return this;
        }

        public QueryStringBuilderEx UsMeasurementSystem(bool value)
        {
            // Key umsys: true sends us and false sends si.
            AddOrReplace("umsys", value ? "us" : "si");

            return this;
        }

        public QueryStringBuilderEx EssentialsOnly(bool value)
        {
            AddOrReplace("essentialsOnly", value.ToString());

            return this;
        }

        public QueryStringBuilderEx UseGatewayCache(bool value)
        {
            AddOrReplace("useGatewayCache", value.ToString());

            return this;
        }

        public QueryStringBuilderEx SkipObsoletes(bool value)
        {
            AddOrReplace("skipObsoletes", value.ToString());

            return this;
        }

        public QueryStringBuilderEx TwoPhaseRefresh(bool value)
        {
            AddOrReplace("twoPhaseRefresh", value.ToString());

            return this;
        }

        public QueryStringBuilderEx Latitude(double latitude)
        {
            // The invariant culture keeps a dot as the separator, so 45.5 is sent as 45.5 even on
            // a device whose culture writes 45,5.
            AddOrReplace("latitude", latitude.ToString(CultureInfo.InvariantCulture));

            return this;
        }

        public QueryStringBuilderEx Longitude(double longitude)
        {
            AddOrReplace("longitude", longitude.ToString(CultureInfo.InvariantCulture));

            return this;
        }

        /// <summary>
        /// The key is take, and a later call still replaces any earlier take.
        /// </summary>
        public QueryStringBuilderEx AddTake(int take)
        {
            AddOrReplace("take", take);

            return this;
        }

        public QueryStringBuilderEx EagerMode(bool eagerMode)
        {
            AddOrReplace("eagerMode", eagerMode);

            return this;
        }

        public QueryStringBuilderEx HideLogo(bool hide)
        {
            AddOrReplace("hideLogo", hide);

            return this;
        }

        public QueryStringBuilderEx IsDarkMode(bool isDark)
        {
            // The key is darkMode, not isDarkMode.
            AddOrReplace("darkMode", isDark);

            return this;
        }
    }
}
