/*
 * Wraps another IGwRegistrationProxy and retries a registration once after renewing the token. The
 * first call goes to the inner proxy. If that call ends with HTTP 405, the token is renewed
 * through RenewalService and the same request is sent again.
 */
using System.Threading;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using BrineNex.Common.Communications.Models;
using System.Threading.Tasks;

namespace BrineNex.Mobile.Communications.Proxies
{
	public class GwRegistrationProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IGwRegistrationProxy
	{
		/// <summary>
		/// The inner proxy does the actual registration. It is set once in the constructor and must
		/// not be null.
		/// </summary>
		private readonly IGwRegistrationProxy m_gwRegistrationProxy;

		#region Constructors

		public GwRegistrationProxyWithAuthTokenRenewal(IGwRegistrationProxy gwRegistrationProxy)
		{
			Check.That<PreCondition>().WithId("151028103443").IsNotNull(gwRegistrationProxy);

			m_gwRegistrationProxy = gwRegistrationProxy;
		}

		#endregion

		#region Implementation of IGwRegistrationProxy

		public async Task<ProxyResult<Null>> Register(AuthToken authToken, GwRegistrationRequestDTO request, string appId, CancellationToken cancellationToken)
		{
			ProxyResult<Null> historyResult = await m_gwRegistrationProxy.Register(authToken, request, appId, cancellationToken);
			// Any status other than 405 is returned as is. For example, a 200 or a 500 is never
			// retried.
			if ((int)historyResult.StatusCode != 405) return historyResult;
			// If renewal fails, the caller gets the first 405 result.
			if (!await authToken.TryRenewAsync(RenewalService.Value, cancellationToken)) return historyResult;

			// Only one retry is made, and its result is returned whatever its status.
			return await m_gwRegistrationProxy.Register(authToken, request, appId, cancellationToken);
		}

		#endregion
	}
}
