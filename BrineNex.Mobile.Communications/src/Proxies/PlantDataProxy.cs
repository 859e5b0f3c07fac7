/*
 * Sends a mobile client's reads and changes for one remote plant, identified by its gateway id, to
 * the server as HTTP requests under the route "v2/remote/plantData/{gatewayId}". Two methods read
 * data with GET. The other methods post a ChangeValueDTO, which carries the value being written
 * and the value the caller last saw, and expect no result body. Every method follows the same
 * order: validate the token and gateway id, build the route (and, for some, a query string),
 * create a request through the factory, then execute it with the caller's cancellation token. The
 * class keeps no state of its own apart from what it gets from ProxyBase.
 */
#region Usings

using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

#endregion

namespace BrineNex.Mobile.Communications.Proxies
{
    /// <summary>
    /// Implements IPlantDataProxy on top of ProxyBase, which supplies the request factory, the
    /// query-string builder and the UsMeasurementSystem flag used below.
    /// </summary>
    public class PlantDataProxy : ProxyBase,
                                  IPlantDataProxy
    {
        #region Public Methods

        /// <summary>
        /// Reads the full plant data of one gateway; the bool flags are forwarded to the query
        /// string unchanged, and zoneNum narrows the request to one zone only when it has a value.
        /// </summary>
        public Task <ProxyResult <PlantDataDTO>> GetData(AuthToken authToken,
                                                         string gatewayId,
                                                         int? zoneNum,
                                                         bool piggyback,
                                                         bool essentialsOnly,
                                                         bool useGatewayCache,
                                                         CancellationToken cancellationToken)
        {
            // These checks run synchronously, before any request or task exists: the token must be
            // non-null and authenticated, and the gateway id must not be null or empty. Each check
            // carries its own identifier so a failure can be traced to this method.
            Check.That <PreCondition>().WithId("710201000500").IsNotNull(authToken).WithId("710201000501").IsTrue(authToken.Authenticated).WithId("710201000502").IsNotNullOrEmpty(gatewayId, true);
            // SkipObsoletes and TwoPhaseRefresh are always switched on for this read, whatever the
            // caller passes; only piggyback, essentialsOnly, useGatewayCache and the zone come
            // from the arguments.
            var queryStringerBuilder = this.QueryStringBuilder()
                                           .Piggyback(piggyback)
                                           .UsMeasurementSystem(UsMeasurementSystem)
                                           .EssentialsOnly(essentialsOnly)
                                           .UseGatewayCache(useGatewayCache)
                                           .SkipObsoletes(true)
                                           .TwoPhaseRefresh(true);
            // The gateway id is placed into the path as given, with no escaping in this method.
            var query = "v2/remote/plantData/{0}".FormatMe(gatewayId);
            // With zoneNum null no zone parameter is added, so the request covers the whole plant;
            // for example zoneNum 2 adds the zone parameter with value 2.
            if (zoneNum.HasValue)
            {
                queryStringerBuilder.ZoneNum(zoneNum.Value);
            }
            // Appending the builder to a string uses its string form, so the route gets the query
            // string built above. For gateway "GW1" the result starts with
            // "v2/remote/plantData/GW1", followed by that query string.
            query += queryStringerBuilder;
            // The task is returned without being awaited, so the caller observes completion,
            // failure and cancellation of the GET directly.
            return
                this.Factory.Value.Create <PlantDataDTO>(query, false)
                    .ExecuteGetAsync(authToken, cancellationToken);
        }


        /// <summary>
        /// Switches the plant mode. The old mode is sent next to the new one so the server receives
        /// both values of the change.
        /// </summary>
        public Task <ProxyResult <Null>> SetPlantMode(AuthToken authToken,
                                                      string gatewayId,
                                                      ePlantMode newMode,
                                                      ePlantMode oldMode,
                                                      CancellationToken cancellationToken)
        {
            Check.That <PreCondition>().WithId("710201000503").IsNotNull(authToken).WithId("710201000504").IsTrue(authToken.Authenticated).WithId("710201000505").IsNotNullOrEmpty(gatewayId, true);
            // Null as the result type means the POST gives back no payload, only the ProxyResult
            // outcome.
            var method = this.Factory.Value.Create <Null>("v2/remote/plantData/{0}/mode".FormatMe(gatewayId), false);
            // The DTO is filled fluently. Every setter in this class posts a DTO of this shape:
            // the new value and the old value the caller last saw.
            var data = new ChangeValueDTO <ePlantMode>().WithNewValue(newMode)
                                                        .WithOldValue(oldMode);
            return method.ExecutePostAsync(authToken, data, cancellationToken);
        }


        /// <summary>
        /// Sets the holiday expiry; the previous expiry may be absent, for example when no holiday
        /// was active.
        /// </summary>
        public Task <ProxyResult <Null>> SetHoliday(AuthToken authToken,
                                                    string gatewayId,
                                                    DateTime newExpiresOn,
                                                    DateTime? oldExpiresOn,
                                                    CancellationToken cancellationToken)
        {
            Check.That <PreCondition>().WithId("710201000506").IsNotNull(authToken).WithId("710201000507").IsTrue(authToken.Authenticated).WithId("710201000508").IsNotNullOrEmpty(gatewayId, true);
            var method = this.Factory.Value.Create <Null>("v2/remote/plantData/{0}/holiday".FormatMe(gatewayId), false);
            // Both dates are given Unspecified kind, so the posted values carry the same kind
            // whether the caller held Local or Utc times. The conditional needs a DateTime? on
            // both branches, which is why the converted old value goes through ToNullable; a
            // missing old value stays null.
            var data = new ChangeValueDTO <DateTime?>().WithNewValue(newExpiresOn.ToKind(DateTimeKind.Unspecified))
                                                       .WithOldValue(oldExpiresOn.HasValue
                                                                         ? oldExpiresOn.Value.ToKind(DateTimeKind.Unspecified).ToNullable()
                                                                         : null);
            return method.ExecutePostAsync(authToken, data, cancellationToken);
        }


        /// <summary>
        /// Clears the holiday by posting to the same holiday route as SetHoliday, but without a new
        /// expiry.
        /// </summary>
        public Task <ProxyResult <Null>> ResetHoliday(AuthToken authToken,
                                                      string gatewayId,
                                                      DateTime? oldExpiresOn,
                                                      CancellationToken cancellationToken)
        {
            Check.That <PreCondition>().WithId("160330115322").IsNotNull(authToken).WithId("160330115331").IsTrue(authToken.Authenticated).WithId("160330115342").IsNotNullOrEmpty(gatewayId, true);
            var method = this.Factory.Value.Create <Null>("v2/remote/plantData/{0}/holiday".FormatMe(gatewayId), false);
            // Only the old value is set here; NewValue is never assigned, and that absence is what
            // tells this request apart from SetHoliday on the same route. The old value gets the
            // same Unspecified-kind handling as in SetHoliday.
            var data = new ChangeValueDTO <DateTime?>().WithOldValue(oldExpiresOn.HasValue
                                                                         ? oldExpiresOn.Value.ToKind(DateTimeKind.Unspecified).ToNullable()
                                                                         : null);
            // Like every setter, this returns the posting task directly, so the caller's token can
            // cancel the request.
            return method.ExecutePostAsync(authToken, data, cancellationToken);
        }


        /// <summary>
        /// Switches automatic thermoregulation on or off, sending both the new and the previous
        /// bool.
        /// </summary>
        public Task <ProxyResult <Null>> SetAutomaticThermoregulation(AuthToken authToken,
                                                                      string gatewayId,
                                                                      bool newValue,
                                                                      bool oldValue,
                                                                      CancellationToken cancellationToken)
        {
            Check.That <PreCondition>().WithId("710201000509").IsNotNull(authToken).WithId("710201000510").IsTrue(authToken.Authenticated).WithId("710201000511").IsNotNullOrEmpty(gatewayId, true);
            var method = this.Factory.Value.Create <Null>("v2/remote/plantData/{0}/autoThermo".FormatMe(gatewayId), false);
            var data = new ChangeValueDTO <bool>().WithNewValue(newValue)
                                                  .WithOldValue(oldValue);
            return method.ExecutePostAsync(authToken, data, cancellationToken);
        }


        /// <summary>
        /// Sets the domestic hot water temperature. The measurement-system flag goes on the query
        /// string and the decimal temperatures go in the body.
        /// </summary>
        public Task <ProxyResult <Null>> SetDhwTemp(AuthToken authToken,
                                                    string gatewayId,
                                                    decimal newTemp,
                                                    decimal oldTemp,
                                                    CancellationToken cancellationToken)
        {
            Check.That <PreCondition>().WithId("710201000512").IsNotNull(authToken).WithId("710201000513").IsTrue(authToken.Authenticated).WithId("710201000514").IsNotNullOrEmpty(gatewayId, true);
            var query = "v2/remote/plantData/{0}/dhwTemp".FormatMe(gatewayId);
            // The builder carries only the measurement-system flag. The temperature values are not
            // converted here; they are posted as passed in.
            var queryStringerBuilder = this.QueryStringBuilder()
                                           .UsMeasurementSystem(UsMeasurementSystem);
            // The null-conditional ToString means a null builder adds nothing, because
            // concatenating a null string leaves the route unchanged.
            var method = this.Factory.Value.Create <Null>(query + queryStringerBuilder?.ToString(), false);
            var data = new ChangeValueDTO <decimal>().WithNewValue(newTemp)
                                                     .WithOldValue(oldTemp);
            return method.ExecutePostAsync(authToken, data, cancellationToken);
        }


        /// <summary>
        /// Posts a whole TemperaturesDTO pair for the hot water time program. The
        /// measurement-system flag is added to the route the same way as in SetDhwTemp.
        /// </summary>
        public Task <ProxyResult <Null>> SetDhwTimeProgTemperatures(AuthToken authToken,
                                                                    string gatewayId,
                                                                    TemperaturesDTO newTemperatures,
                                                                    TemperaturesDTO oldTemperatures,
                                                                    CancellationToken cancellationToken)
        {
            Check.That <PreCondition>().WithId("180504142129").IsNotNull(authToken).WithId("180504142137").IsTrue(authToken.Authenticated).WithId("180504142143").IsNotNullOrEmpty(gatewayId, true);
            var query = "v2/remote/plantData/{0}/dhwTimeProgTemperatures".FormatMe(gatewayId);
            var queryStringerBuilder = this.QueryStringBuilder()
                                           .UsMeasurementSystem(UsMeasurementSystem);
            // The route plus query string is created and posted exactly as in SetDhwTemp; the DTOs
            // are passed on without a null check in this method.
            var method = this.Factory.Value.Create <Null>(query + queryStringerBuilder?.ToString(), false);
            var data = new ChangeValueDTO <TemperaturesDTO>().WithNewValue(newTemperatures)
                                                             .WithOldValue(oldTemperatures);
            return method.ExecutePostAsync(authToken, data, cancellationToken);
        }


        /// <summary>
        /// Sets the hybrid system mode, sending the new and the previous enum value.
        /// </summary>
        public Task <ProxyResult <Null>> SetHybridSystemHybridMode(AuthToken authToken,
                                                                   string gatewayId,
                                                                   eHybridMode newMode,
                                                                   eHybridMode oldMode,
                                                                   CancellationToken cancellationToken)
        {
            Check.That <PreCondition>().WithId("160607131738").IsNotNull(authToken).WithId("160607131742").IsTrue(authToken.Authenticated).WithId("160607131746").IsNotNullOrEmpty(gatewayId, true);
            var method = this.Factory.Value.Create <Null>("v2/remote/plantData/{0}/hybridSysHybridMode".FormatMe(gatewayId), false);
            var data = new ChangeValueDTO <eHybridMode>().WithNewValue(newMode)
                                                         .WithOldValue(oldMode);
            return method.ExecutePostAsync(authToken, data, cancellationToken);
        }


        /// <summary>
        /// Sets the tank charge mode of the hybrid system; same pattern as the other enum setters,
        /// on its own route.
        /// </summary>
        public Task <ProxyResult <Null>> SetHybridSystemTankChargeMode(AuthToken authToken,
                                                                       string gatewayId,
                                                                       eHybridTankChargeMode newMode,
                                                                       eHybridTankChargeMode oldMode,
                                                                       CancellationToken cancellationToken)
        {
            Check.That <PreCondition>().WithId("160607131844").IsNotNull(authToken).WithId("160607131848").IsTrue(authToken.Authenticated).WithId("160607131851").IsNotNullOrEmpty(gatewayId, true);
            var method = this.Factory.Value.Create <Null>("v2/remote/plantData/{0}/hybridSysTankChargeMode".FormatMe(gatewayId), false);
            var data = new ChangeValueDTO <eHybridTankChargeMode>().WithNewValue(newMode)
                                                                   .WithOldValue(oldMode);
            return method.ExecutePostAsync(authToken, data, cancellationToken);
        }


        /// <summary>
        /// Toggles quiet mode of the hybrid system. It is a separate route from the heat pump quiet
        /// mode in SetHpSystemQuietMode.
        /// </summary>
        public Task <ProxyResult <Null>> SetHybridSystemQuietMode(AuthToken authToken,
                                                                  string gatewayId,
                                                                  bool newValue,
                                                                  bool oldValue,
                                                                  CancellationToken cancellationToken)
        {
            Check.That <PreCondition>().WithId("160726103127").IsNotNull(authToken).WithId("160726103135").IsTrue(authToken.Authenticated).WithId("160726103143").IsNotNullOrEmpty(gatewayId, true);
            var method = this.Factory.Value.Create <Null>("v2/remote/plantData/{0}/hybridSysQuietMode".FormatMe(gatewayId), false);
            var data = new ChangeValueDTO <bool>().WithNewValue(newValue)
                                                  .WithOldValue(oldValue);
            return method.ExecutePostAsync(authToken, data, cancellationToken);
        }


        /// <summary>
        /// Toggles the boost of the component this route names vmcBoost, sending new and previous
        /// bool values.
        /// </summary>
        public Task <ProxyResult <Null>> SetVmcBoost(AuthToken authToken,
                                                     string gatewayId,
                                                     bool newValue,
                                                     bool oldValue,
                                                     CancellationToken cancellationToken)
        {
            Check.That <PreCondition>().WithId("180104113841").IsNotNull(authToken).WithId("180104113848").IsTrue(authToken.Authenticated).WithId("180104113855").IsNotNullOrEmpty(gatewayId, true);
            var method = this.Factory.Value.Create <Null>("v2/remote/plantData/{0}/vmcBoost".FormatMe(gatewayId), false);
            var data = new ChangeValueDTO <bool>().WithNewValue(newValue)
                                                  .WithOldValue(oldValue);
            return method.ExecutePostAsync(authToken, data, cancellationToken);
        }


        /// <summary>
        /// Sets the hot water mode, sending the new mode and, in the parameter named oldValue, the
        /// mode the caller last saw.
        /// </summary>
        public Task <ProxyResult <Null>> SetDhwMode(AuthToken authToken,
                                                    string gatewayId,
                                                    eDhwMode newMode,
                                                    eDhwMode oldValue,
                                                    CancellationToken cancellationToken)
        {
            Check.That <PreCondition>().WithId("710201000503").IsNotNull(authToken).WithId("710201000504").IsTrue(authToken.Authenticated).WithId("710201000505").IsNotNullOrEmpty(gatewayId, true);
            var method = this.Factory.Value.Create <Null>("v2/remote/plantData/{0}/dhwMode".FormatMe(gatewayId), false);
            var data = new ChangeValueDTO <eDhwMode>().WithNewValue(newMode)
                                                      .WithOldValue(oldValue);
            return method.ExecutePostAsync(authToken, data, cancellationToken);
        }


        /// <summary>
        /// Toggles heat pump quiet mode; same shape as SetHybridSystemQuietMode but posted to
        /// hpSysQuietMode.
        /// </summary>
        public Task <ProxyResult <Null>> SetHpSystemQuietMode(AuthToken authToken,
                                                              string gatewayId,
                                                              bool newValue,
                                                              bool oldValue,
                                                              CancellationToken cancellationToken)
        {
            Check.That <PreCondition>().WithId("160607132147").IsNotNull(authToken).WithId("160607132151").IsTrue(authToken.Authenticated).WithId("160607132154").IsNotNullOrEmpty(gatewayId, true);
            var method = this.Factory.Value.Create <Null>("v2/remote/plantData/{0}/hpSysQuietMode".FormatMe(gatewayId), false);
            var data = new ChangeValueDTO <bool>().WithNewValue(newValue)
                                                  .WithOldValue(oldValue);
            return method.ExecutePostAsync(authToken, data, cancellationToken);
        }


        /// <summary>
        /// Turns the heat pump hot water boost on or off, sending both bool values.
        /// </summary>
        public Task <ProxyResult <Null>> SetHpSystemBoostDhw(AuthToken authToken,
                                                             string gatewayId,
                                                             bool newValue,
                                                             bool oldValue,
                                                             CancellationToken cancellationToken)
        {
            Check.That <PreCondition>().WithId("160607132221").IsNotNull(authToken).WithId("160607132227").IsTrue(authToken.Authenticated).WithId("160607132231").IsNotNullOrEmpty(gatewayId, true);
            var method = this.Factory.Value.Create <Null>("v2/remote/plantData/{0}/hpSysBoostDhw".FormatMe(gatewayId), false);
            var data = new ChangeValueDTO <bool>().WithNewValue(newValue)
                                                  .WithOldValue(oldValue);
            return method.ExecutePostAsync(authToken, data, cancellationToken);
        }


        /// <summary>
        /// Reads the system state of one gateway with a GET. Its query string carries only the
        /// measurement-system flag, unlike GetData, which adds several options.
        /// </summary>
        public Task <ProxyResult <SystemStateDTO>> GetSystemState(AuthToken authToken,
                                                                  string gatewayId,
                                                                  CancellationToken cancellationToken)
        {
            Check.That <PreCondition>().WithId("181017103158").IsNotNull(authToken).WithId("181017103202").IsTrue(authToken.Authenticated).WithId("181017103206").IsNotNullOrEmpty(gatewayId, true);
            var queryStringerBuilder = this.QueryStringBuilder()
                                           .UsMeasurementSystem(UsMeasurementSystem);
            var query = "v2/remote/plantData/{0}/systemState".FormatMe(gatewayId);
            // The builder's string form is appended here, as in GetData, before the request is
            // created.
            query += queryStringerBuilder;
            return
                this.Factory.Value.Create <SystemStateDTO>(query, false)
                    .ExecuteGetAsync(authToken, cancellationToken);
        }


        /// <summary>
        /// Unlike the other setters, the caller builds the ChangeValueDTO itself, so its new and
        /// old settings are posted exactly as supplied.
        /// </summary>
        public Task <ProxyResult <Null>> SetPlantSettings(AuthToken authToken,
                                                          string gatewayId,
                                                          ChangeValueDTO <PlantSettingsDTO> data,
                                                          CancellationToken cancellationToken)
        {
            // Only the token and gateway id are checked; data goes to ExecutePostAsync without a
            // null check in this method. The route segment is plantSettingsTitle, as written.
            Check.That <PreCondition>().WithId("181029122732").IsNotNull(authToken).WithId("181029122742").IsTrue(authToken.Authenticated).WithId("181029122752").IsNotNullOrEmpty(gatewayId, true);
            return
                this.Factory.Value.Create <Null>("v2/remote/plantData/{0}/plantSettingsTitle".FormatMe(gatewayId), false)
                    .ExecutePostAsync(authToken, data, cancellationToken);
        }

        #endregion
    }
}
