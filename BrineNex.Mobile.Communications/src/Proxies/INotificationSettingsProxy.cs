/*
 * Reads and writes a gateway's engagement notification setting, which on write is a single
 * isActive flag. The read returns an EngagementNotificationSettingsDto.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Entities.Dtos;
using UtilsLite;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface INotificationSettingsProxy
    {
        Task<ProxyResult<Null>> PostEngagementNotificationSettings(AuthToken authToken, string gatewayId, bool isActive, CancellationToken cancellationToken);
        Task<ProxyResult<EngagementNotificationSettingsDto>> GetEngagementNotificationSettings(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
    }
}
