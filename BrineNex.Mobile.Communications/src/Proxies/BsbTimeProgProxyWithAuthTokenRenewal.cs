/*
 * Forwards each time-program call to an inner proxy and retries once after renewing the auth token
 * when the first reply is HTTP 405 (MethodNotAllowed). Renewal goes through the RenewalService
 * supplied by ProxyWithAuthTokenRenewalBase. The read and write paths follow the same shape: call,
 * check status, renew, maybe repeat. Callers use it like any other time-program proxy.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class BsbTimeProgProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IBsbTimeProgProxy
    {
        /// <summary>
        /// Inner proxy that performs the remote calls; this class never alters what it returns,
        /// only decides whether to call it a second time.
        /// </summary>
        private readonly IBsbTimeProgProxy m_timeProgProxy;


        public BsbTimeProgProxyWithAuthTokenRenewal(IBsbTimeProgProxy timeProgProxy)
        {
            // Requires a non-null inner proxy as a precondition, so later calls can use the field
            // directly.
            Check.That<PreCondition>().WithId("161103115511").IsNotNull(timeProgProxy);

            m_timeProgProxy = timeProgProxy;
        }


        #region Implementation of IBsbTimeProgProxy

        public async Task<ProxyResult<Dictionary<eProgId, PackedWeeklyPlanDTO>>> GetTimeProgs(AuthToken authToken,
                                                                                              string gatewayId,
                                                                                              IEnumerable<eProgId> progIds,
                                                                                              CancellationToken
                                                                                                  cancellationToken)
        {
            ProxyResult<Dictionary<eProgId, PackedWeeklyPlanDTO>> getTimeProgsTaskResult = await
                m_timeProgProxy.GetTimeProgs(authToken, gatewayId, progIds,
                                             cancellationToken);

            // Only a 405 status triggers renewal; because of short-circuiting, TryRenewAsync is
            // never awaited for other statuses.
            if (getTimeProgsTaskResult.StatusCode == HttpStatusCode.MethodNotAllowed &&
                await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
            {
                // The same progIds sequence is passed again, so it is enumerated by the inner
                // proxy a second time on this path.
                getTimeProgsTaskResult = await
                    m_timeProgProxy.GetTimeProgs(authToken, gatewayId, progIds,
                                                 cancellationToken);
            }

            return getTimeProgsTaskResult;
        }


        public async Task<ProxyResult<Null>> SetTimeProg(AuthToken authToken, string gatewayId, eProgId progId,
                                                         PackedWeeklyPlanDTO newWeeklyPlan,
                                                         PackedWeeklyPlanDTO oldWeeklyPlan,
                                                         CancellationToken cancellationToken)
        {
            ProxyResult<Null> setTimeProgTaskResult = await
                m_timeProgProxy.SetTimeProg(authToken, gatewayId, progId, newWeeklyPlan, oldWeeklyPlan,
                                            cancellationToken);

            // A 405 with failed renewal returns the first result; a successful renewal leads to
            // exactly one repeated write.
            if (setTimeProgTaskResult.StatusCode == HttpStatusCode.MethodNotAllowed &&
                await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
            {
                setTimeProgTaskResult = await
                    m_timeProgProxy.SetTimeProg(authToken, gatewayId, progId, newWeeklyPlan,
                                                oldWeeklyPlan, cancellationToken);
            }

            // This is the second reply when a retry happened, whatever its status, otherwise the
            // first.
            return setTimeProgTaskResult;
        }

        #endregion
    }
}
