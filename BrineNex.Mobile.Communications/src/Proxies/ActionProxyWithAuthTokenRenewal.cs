/*
 * Wraps another IActionProxy so that when GetMostRecent comes back with status 405, the token is
 * renewed once and, if renewal succeeds, the identical request is sent one more time.
 */
namespace BrineNex.Mobile.Communications.Proxies
{
	using Common.Communications.Models;
	using System.Collections.Generic;
	using System.Threading;
	using System.Threading.Tasks;
	using UtilsLite.Diagnostics;

	public class ActionProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IActionProxy
	{
		/// <summary>
		/// This status triggers a renewal attempt; results with any other status are returned
		/// untouched.
		/// </summary>
		private const int ForceAuthTokenRenewalStatusCode = 405;

		public async Task<ProxyResult<IList<ActionDTO>>> GetMostRecent(AuthToken authToken, string gatewayId, int? zoneNum, int take, CancellationToken cancellationToken)
		{
			ProxyResult<IList<ActionDTO>> result = await m_actionProxy.GetMostRecent(authToken, gatewayId, zoneNum, take, cancellationToken);

			if ((int)result.StatusCode == ForceAuthTokenRenewalStatusCode)
			{
				// The renewal service comes from the base class and the cancellation token is
				// passed through, so cancelling also stops the renewal.
				bool renewed = await authToken.TryRenewAsync(RenewalService.Value, cancellationToken);

				if (renewed)
				{
					// There is at most one retry, with the same arguments and the same token
					// instance; if it also returns 405, that result is returned as is.
					result = await m_actionProxy.GetMostRecent(authToken, gatewayId, zoneNum, take, cancellationToken);
				}
			}

			return result;
		}

		public ActionProxyWithAuthTokenRenewal(IActionProxy actionProxy)
		{
			// A null inner proxy fails here at construction instead of on the first call.
			Check.That<PreCondition>().WithId("161121125518").IsNotNull(actionProxy);

			m_actionProxy = actionProxy;
		}

		private readonly IActionProxy m_actionProxy;
	}
}
