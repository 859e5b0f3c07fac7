/*
 * Holds one static renewal-service holder that every derived proxy reads through
 * RenewalService.Value.
 */
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Communications.Proxies
{
    public abstract class ProxyWithAuthTokenRenewalBase
    {
        public static readonly LazyInjectable<IAuthTokenRenewalService> RenewalService = new LazyInjectable<IAuthTokenRenewalService>();
    }
}
