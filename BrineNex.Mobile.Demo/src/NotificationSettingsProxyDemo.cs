/*
 * Wraps a real notification-settings proxy and checks the global demo flag on each call. Outside
 * demo mode the call goes to the wrapped proxy and its result comes back unchanged. In demo mode
 * it waits for the inherited Delay and then returns a canned success with status 200. The wrapped
 * proxy is used only when demo mode is off.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities.Dtos;
using UtilsLite;

namespace BrineNex.Mobile.Demo
{
    public class NotificationSettingsProxyDemo : ProxyDemoBase, INotificationSettingsProxy
    {
        private readonly INotificationSettingsProxy _notificationSettingsProxy;

        public NotificationSettingsProxyDemo(INotificationSettingsProxy notificationSettingsProxy)
        {
            _notificationSettingsProxy = notificationSettingsProxy;
        }

        public async Task<ProxyResult<EngagementNotificationSettingsDto>> GetEngagementNotificationSettings(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            // The flag is read per call, so switching demo mode affects the next request without
            // rebuilding this object.
            if (!AppState._.DemoMode)
            {
                var res1 = await _notificationSettingsProxy.GetEngagementNotificationSettings(authToken, gatewayId, cancellationToken);
                return res1;
            }

            // Simulates network latency; if the token is cancelled during the wait, the
            // cancellation surfaces from the delay and the canned result is not returned.
            await TaskEx.Delay(Delay, cancellationToken);
            // Create test result
            var res = new ProxyResult<EngagementNotificationSettingsDto>(true, 200, new EngagementNotificationSettingsDto { notifyEngagementByPush = true });
            return res;
        }

        public async Task<ProxyResult<Null>> PostEngagementNotificationSettings(AuthToken authToken, string gatewayId, bool isActive, CancellationToken cancellationToken)
        {
            if (!AppState._.DemoMode)
            {
                var res1 = await _notificationSettingsProxy.PostEngagementNotificationSettings(authToken, gatewayId, isActive, cancellationToken);
                return res1;
            }
            // isActive is ignored in demo mode and nothing is stored, so a later Get still reports
            // the fixed true value.
            await TaskEx.Delay(Delay, cancellationToken);
            // Create test result
            var res = new ProxyResult<Null>(true, 200, Null.Instance);
            return res;
        }

    }
}
