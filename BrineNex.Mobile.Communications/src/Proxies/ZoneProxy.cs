/*
 * Wraps the remote zone endpoints of one gateway as asynchronous REST calls. Each public method
 * first runs a chain of preconditions on the token, gateway id and zone number (1 to 6). It then
 * formats a "v2/remote/zones/..." path, optionally adds a query string, and asks the shared
 * factory for a typed method. That method is executed as a GET or a POST. Write calls post either
 * a ChangeValueDTO pairing the new and old values, or a bare value. The Brand holder is the only
 * state kept on the instance, and only SetMode reads it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class ZoneProxy : ProxyBase, IZoneProxy
    {
        #region Brand

        /// <summary>
        /// Returns the holder itself rather than its value, so callers assign the brand through it.
        /// SetMode reads Brand.Value on every call, so a value set later still applies to later
        /// calls.
        /// </summary>
        public SettableOnce<string> Brand => m_brand;
        private readonly SettableOnce<string> m_brand = new SettableOnce<string>();

        #endregion

        #region IZoneProxy

        /// <summary>
        /// Reads one zone's data with a GET on "v2/remote/zones/{gatewayId}/{zoneNumber}". For
        /// example, gateway "G1" and zone 2 give "v2/remote/zones/G1/2" plus the measurement-system
        /// query string.
        /// </summary>
        public Task<ProxyResult<ZoneDataDTO>> GetData(AuthToken authToken, string gatewayId, int zoneNumber, CancellationToken cancellationToken)
        {
            // Check thatcondition
            Check.That<PreCondition>()
                .WithId("710201000552").IsNotNull(authToken)
                .WithId("710201000553").IsTrue(authToken.Authenticated)
                .WithId("710201000554").IsNotNullOrEmpty(gatewayId)
                .WithId("710201000555").IsTrue(zoneNumber >= 1 && zoneNumber <= 6);

            // Prepare URI            
            var uri = "v2/remote/zones/{0}/{1}".FormatMe(gatewayId, zoneNumber);
            // Appends the UsMeasurementSystem flag inherited from the base class. SetTemperatures
            // and SetDeroga add the same flag; SetMode, RenameZone, SetFireplace, SetPilot and
            // EnableOrDisableGeofenceDeroga do not.
            var qs = QueryStringBuilder().UsMeasurementSystem(UsMeasurementSystem);
            
            // Prepare REST method
            var method = Factory._.Create<ZoneDataDTO>(uri + qs, false);

            // Execute the method
            return method.ExecuteGetAsync(authToken, cancellationToken);
        }

        /// <summary>
        /// Posts a mode change as a new/old pair. Both enum values must be defined members of
        /// eZoneMode, so a cast integer outside the enum fails the precondition before any request
        /// is built.
        /// </summary>
        public Task<ProxyResult<Null>> SetMode(AuthToken authToken, string gatewayId, int zoneNumber, eZoneMode newMode, eZoneMode oldMode, CancellationToken cancellationToken)
        {
            // Check thatcondition
            Check.That<PreCondition>()
                .WithId("710201000556").IsNotNull(authToken)
                .WithId("710201000557").IsTrue(authToken.Authenticated)
                .WithId("710201000558").IsNotNullOrEmpty(gatewayId)
                .WithId("710201000559").IsTrue(zoneNumber >= 1 && zoneNumber <= 6)
                .WithId("710201000600").IsTrue(EnumHelper<eZoneMode>.Contains(newMode))
                .WithId("710201000601").IsTrue(EnumHelper<eZoneMode>.Contains(oldMode));

            // Prepare URI            
            var uri = "v2/remote/zones/{0}/{1}/mode".FormatMe(gatewayId, zoneNumber);
            
            // The brand query string is added only when a non-blank brand has been set. Otherwise
            // the URI stays bare, e.g. "v2/remote/zones/G1/3/mode".
            if (!Brand.Value.IsNullOrBlank())
            {
                var qs = QueryStringBuilder();
                qs.Brand(Brand.Value);
                // The builder is concatenated onto the path, so its string form must already
                // include any leading separator the server expects.
                uri += qs;
            }
            
            // Prepare REST method
            var method = Factory._.Create<Null>(uri);

            // Prepare DTO
            var dto = new ChangeValueDTO<eZoneMode>()
                .WithNewValue(newMode)
                .WithOldValue(oldMode);

            // Execute the method
            return method.ExecutePostAsync(authToken, dto, cancellationToken);
        }

        /// <summary>
        /// Posts new and old temperature sets together. Both must be non-null, while their contents
        /// are not inspected here.
        /// </summary>
        public Task<ProxyResult<Null>> SetTemperatures(AuthToken authToken, string gatewayId, int zoneNumber, TemperaturesDTO newTemperatures, TemperaturesDTO oldTemperatures, CancellationToken cancellationToken)
        {
            // Check thatcondition
            Check.That<PreCondition>()
                .WithId("710201000602").IsNotNull(authToken)
                .WithId("710201000603").IsTrue(authToken.Authenticated)
                .WithId("710201000604").IsNotNullOrEmpty(gatewayId)
                .WithId("710201000605").IsTrue(zoneNumber >= 1 && zoneNumber <= 6)
                .WithId("710201000606").IsNotNull(newTemperatures)
                .WithId("710201000607").IsNotNull(oldTemperatures);

            // Prepare URI            
            var uri = "v2/remote/zones/{0}/{1}/temperatures".FormatMe(gatewayId, zoneNumber);
            // Temperature values travel in the body, and the unit flag goes in the query string
            // next to them.
            var qs = QueryStringBuilder().UsMeasurementSystem(UsMeasurementSystem);

            // Prepare REST method
            var method = Factory._.Create<Null>(uri + qs);

            // Prepare DTO
            var dto = new ChangeValueDTO<TemperaturesDTO>()
                .WithNewValue(newTemperatures)
                .WithOldValue(oldTemperatures);

            // Execute the method
            return method.ExecutePostAsync(authToken, dto, cancellationToken);
        }

        /// <summary>
        /// Same shape as SetTemperatures, but for a deroga: both DTOs are required, and the
        /// measurement-system flag is appended.
        /// </summary>
        public Task<ProxyResult<Null>> SetDeroga(AuthToken authToken, string gatewayId, int zoneNumber, DerogaDTO newDeroga, DerogaDTO oldDeroga, CancellationToken cancellationToken)
        {
            // Check thatcondition
            Check.That<PreCondition>()
                .WithId("710201000608").IsNotNull(authToken)
                .WithId("710201000609").IsTrue(authToken.Authenticated)
                .WithId("710201000610").IsNotNullOrEmpty(gatewayId)
                .WithId("710201000611").IsTrue(zoneNumber >= 1 && zoneNumber <= 6)
                .WithId("710201000612").IsNotNull(newDeroga)
                .WithId("710201000613").IsNotNull(oldDeroga);

            // Prepare URI            
            var uri = "v2/remote/zones/{0}/{1}/deroga".FormatMe(gatewayId, zoneNumber);
            var qs = QueryStringBuilder().UsMeasurementSystem(UsMeasurementSystem);
            
            // Prepare REST method
            var method = Factory._.Create<Null>(uri + qs);

            // Prepare DTO
            var dto = new ChangeValueDTO<DerogaDTO>()
                .WithNewValue(newDeroga)
                .WithOldValue(oldDeroga);

            // Execute the method
            return method.ExecutePostAsync(authToken, dto, cancellationToken);
        }

        /// <summary>
        /// zoneName is not checked, so a null or empty name is posted as the body unchanged. Only
        /// the token, gateway and zone number are validated.
        /// </summary>
        public Task<ProxyResult<Null>> RenameZone(AuthToken authToken, string gatewayId, int zoneNumber, string zoneName, CancellationToken cancellationToken)
        {
            // Check thatcondition
            Check.That<PreCondition>()
                .WithId("710201000614").IsNotNull(authToken)
                .WithId("710201000615").IsTrue(authToken.Authenticated)
                .WithId("710201000616").IsNotNullOrEmpty(gatewayId)
                .WithId("710201000617").IsTrue(zoneNumber >= 1 && zoneNumber <= 6);

            // Prepare URI            
            var uri = "v2/remote/zones/{0}/{1}/name".FormatMe(gatewayId, zoneNumber);
            
            // Prepare REST method
            var method = Factory._.Create<Null>(uri);

            // Execute the method
            return method.ExecutePostAsync(authToken, zoneName, cancellationToken);
        }

        /// <summary>
        /// Both expiry times may be null, and no precondition covers them. The pair is posted
        /// as-is, so null on either side reaches the server.
        /// </summary>
        public Task<ProxyResult<Null>> SetFireplace(AuthToken authToken, string gatewayId, int zoneNumber, DateTime? newExpiresOn, DateTime? oldExpiresOn, CancellationToken cancellationToken)
        {
            // Check thatcondition
            Check.That<PreCondition>()
                .WithId("171116124950").IsNotNull(authToken)
                .WithId("171116124953").IsTrue(authToken.Authenticated)
                .WithId("171116124956").IsNotNullOrEmpty(gatewayId)
                .WithId("171116124959").IsTrue(zoneNumber >= 1 && zoneNumber <= 6);

            // Prepare URI            
            var uri = "v2/remote/zones/{0}/{1}/fireplace".FormatMe(gatewayId, zoneNumber);

            // Prepare REST method
            var method = Factory._.Create<Null>(uri);

            // Prepare DTO
            var dto = new ChangeValueDTO<DateTime?>()
                .WithNewValue(newExpiresOn)
                .WithOldValue(oldExpiresOn);

            // Execute the method
            return method.ExecutePostAsync(authToken, dto, cancellationToken);
        }

        public Task<ProxyResult<Null>> SetPilot(AuthToken authToken, string gatewayId, int zoneNumber, bool on, CancellationToken cancellationToken)
        {
            // Check thatcondition
            Check.That<PreCondition>()
                .WithId("180720095607").IsNotNull(authToken)
                .WithId("180720095613").IsTrue(authToken.Authenticated)
                .WithId("180720095619").IsNotNullOrEmpty(gatewayId)
                .WithId("180720095625").IsTrue(zoneNumber >= 1 && zoneNumber <= 6);

            // Uses the same zone path scheme with the "pilot" segment and no query string.
            var uri = "v2/remote/zones/{0}/{1}/pilot".FormatMe(gatewayId, zoneNumber);

            // The boolean itself is the POST body, not a ChangeValueDTO, so no previous value is
            // sent.
            return Factory._.Create<Null>(uri).ExecutePostAsync(authToken, on, cancellationToken);
        }

        public Task<ProxyResult<Null>> EnableOrDisableGeofenceDeroga(AuthToken authToken, string gatewayId, int zoneNumber, bool enabled, CancellationToken cancellationToken)
        {
            // Check thatcondition
            Check.That<PreCondition>()
                .WithId("181012152331").IsNotNull(authToken)
                .WithId("181012152334").IsTrue(authToken.Authenticated)
                .WithId("181012152337").IsNotNullOrEmpty(gatewayId)
                .WithId("181012152341").IsTrue(zoneNumber >= 1 && zoneNumber <= 6);

            // As with SetPilot, only the new flag is posted, with no old value alongside it.
            var uri = "v2/remote/zones/{0}/{1}/geofenceDeroga".FormatMe(gatewayId, zoneNumber);

            return Factory._.Create<Null>(uri).ExecutePostAsync(authToken, enabled, cancellationToken);
        }

        /// <summary>
        /// Lists the available zone names for a gateway. No zone number is involved, so the path
        /// stops at ".../zones/{gatewayId}/nameOptions".
        /// </summary>
        public Task<ProxyResult<List<string>>> NameOptions(AuthToken authToken, string gatewayId, CultureInfo culture, CancellationToken cancellationToken)
        {
            // Unlike the other methods, this check has no zone-range test, and culture is not
            // checked for null.
            Check.That<PreCondition>()
                .WithId("181012152331").IsNotNull(authToken)
                .WithId("181012152334").IsTrue(authToken.Authenticated)
                .WithId("181012152337").IsNotNullOrEmpty(gatewayId);

            // Builds an extended query string directly from HttpUtils._ instead of the base
            // QueryStringBuilder(). The culture parameter therefore replaces the
            // measurement-system flag that the other read call sends.
            var qs = new QueryStringBuilderEx(HttpUtils._);
            qs.Culture(culture);

            var uri = "v2/remote/zones/{0}/nameOptions".FormatMe(gatewayId) + qs;
            // The result is deserialized as a list of strings.
            return Factory._.Create<List<string>>(uri).ExecuteGetAsync(authToken, cancellationToken);
        }

        #endregion
    }
}
