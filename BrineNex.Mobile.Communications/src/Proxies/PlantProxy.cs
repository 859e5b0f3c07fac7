/*
 * Wraps the plant and site endpoints of the remote API as typed calls. Each method of PlantProxy
 * checks its arguments with a precondition chain, builds a relative path from a template and the
 * gateway id, and hands it to the factory to run an authenticated GET or POST. Results come back
 * as ProxyResult tasks, with Null as the type argument for calls whose response carries no data.
 * The methods keep no state of their own: the auth token and cancellation token pass straight
 * through to the created request, and query parameters come from the QueryStringBuilder inherited
 * from ProxyBase.
 */
namespace BrineNex.Mobile.Communications.Proxies
{
    using BrineNex.Common.Communications.Models.Remote;
    using BrineNex.Common.Communications.Models;
    using UtilsLite;
    using UtilsLite.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using BrineNex.Mobile.Communications.Infrastructure;
    using System.Globalization;
    using UtilsLite.Extensions;

    /// <summary>
    /// None of the methods are async; each returns the request's task directly, so a failure raised
    /// by a precondition check reaches the caller at call time instead of inside the returned task.
    /// </summary>
    public class PlantProxy : ProxyBase, IPlantProxy
    {
        #region Public Methods and Operators

        /// <summary>
        /// Lists the caller's plants in their lite form; it is the only call here without a gateway
        /// id, so its path is a constant.
        /// </summary>
        public Task<ProxyResult<IList<RemoteLitePlantDTO>>> AllMy(AuthToken authToken, CancellationToken cancellationToken)
        {
            // authToken.Authenticated is evaluated as the argument of IsTrue, so it is read only
            // after IsNotNull(authToken) has run; the same order holds in every chain below.
            Check.That<PreCondition>().WithId("161027171738").IsNotNull(authToken).WithId("161027171751").IsTrue(authToken.Authenticated);
            const string apiMethod = "v2/remote/plants/lite";
            return Factory._.Create<IList<RemoteLitePlantDTO>>(apiMethod).ExecuteGetAsync(authToken, cancellationToken);
        }


        public Task<ProxyResult<Null>> RenamePlant(AuthToken authToken, string gatewayId, string plantName, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("161027171845").IsNotNull(authToken).WithId("161027171848").IsTrue(authToken.Authenticated).WithId("161027171851").IsNotNullOrEmpty(gatewayId, true);
            // The new name travels as the POST body, not in the path; only the gateway id is
            // passed to FormatMe with the path template.
            return Factory._.Create<Null>("v2/remote/plants/{0}/name".FormatMe(gatewayId)).ExecutePostAsync(authToken, plantName, cancellationToken);
        }


        public Task<ProxyResult<Null>> RenamePlantEtc(AuthToken authToken, string gatewayId, RenamePlantEtcDTO renamePlantEtc, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("190328142959").IsNotNull(authToken).WithId("190328143004").IsTrue(authToken.Authenticated).WithId("190328143010").IsNotNullOrEmpty(gatewayId, true).WithId("190328143016").IsNotNull(renamePlantEtc);
            // The whole RenamePlantEtcDTO is posted as the body of a single request to the
            // renameEtc route.
            return Factory._.Create<Null>("v2/remote/plants/{0}/renameEtc".FormatMe(gatewayId)).ExecutePostAsync(authToken, renamePlantEtc, cancellationToken);
        }

        public Task<ProxyResult<RemotePlantFeaturesDTO>> Features(AuthToken authToken, string gatewayId, bool eagerMode, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("190328142959").IsNotNull(authToken).WithId("190328143004").IsTrue(authToken.Authenticated).WithId("190328143010").IsNotNullOrEmpty(gatewayId, true);
            // The query part from the inherited QueryStringBuilder is concatenated onto the
            // formatted path, so eagerMode reaches the server only through the query string, never
            // through the path.
            var uri = "v2/remote/plants/{0}/features".FormatMe(gatewayId) + QueryStringBuilder().EagerMode(eagerMode);
            return Factory._.Create<RemotePlantFeaturesDTO>(uri).ExecuteGetAsync(authToken, cancellationToken);
        }
            

        public Task<ProxyResult<Null>> Reset(AuthToken authToken, string gatewayId, eGwResetTypeDTO type, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("170710145836").IsNotNull(authToken).WithId("170710145839").IsTrue(authToken.Authenticated);
            var uri = "v2/remote/plants/{0}/reset".FormatMe(gatewayId);
            // The reset type enum is the POST body, while the gateway id shapes only the path.
            return Factory._.Create<Null>(uri).ExecutePostAsync(authToken, type, cancellationToken);
        }


