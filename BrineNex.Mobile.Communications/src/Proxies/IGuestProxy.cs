/*
 * Adds, removes and lists guests of a gateway, with add and remove identifying the guest by email.
 * In these methods the cancellation token comes before gatewayId.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;
using System.Collections.Generic;


namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IGuestProxy
    {
        Task<ProxyResult<Null>> AddGuest(AuthToken authToken, CancellationToken cancellationToken, string gatewayId, string email);
        Task<ProxyResult<Null>> RemoveGuest(AuthToken authToken, CancellationToken cancellationToken, string gatewayId, string email);
        Task<ProxyResult<IList<GuestDTO>>> GetGuests(AuthToken authToken, CancellationToken cancellationToken, string gatewayId);
    }
}
