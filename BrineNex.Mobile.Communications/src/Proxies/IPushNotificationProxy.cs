/*
 * Acknowledges a custom message notification; it takes no auth token, only the notification data.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IPushNotificationProxy
    {
        Task<ProxyResult<Null>> AckCustomMessage(CustomMessageNotificationDTO data, CancellationToken cancellationToken);
    }
}
