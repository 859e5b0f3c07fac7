/*
 * Wraps another IPlantProxy so that each plant operation can be repeated once after the auth token
 * is renewed. Every method forwards its arguments to the wrapped proxy and inspects the result's
 * status code. When the code is 405, the method asks the authToken to renew itself through the
 * RenewalService value inherited from the base class. If that renewal reports success, the same
 * call is made again and its result is returned. For any other status, or when renewal fails, the
 * first result goes back unchanged, and the class keeps no state beyond the wrapped proxy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite.Diagnostics;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;

namespace BrineNex.Mobile.Communications.Proxies
{
	[SuppressMessage("ReSharper", "SuspiciousTypeConversion.Global")]
	[SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
	public class PlantProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IPlantProxy
	{
		/// <summary>
		/// The proxy that does the real work. It is assigned once in the constructor and checked
		/// there, so the methods below call it without null checks.
		/// </summary>
		private readonly IPlantProxy m_plantProxy;

		public PlantProxyWithAuthTokenRenewal(IPlantProxy plantProxy)
		{
			// Fails the precondition when plantProxy is null, before the field is assigned, so a
			// wrapper with no inner proxy cannot be built.
			Check.That<PreCondition>().WithId("150918151936")
				.IsNotNull(plantProxy);

			m_plantProxy = plantProxy;
		}

		public async Task<ProxyResult<IList<RemoteLitePlantDTO>>> AllMy(AuthToken authToken, CancellationToken cancellationToken)
		{
			// First attempt, made with the token exactly as the caller supplied it.
			ProxyResult<IList<RemoteLitePlantDTO>> result = await m_plantProxy.AllMy(authToken, cancellationToken);

			// The conditional short-circuits: for any status other than 405, TryRenewAsync is
			// never called. If renewal returns false, the 405 result is returned to the caller. At
			// most one retry is made, and if it also yields 405, that result is returned as is
			// with no further renewal. The retry passes the same authToken instance, so it depends
			// on whatever renewal changed on that object.
			return (int) result.StatusCode != 405 || !await authToken.TryRenewAsync(RenewalService.Value, cancellationToken) ?
				result :
				await m_plantProxy.AllMy(authToken, cancellationToken);
		}

		public async Task<ProxyResult<UtilsLite.Null>> RenamePlant(AuthToken authToken, string gatewayId, string plantName, CancellationToken cancellationToken)
		{
			ProxyResult<UtilsLite.Null> result = await m_plantProxy.RenamePlant(authToken, gatewayId, plantName, cancellationToken);

			// For a write such as this rename, the request reaches the inner proxy a second time
			// only after a 405 followed by a successful renewal.
			return (int) result.StatusCode != 405 || !await authToken.TryRenewAsync(RenewalService.Value, cancellationToken) ?
				result :
				await m_plantProxy.RenamePlant(authToken, gatewayId, plantName, cancellationToken);
		}

		public async Task<ProxyResult<UtilsLite.Null>> SetLocation(AuthToken authToken, string gatewayId, LocationDTO location, CancellationToken cancellationToken)
		{
			ProxyResult<UtilsLite.Null> result = await m_plantProxy.SetLocation(authToken, gatewayId, location, cancellationToken);

			return (int) result.StatusCode != 405 || !await authToken.TryRenewAsync(RenewalService.Value, cancellationToken) ?
				result :
				await m_plantProxy.SetLocation(authToken, gatewayId, location, cancellationToken);
		}

		public async Task<ProxyResult<List<BusDeviceInfoDTO>>> BusDevices(AuthToken authToken, string gatewayId, System.Globalization.CultureInfo culture, CancellationToken cancellationToken)
		{
			ProxyResult<List<BusDeviceInfoDTO>> result = await m_plantProxy.BusDevices(authToken, gatewayId, culture, cancellationToken);

			// The culture is forwarded unchanged to both attempts, so a retried listing uses the
			// same culture as the first one.
			return (int) result.StatusCode != 405 || !await authToken.TryRenewAsync(RenewalService.Value, cancellationToken) ?
				result :
				await m_plantProxy.BusDevices(authToken, gatewayId, culture, cancellationToken);
		}

		public async Task<ProxyResult<UtilsLite.Null>> SetConsumptionsSettings(AuthToken authToken, string gatewayId, ConsumptionsSettingsDTO consumptionSettings, CancellationToken cancellationToken)
		{
			ProxyResult<UtilsLite.Null> result = await m_plantProxy.SetConsumptionsSettings(authToken, gatewayId, consumptionSettings, cancellationToken);

			// The settings object passed to the retry is the same instance as in the first call.
			// The wrapper never reads or alters it.
			return (int) result.StatusCode != 405 || !await authToken.TryRenewAsync(RenewalService.Value, cancellationToken) ?
				result :
				await m_plantProxy.SetConsumptionsSettings(authToken, gatewayId, consumptionSettings, cancellationToken);
		}

		public async Task<ProxyResult<ConsumptionsSettingsDTO>> GetConsumptionsSettings(AuthToken authToken, string gatewayId, RemotePlantFeaturesDTO features, CancellationToken cancellationToken)
		{
			ProxyResult<ConsumptionsSettingsDTO> result = await m_plantProxy.GetConsumptionsSettings(authToken, gatewayId, features, cancellationToken);

			// The features argument is passed through untouched to both calls. Only the status
			// code of the result is examined here.
			return (int) result.StatusCode != 405 || !await authToken.TryRenewAsync(RenewalService.Value, cancellationToken) ?
				result :
				await m_plantProxy.GetConsumptionsSettings(authToken, gatewayId, features, cancellationToken);
		}

		public async Task<ProxyResult<GatewayInfoDTO>> GatewayInfo(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
		{
			ProxyResult<GatewayInfoDTO> result = await m_plantProxy.GatewayInfo(authToken, gatewayId, cancellationToken);

			return (int) result.StatusCode != 405 || !await authToken.TryRenewAsync(RenewalService.Value, cancellationToken) ?
				result :
				await m_plantProxy.GatewayInfo(authToken, gatewayId, cancellationToken);
		}

		public async Task<ProxyResult<UtilsLite.Null>> SetMeasurementSystem(AuthToken authToken, string gatewayId, eMeasurementSystemDTO measurementSystem, CancellationToken cancellationToken)
		{
			ProxyResult<UtilsLite.Null> result = await m_plantProxy.SetMeasurementSystem(authToken, gatewayId, measurementSystem, cancellationToken);

			// The same single-retry rule applies here: the returned value always comes from the
			// last call that was made.
			return (int) result.StatusCode != 405 || !await authToken.TryRenewAsync(RenewalService.Value, cancellationToken) ?
				result :
				await m_plantProxy.SetMeasurementSystem(authToken, gatewayId, measurementSystem, cancellationToken);
		}

		public async Task<ProxyResult<UtilsLite.Null>> SetGmapsLocation(AuthToken authToken, string gatewayId, GoogleMapsDataDTO GoogleMapsData, CancellationToken cancellationToken)
		{
			ProxyResult<UtilsLite.Null> result = await m_plantProxy.SetGmapsLocation(authToken, gatewayId, GoogleMapsData, cancellationToken);

			return (int) result.StatusCode != 405 || !await authToken.TryRenewAsync(RenewalService.Value, cancellationToken) ?
				result :
				await m_plantProxy.SetGmapsLocation(authToken, gatewayId, GoogleMapsData, cancellationToken);
		}

		public async Task<ProxyResult<UtilsLite.Null>> RenamePlantEtc(AuthToken authToken, string gatewayId, RenamePlantEtcDTO renamePlantEtcDTO, CancellationToken cancellationToken)
		{
			ProxyResult<UtilsLite.Null> result = await m_plantProxy.RenamePlantEtc(authToken, gatewayId, renamePlantEtcDTO, cancellationToken);

			return (int) result.StatusCode != 405 || !await authToken.TryRenewAsync(RenewalService.Value, cancellationToken) ?
				result :
				await m_plantProxy.RenamePlantEtc(authToken, gatewayId, renamePlantEtcDTO, cancellationToken);
		}

		public async Task<ProxyResult<RemotePlantFeaturesDTO>> Features(AuthToken authToken, string gatewayId, bool eagerMode, CancellationToken cancellationToken)
		{
			ProxyResult<RemotePlantFeaturesDTO> result = await m_plantProxy.Features(authToken, gatewayId, eagerMode, cancellationToken);

			// eagerMode is forwarded as given on both attempts, so renewal never changes how the
			// features are requested.
			return (int) result.StatusCode != 405 || !await authToken.TryRenewAsync(RenewalService.Value, cancellationToken) ?
				result :
				await m_plantProxy.Features(authToken, gatewayId, eagerMode, cancellationToken);
		}

		public async Task<ProxyResult<UtilsLite.Null>> Reset(AuthToken authToken, string gatewayId, eGwResetTypeDTO type, CancellationToken cancellationToken)
		{
			ProxyResult<UtilsLite.Null> result = await m_plantProxy.Reset(authToken, gatewayId, type, cancellationToken);

			// A reset request is sent a second time only in the 405-then-renewed case, so the
			// caller sees the outcome of the final attempt.
			return (int) result.StatusCode != 405 || !await authToken.TryRenewAsync(RenewalService.Value, cancellationToken) ?
				result :
				await m_plantProxy.Reset(authToken, gatewayId, type, cancellationToken);
		}

	}
}
