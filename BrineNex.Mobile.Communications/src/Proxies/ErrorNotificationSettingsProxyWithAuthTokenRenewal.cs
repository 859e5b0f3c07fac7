/*
 * Wraps another error-notification settings proxy so that each get or set call can be retried once
 * after token renewal. Each method forwards its arguments to the wrapped proxy. When the result's
 * status code is 405, it asks the token to renew through the inherited renewal service and, only
 * if that reports success, repeats the identical call with the same token object. The caller
 * receives whichever result came last, so a failed renewal hands back the original 405 result, and
 * a second 405 is not retried.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class ErrorNotificationSettingsProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IErrorNotificationSettingsProxy
    {
        /// <summary>
        /// The proxy that performs the actual requests; this class only adds the renewal-and-retry
        /// step around its calls.
        /// </summary>
        private readonly IErrorNotificationSettingsProxy m_errorNotificationSettingsProxy;

        public ErrorNotificationSettingsProxyWithAuthTokenRenewal(IErrorNotificationSettingsProxy _errorNotificationSettingsProxy)
        {
            m_errorNotificationSettingsProxy = _errorNotificationSettingsProxy;
        }
        
        public async Task<ProxyResult<ErrorNotificationSettingsDTO>> GetErrorNotificationSettings(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            ProxyResult<ErrorNotificationSettingsDTO> result = await m_errorNotificationSettingsProxy.GetErrorNotificationSettings(authToken, gatewayId, cancellationToken);

            // The status is compared as an int, so any status other than 405, success or error,
            // returns the first result unchanged.
            if ((int)result.StatusCode == 405)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result = await m_errorNotificationSettingsProxy.GetErrorNotificationSettings(authToken, gatewayId, cancellationToken);
                }
            }

            return result;
        }

        public async Task<ProxyResult<ErrorNotificationSettingsDTO>> SetErrorNotificationSettings(AuthToken authToken, string gatewayId, bool pushNotification, bool emailNotification,CancellationToken cancellationToken)
        {
            ProxyResult<ErrorNotificationSettingsDTO> result = await m_errorNotificationSettingsProxy.SetErrorNotificationSettings(authToken,
                gatewayId, pushNotification, emailNotification, cancellationToken);

            if ((int)result.StatusCode == 405)
            {
                if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
                {
                    result = await m_errorNotificationSettingsProxy.SetErrorNotificationSettings(authToken,
                        gatewayId, pushNotification, emailNotification, cancellationToken);
                }
            }

            return result;
        }
    }
}
