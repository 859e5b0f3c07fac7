/*
 * Wraps another plant-data proxy and forwards each call to it unchanged. When the inner result
 * carries HTTP 405 Method Not Allowed, it asks the auth token to renew itself through the base
 * class's renewal service. If renewal succeeds, it repeats the same call once. All four members
 * follow this pattern, so a caller gets either the first response or the retried one after a
 * successful renewal.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Communications.Proxies
{
	public class BsbPlantDataProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IBsbPlantDataProxy
	{
		/// <summary>
		/// The wrapped proxy that does the real work; each call reaches it at least once and at
		/// most twice.
		/// </summary>
		private readonly IBsbPlantDataProxy m_plantProxy;

		public BsbPlantDataProxyWithAuthTokenRenewal(IBsbPlantDataProxy plantProxy)
		{
			// Rejects a null inner proxy at construction, so the calls below never need to check
			// it.
			Check.That<PreCondition>().WithId("161102144617").IsNotNull(plantProxy);

			m_plantProxy = plantProxy;
		}

		#region IBsbPlantDataProxy Members

		public async Task<ProxyResult<BsbPlantDataDTO>> GetData(AuthToken authToken,
		                                                         String gatewayId,
		                                                         Int32? zoneNum,
		                                                         Boolean isFirstRoundTrip,
		                                                         CancellationToken cancellationToken)
		{
			var response = await m_plantProxy.GetData(authToken, gatewayId, zoneNum, isFirstRoundTrip,
			                                          cancellationToken);

			// Only 405 gets special handling; any other status, success included, falls through
			// and the first response is returned as is.
			switch (response.StatusCode)
			{
				case System.Net.HttpStatusCode.MethodNotAllowed:
					// If renewal fails, the switch exits and the original 405 response goes back
					// to the caller with no second attempt.
					if (!await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
						break;

					// The same authToken instance is passed again, so the retry depends on renewal
					// having updated that object. A second 405 is returned without another
					// renewal, which keeps the retry count at one.
					response = await m_plantProxy.GetData(authToken, gatewayId, zoneNum, isFirstRoundTrip,
					                                      cancellationToken);
					break;
			}

			return response;
		}

		/// <summary>
		/// Same renew-and-retry-once handling as GetData, applied to the hot-water mode change; new
		/// and old mode are forwarded untouched.
		/// </summary>
		public async Task<ProxyResult<Null>> SetDhwMode(AuthToken authToken,
		                                                String gatewayId,
		                                                eBsbDhwMode newMode,
		                                                eBsbDhwMode oldMode,
		                                                CancellationToken cancellationToken)
		{
			var response = await m_plantProxy.SetDhwMode(authToken, gatewayId, newMode, oldMode, cancellationToken);

			switch (response.StatusCode)
			{
				case System.Net.HttpStatusCode.MethodNotAllowed:
					if (!await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
						break;

					response = await m_plantProxy.SetDhwMode(authToken, gatewayId, newMode, oldMode,
					                                         cancellationToken);
					break;
			}

			return response;
		}

		/// <summary>
		/// Same pattern for the hot-water comfort temperature, with new and old values passed
		/// through unchanged.
		/// </summary>
		public async Task<ProxyResult<Null>> SetDhwComfortTemp(AuthToken authToken,
		                                                       String gatewayId,
		                                                       decimal newValue,
		                                                       decimal oldValue,
		                                                       CancellationToken cancellationToken)
		{
			var response = await m_plantProxy.SetDhwComfortTemp(authToken, gatewayId, newValue, oldValue, cancellationToken);

			switch (response.StatusCode)
			{
				case System.Net.HttpStatusCode.MethodNotAllowed:
					if (!await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
						break;

					response = await m_plantProxy.SetDhwComfortTemp(authToken, gatewayId, newValue, oldValue, cancellationToken);
					break;
			}

			return response;
		}

		/// <summary>
		/// Same pattern for setting the hot-water temperatures object.
		/// </summary>
		public async Task<ProxyResult<Null>> SetDhwTemperatures(AuthToken authToken,
		                                                        String gatewayId,
		                                                        TemperaturesDTO newTemperatures,
		                                                        TemperaturesDTO oldTemperatures,
		                                                        CancellationToken cancellationToken)
		{
			var response = await m_plantProxy.SetDhwTemperatures(authToken, gatewayId, newTemperatures, oldTemperatures,
			                                                     cancellationToken);

			switch (response.StatusCode)
			{
				case System.Net.HttpStatusCode.MethodNotAllowed:
					if (!await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
						break;

					response = await m_plantProxy.SetDhwTemperatures(authToken, gatewayId, newTemperatures, oldTemperatures,
					                                                 cancellationToken);
					break;
			}

			return response;
		}

		#endregion
	}
}
