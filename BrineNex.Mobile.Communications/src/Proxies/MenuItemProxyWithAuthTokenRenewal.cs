/*
 * Wraps another IMenuItemProxy and forwards each call to it unchanged. When the inner call reports
 * status 405, it tries once to renew the token through RenewalService.Value. If renewal succeeds,
 * it repeats the same call a single time. The caller gets the result of the last call made.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class MenuItemProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IMenuItemProxy
    {
        private readonly IMenuItemProxy m_menuItemProxy;

        public MenuItemProxyWithAuthTokenRenewal(IMenuItemProxy menuItemProxy)
        {
            // A null inner proxy is rejected here, so later calls never need to check the field.
            Check.That<PreCondition>().WithId("171017092831").IsNotNull(menuItemProxy);
            m_menuItemProxy = menuItemProxy;
        }

        public async Task<ProxyResult<List<MenuItemInfoDTO>>> Get(AuthToken authToken, string gatewayId, IEnumerable<eMenuItemDTO> menuItems, CultureInfo cultureInfo, CancellationToken cancellationToken)
        {
            var result = await m_menuItemProxy.Get(authToken, gatewayId, menuItems, cultureInfo, cancellationToken);
            // Every status other than 405, including other failures, is passed back without any
            // renewal attempt.
            if ((int)result.StatusCode != 405)
            {
                return result;
            }
            // The repeat call reuses the same authToken object that was handed to TryRenewAsync.
            var isAuthTokenRenewed = await authToken.TryRenewAsync(RenewalService.Value, cancellationToken);
            if (isAuthTokenRenewed)
            {
                result = await m_menuItemProxy.Get(authToken, gatewayId, menuItems, cultureInfo, cancellationToken);
            }
            // If renewal fails, the first 405 result is returned. A repeat result is returned
            // whatever its status, with no further retry.
            return result;
        }

        /// <summary>
        /// Follows the same 405, renew and single-repeat flow as Get.
        /// </summary>
        public async Task<ProxyResult<Null>> Set(AuthToken authToken, string gatewayId, Dictionary<eMenuItemDTO, ChangeValueDTO<decimal>> values, CancellationToken cancellationToken)
        {
            var result = await m_menuItemProxy.Set(authToken, gatewayId, values, cancellationToken);
            if ((int)result.StatusCode != 405)
            {
                return result;
            }
            var isAuthTokenRenewed = await authToken.TryRenewAsync(RenewalService.Value, cancellationToken);
            if (isAuthTokenRenewed)
            {
                result = await m_menuItemProxy.Set(authToken, gatewayId, values, cancellationToken);
            }
            return result;
        }
    }
}
