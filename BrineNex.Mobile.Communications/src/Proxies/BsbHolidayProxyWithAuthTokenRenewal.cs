/*
 * Forwards each holiday call to an inner proxy and adds one recovery step. When the inner call
 * returns HTTP 405 (MethodNotAllowed), it asks the auth token to renew through the base class's
 * RenewalService. If renewal succeeds, the same call is sent once more.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class BsbHolidayProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IBsbHolidayProxy
    {
        /// <summary>
        /// Inner proxy that does the remote work; each public method calls it once, or twice when a
        /// renewal succeeds.
        /// </summary>
        private readonly IBsbHolidayProxy m_holidayProxy;


        public BsbHolidayProxyWithAuthTokenRenewal(IBsbHolidayProxy holidayProxy)
        {
            // Requires a non-null inner proxy as a precondition, so the methods below use the
            // field without checking it.
            Check.That<PreCondition>().WithId("161102112302").IsNotNull(holidayProxy);

            m_holidayProxy = holidayProxy;
        }


        #region Implementation of IBsbHolidayProxy

        public async Task<ProxyResult<List<BsbHolidayDTO>>> GetHolidays(AuthToken authToken, string gatewayId,
                                                                       int zoneNum,
                                                                       CancellationToken cancellationToken)
        {
            ProxyResult<List<BsbHolidayDTO>> getHolidaysTaskResult = await
                m_holidayProxy.GetHolidays(authToken, gatewayId, zoneNum,
                                           cancellationToken);

            // The && short-circuits, so renewal is attempted only after a 405; any other status,
            // success or error, is returned unchanged and the token is left alone.
            if (getHolidaysTaskResult.StatusCode == HttpStatusCode.MethodNotAllowed &&
                await
                    authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
            {
                // Single retry with the same arguments and the same authToken instance; its result
                // replaces the first one even if it is 405 again, so there is no loop.
                getHolidaysTaskResult = await
                    m_holidayProxy.GetHolidays(authToken, gatewayId, zoneNum,
                                               cancellationToken);
            }

            return getHolidaysTaskResult;
        }

        public async Task<ProxyResult<Null>> SetHoliday(AuthToken authToken, string gatewayId, int zoneNum,
                                                        BsbHolidayDTO newValue,
                                                        BsbHolidayDTO oldValue,
                                                        BsbZoneData prevZoneData,
                                                        CancellationToken cancellationToken)
        {
            ProxyResult<Null> setHolidayTaskResult = await
                m_holidayProxy.SetHoliday(authToken, gatewayId, zoneNum, newValue, oldValue, prevZoneData,
                                          cancellationToken);

            // If renewal returns false, the original 405 result is what the caller gets back.
            if (setHolidayTaskResult.StatusCode == HttpStatusCode.MethodNotAllowed &&
                await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
            {
                setHolidayTaskResult = await
                    m_holidayProxy.SetHoliday(authToken, gatewayId, zoneNum, newValue, oldValue, prevZoneData,
                                              cancellationToken);
            }

            return setHolidayTaskResult;
        }

        #endregion
    }
}