        public Task<ProxyResult<Null>> SetLocation(AuthToken authToken, string gatewayId, LocationDTO location, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("150721165653").IsNotNull(authToken).WithId("150721165715").IsTrue(authToken.Authenticated).WithId("150721165720").IsNotNullOrEmpty(gatewayId, true).WithId("150721165832").IsNotNull(location);
            // Location updates go to the sites route instead of the remote plants routes, with the
            // gateway id filling the site slot of the template.
            return Factory._.Create<Null>("v2/sites/{0}".FormatMe(gatewayId)).ExecutePostAsync(authToken, location, cancellationToken);
        }

        public Task<ProxyResult<List<BusDeviceInfoDTO>>> BusDevices(AuthToken authToken, string gatewayId, CultureInfo culture, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("171018164353").IsNotNull(authToken).WithId("171018164356").IsTrue(authToken.Authenticated).WithId("171018164359").IsNotNullOrEmpty(gatewayId, true).WithId("150903164307").IsNotNull(culture);
            // The culture is sent through the query string appended to the path; a null culture is
            // rejected by the IsNotNull check above before the URI is built.
            var uri = "v2/remote/plants/{0}/busDevices".FormatMe(gatewayId) + QueryStringBuilder().Culture(culture);
            return Factory._.Create<List<BusDeviceInfoDTO>>(uri).ExecuteGetAsync(authToken, cancellationToken);
        }

        public Task<ProxyResult<Null>> SetConsumptionsSettings(AuthToken authToken, string gatewayId, ConsumptionsSettingsDTO consumptionSettings, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("180206114604").IsNotNull(authToken).WithId("180206114611").IsTrue(authToken.Authenticated).WithId("180206114618").IsNotNullOrEmpty(gatewayId, true).WithId("180206115445").IsNotNull(consumptionSettings);
            // The settings DTO is posted as the body, and the Null result type means no payload is
            // expected back.
            var uri = "v2/remote/plants/{0}/consumptionsSettings".FormatMe(gatewayId);
            return Factory._.Create<Null>(uri).ExecutePostAsync(authToken, consumptionSettings, cancellationToken);
        }

        public Task<ProxyResult<ConsumptionsSettingsDTO>> GetConsumptionsSettings(AuthToken authToken, string gatewayId, RemotePlantFeaturesDTO features, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("191001110746").IsNotNull(authToken).WithId("191001110749").IsTrue(authToken.Authenticated).WithId("191001110754").IsNotNullOrEmpty(gatewayId, true).WithId("191001110757").IsNotNull(features);
            var uri = "v2/remote/plants/{0}/getConsumptionsSettings".FormatMe(gatewayId);
            // Settings are fetched with a POST rather than a GET because the request carries the
            // features DTO as its body; the typed result is the ConsumptionsSettingsDTO read from
            // the response.
            return Factory._.Create<ConsumptionsSettingsDTO>(uri).ExecutePostAsync(authToken, features, cancellationToken);
        }

        public Task<ProxyResult<GatewayInfoDTO>> GatewayInfo(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("180615104413").IsNotNull(authToken).WithId("180615104417").IsTrue(authToken.Authenticated).WithId("180615104429").IsNotNullOrEmpty(gatewayId, true);
            var uri = "v2/remote/plants/{0}/gatewayInfo".FormatMe(gatewayId);
            // Plain GET with no body or query string, returning the gateway info for the given id.
            return Factory._.Create<GatewayInfoDTO>(uri).ExecuteGetAsync(authToken, cancellationToken);
        }

        public Task<ProxyResult<Null>> SetMeasurementSystem(AuthToken authToken, string gatewayId, eMeasurementSystemDTO measurementSystem, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("180615104413").IsNotNull(authToken).WithId("180615104417").IsTrue(authToken.Authenticated).WithId("180615104429").IsNotNullOrEmpty(gatewayId, true);
            var uri = "v2/remote/plants/{0}/measurementSystem".FormatMe(gatewayId);
            // The measurement system enum is posted as the body, and no payload is expected in
            // return.
            return Factory._.Create<Null>(uri).ExecutePostAsync(authToken, measurementSystem, cancellationToken);
        }

        public Task<ProxyResult<Null>> SetGmapsLocation(AuthToken authToken, string gatewayId, GoogleMapsDataDTO GoogleMapsData, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("150721165653").IsNotNull(authToken).WithId("150721165715").IsTrue(authToken.Authenticated).WithId("150721165720").IsNotNullOrEmpty(gatewayId, true).WithId("150721165832").IsNotNull(GoogleMapsData);
            // Uses the same sites route as SetLocation with a gmaps suffix, posting the map data
            // as the body.
            return Factory._.Create<Null>("v2/sites/{0}/gmaps".FormatMe(gatewayId)).ExecutePostAsync(authToken, GoogleMapsData, cancellationToken);
        }


        #endregion
    }
}
