/*
 * Wraps another ITimeProgProxy and retries a call once after renewing the token when the first
 * response has status 405. Both methods pass their arguments unchanged to the wrapped proxy. If
 * the status is anything else, or if renewal reports failure, the first result is returned as it
 * is. The renewal service is taken from RenewalService, which comes from the base class.
 */
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Mobile.Entities;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Communications.Proxies
{
	public class TimeProgProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, ITimeProgProxy
	{
		#region Constructors

		public TimeProgProxyWithAuthTokenRenewal(ITimeProgProxy timeProgProxy)
		{
			Check.That<PreCondition>().WithId("150918123422").IsNotNull(timeProgProxy);

			m_timeProgProxy = timeProgProxy;
		}

		#endregion

		#region ITimeProgProxy

		#region GetTimeProgs

		public async Task<ProxyResult<Dictionary<eProgId, PackedWeeklyPlanDTO>>> GetTimeProgs(AuthToken authToken, string gatewayId, IEnumerable<eProgId> progIds, CancellationToken cancellationToken)
		{
			ProxyResult<Dictionary<eProgId, PackedWeeklyPlanDTO>> result = await m_timeProgProxy.GetTimeProgs(authToken, gatewayId, progIds, cancellationToken);

			// The retry passes the same authToken object that TryRenewAsync was given. A second
			// 405 is returned without another renewal.
			if (((int)result.StatusCode == 405) && (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken)))
				result = await m_timeProgProxy.GetTimeProgs(authToken, gatewayId, progIds, cancellationToken);

			return result;
		}

		#endregion

		#region SetTimeProg

		public async Task<ProxyResult<Null>> SetTimeProg(AuthToken authToken, string gatewayId, eProgId progId, PackedWeeklyPlanDTO packedWeeklyPlan, CancellationToken cancellationToken)
		{
			ProxyResult<Null> result = await m_timeProgProxy.SetTimeProg(authToken, gatewayId, progId, packedWeeklyPlan, cancellationToken);

			// Same single renew-and-retry rule as GetTimeProgs.
			if (((int)result.StatusCode == 405) && (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken)))
				result = await m_timeProgProxy.SetTimeProg(authToken, gatewayId, progId, packedWeeklyPlan, cancellationToken);

			return result;
		}

		#endregion

		#endregion

		#region Private Fields

		/// <summary>
		/// Set only in the constructor, which checks first that it is not null.
		/// </summary>
		private readonly ITimeProgProxy m_timeProgProxy;

		#endregion
	}
}
