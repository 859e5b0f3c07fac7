/*
 * Implements IHttpUtils with two thin wrappers: URL component escaping through
 * Uri.EscapeDataString, and REST calls that run the given method as a GET with AuthToken.None,
 * passing cancellation through.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Communications.Proxies;

namespace BrineNex.Mobile.Bridge.Communications
{
    /// <summary>
    /// Percent-encodes a single URL component, e.g. a space becomes %20.
    /// </summary>
    public class HttpUtils : IHttpUtils
    {
        public string UrlEncode(string value)
        {
            // A null value makes Uri.EscapeDataString throw ArgumentNullException.
            return Uri.EscapeDataString(value);
        }

        public Task<ProxyResult<TResult>> RestApiRequest<TResult>(IRestMethod<TResult> restMethod, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Every call goes through ExecuteGetAsync with AuthToken.None.
            return restMethod.ExecuteGetAsync(AuthToken.None, cancellationToken);
        }
    }
}
