/*
 * Reads and writes a gateway's data items, each call taking a request object. Reads use the V2
 * request type and return a GetDataItemsReply.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using UtilsLite;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IDataItemProxy
    {
        Task<ProxyResult<GetDataItemsReply>> GetDataItems(AuthToken authToken, string gatewayId, GetDataItemsRequest_V2 request, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetDataItems(AuthToken authToken, string gatewayId, SetDataItemsRequest request, CancellationToken cancellationToken);
    }
}
