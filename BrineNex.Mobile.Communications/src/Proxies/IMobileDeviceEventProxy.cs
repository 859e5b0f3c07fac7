/*
 * Reports one mobile device event, described by a DTO, and returns no payload.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IMobileDeviceEventProxy
    {
        Task<ProxyResult<Null>> NotifyEvent(AuthToken authToken, MobileDeviceEventDTO request, CancellationToken cancellationToken);
    }
}
