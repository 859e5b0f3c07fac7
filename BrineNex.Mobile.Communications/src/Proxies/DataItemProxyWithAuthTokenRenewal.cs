/*
 * Wraps another data-item proxy so that a call answered with HTTP 405 leads to one renewal attempt
 * on the auth token. If the renewal succeeds, the same call is made once more. Both methods follow
 * this pattern, using the renewal service shared through the base class.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using BrineNex.Common.Communications;
using BrineNex.Common.Communications.Models.Remote;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class DataItemProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IDataItemProxy
    {
        private readonly IDataItemProxy m_dataItemProxy;

        public DataItemProxyWithAuthTokenRenewal(IDataItemProxy dataItemProxy)
        {
            Check.That<PreCondition>()
                .WithId("191029140700").IsNotNull(dataItemProxy);

            m_dataItemProxy = dataItemProxy;
        }

        public async Task<ProxyResult<GetDataItemsReply>> GetDataItems(AuthToken authToken, string gatewayId, GetDataItemsRequest_V2 request, CancellationToken cancellationToken)
        {
            var result = await m_dataItemProxy.GetDataItems(authToken, gatewayId, request, cancellationToken);
            // Because && short-circuits, renewal is only tried after a 405. Any other status,
            // failures included, is returned from the first call unchanged.
            if (result.StatusCode == HttpStatusCode.MethodNotAllowed && await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
            {
                // The retry passes the same authToken object that was renewed. Its result is
                // returned whatever its status, so there is never more than one retry.
                result = await m_dataItemProxy.GetDataItems(authToken, gatewayId, request, cancellationToken);
            }
                        
            return result;
        }

        public async Task<ProxyResult<Null>> SetDataItems(AuthToken authToken, string gatewayId, SetDataItemsRequest request, CancellationToken cancellationToken)
        {
            var result = await m_dataItemProxy.SetDataItems(authToken, gatewayId, request, cancellationToken);
            if (result.StatusCode == HttpStatusCode.MethodNotAllowed && await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
            {
                result = await m_dataItemProxy.SetDataItems(authToken, gatewayId, request, cancellationToken);
            }

            return result;
        }
    }
}
