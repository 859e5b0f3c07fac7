/*
 * Decorates an ICatProxy so that each of its two calls is retried once when the first attempt
 * returns status 405 and the token renewal succeeds. Both methods follow the same sequence: call
 * the inner proxy, check the status, try renewal through the base class's renewal service, then
 * repeat the identical call.
 */
namespace BrineNex.Mobile.Communications.Proxies
{
	using Common.Communications.Models;
	using System.Threading;
	using System.Threading.Tasks;
	using UtilsLite;
	using UtilsLite.Diagnostics;

	public class CatProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, ICatProxy
	{
		/// <summary>
		/// Only this status leads to renewal; any other result passes straight back to the caller.
		/// </summary>
		private const int ForceAuthTokenRenewalStatusCode = 405;

		public async Task<ProxyResult<CatProfileDTO>> GetProfile(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
		{
			ProxyResult<CatProfileDTO> result = await m_catProxy.GetProfile(authToken, gatewayId, cancellationToken);

			if ((int)result.StatusCode == ForceAuthTokenRenewalStatusCode)
			{
				bool renewed = await authToken.TryRenewAsync(RenewalService.Value, cancellationToken);

				if (renewed)
				{
					result = await m_catProxy.GetProfile(authToken, gatewayId, cancellationToken);
				}
			}

			return result;
		}

		public async Task<ProxyResult<Null>> SetTelemanagement(AuthToken authToken, string gatewayId, bool readOnly, CancellationToken cancellationToken)
		{
			ProxyResult<Null> result = await m_catProxy.SetTelemanagement(authToken, gatewayId, readOnly, cancellationToken);

			// The same 405 path as GetProfile applies here, so a POST may be sent twice.
			if ((int)result.StatusCode == ForceAuthTokenRenewalStatusCode)
			{
				bool renewed = await authToken.TryRenewAsync(RenewalService.Value, cancellationToken);

				if (renewed)
				{
					// The retry's result is returned even if it is again 405; nothing loops.
					result = await m_catProxy.SetTelemanagement(authToken, gatewayId, readOnly, cancellationToken);
				}
			}

			return result;
		}

		public CatProxyWithAuthTokenRenewal(ICatProxy catProxy)
		{
			// The inner proxy is fixed here and cannot be null.
			Check.That<PreCondition>().WithId("150918150813").IsNotNull(catProxy);

			m_catProxy = catProxy;
		}

		private readonly ICatProxy m_catProxy;
	}
}
