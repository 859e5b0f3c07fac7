/*
 * Builds remote requests for a gateway's engagement notification settings through the factory
 * inherited from ProxyBase, with one route for both reading and writing. The get call returns the
 * settings DTO. The post call sends a new DTO and expects no payload back.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Entities.Dtos;
using UtilsLite;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class NotificationSettingsProxy : ProxyBase, INotificationSettingsProxy
    {
        public Task<ProxyResult<EngagementNotificationSettingsDto>> GetEngagementNotificationSettings(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            return Factory.Value.Create<EngagementNotificationSettingsDto>("v2/remote/plants/{0}/engagementNotificationSettings".FormatMe(gatewayId)).ExecuteGetAsync(authToken, cancellationToken);
        }

        public Task<ProxyResult<Null>> PostEngagementNotificationSettings(AuthToken authToken, string gatewayId, bool isActive, CancellationToken cancellationToken)
        {
            var method = Factory.Value.Create<Null>("v2/remote/plants/{0}/engagementNotificationSettings".FormatMe(gatewayId));

            // Only the push flag is set on the body, so any other DTO members keep their default
            // values.
            var body = new EngagementNotificationSettingsDto
            {
                notifyEngagementByPush = isActive
            };

            return method.ExecutePostAsync(authToken, body, cancellationToken);
        }
    }
}
