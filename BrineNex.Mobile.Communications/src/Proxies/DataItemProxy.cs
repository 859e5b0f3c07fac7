/*
 * Sends data item read and write requests for one gateway as POSTs to version 2 remote endpoints.
 * Both methods require a present, authenticated token, a non-empty gateway id and a non-null
 * request. They then build the URL from the gateway id plus a query string carrying
 * UsMeasurementSystem, and hand it to a request created by the shared factory.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications.Infrastructure;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Common.Communications.Models;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class DataItemProxy : ProxyBase, IDataItemProxy
    {
        public Task<ProxyResult<GetDataItemsReply>> GetDataItems(AuthToken authToken, string gatewayId, 
            GetDataItemsRequest_V2 request, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("191001140645").IsNotNull(authToken)
                .WithId("191001140649").IsTrue(authToken.Authenticated).WithId("191001140652").IsNotNullOrEmpty(gatewayId).WithId("191001140655").IsNotNull(request);

            var queryBuilder = QueryStringBuilder().UsMeasurementSystem(UsMeasurementSystem);
            // For gateway id "gw1" the path becomes v2/remote/dataItems/gw1/get, followed by
            // whatever text the query builder renders.
            string url = "v2/remote/dataItems/{0}/get".FormatMe(gatewayId) + queryBuilder;
            return Factory.@_.Create<GetDataItemsReply>(url).ExecutePostAsync(authToken, request, cancellationToken);
        }

        public Task<ProxyResult<Null>> SetDataItems(AuthToken authToken, string gatewayId,
            SetDataItemsRequest request, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("191105153440").IsNotNull(authToken)
                .WithId("191105153443").IsTrue(authToken.Authenticated).WithId("191105153447").IsNotNullOrEmpty(gatewayId).WithId("191105153450").IsNotNull(request);

            var queryBuilder = QueryStringBuilder().UsMeasurementSystem(UsMeasurementSystem);
            string url = "v2/remote/dataItems/{0}/set".FormatMe(gatewayId) + queryBuilder;
            // The reply type is Null, so callers read only the status and other fields of
            // ProxyResult, not a payload.
            return Factory.@_.Create<Null>(url).ExecutePostAsync(authToken, request, cancellationToken);
        }
    }
}
