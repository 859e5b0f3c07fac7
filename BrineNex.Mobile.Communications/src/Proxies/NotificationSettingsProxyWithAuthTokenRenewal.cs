/*
 * Decorates another INotificationSettingsProxy with a single retry. Each call is forwarded, and if
 * the status code is 405 the token is renewed via the inherited renewal service and the call is
 * repeated once with the same arguments. When renewal fails, the first result is returned; the
 * retry's result is returned as is, whatever its status.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Entities.Dtos;
using UtilsLite;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class NotificationSettingsProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase,INotificationSettingsProxy
    {
        /// <summary>
        /// Inner proxy that performs the requests; it is set once in the constructor and called
        /// once or twice per method.
        /// </summary>
        private readonly INotificationSettingsProxy _notificationSettingsProxy;

        public NotificationSettingsProxyWithAuthTokenRenewal(INotificationSettingsProxy notificationSettingsProxy)
        {
            _notificationSettingsProxy = notificationSettingsProxy;
        }

        public async Task<ProxyResult<EngagementNotificationSettingsDto>> GetEngagementNotificationSettings(AuthToken authToken, string gatewayId,
            CancellationToken cancellationToken)
        {
            var result = await _notificationSettingsProxy.GetEngagementNotificationSettings(authToken, gatewayId, cancellationToken);

            if ((int)result.StatusCode == 405)
            {
                if(await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result = await _notificationSettingsProxy.GetEngagementNotificationSettings(authToken, gatewayId, cancellationToken);
                }
            }
            return result;
        }

        public async Task<ProxyResult<Null>> PostEngagementNotificationSettings(AuthToken authToken, string gatewayId,
            bool isActive, CancellationToken cancellationToken)
        {
            var result = await _notificationSettingsProxy.PostEngagementNotificationSettings(authToken,gatewayId,isActive,cancellationToken);

            if ((int)result.StatusCode == 405)
            {
                // For example, posting isActive false that comes back with 405 sends a second post
                // with isActive false once renewal succeeds; if renewal returns false, no second
                // post is made.
                if(await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result = await _notificationSettingsProxy.PostEngagementNotificationSettings(authToken, gatewayId, isActive, cancellationToken);
                }
            }

            return result;
        }
    }
}
