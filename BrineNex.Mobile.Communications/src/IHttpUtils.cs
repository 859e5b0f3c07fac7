using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Communications.Proxies;

namespace BrineNex.Mobile.Communications
{
    /// <summary>
    /// Encodes a value for safe use inside a URL.
    /// </summary>
    public interface IHttpUtils
    {
        string UrlEncode(string value);

        /// <summary>
        /// Sends the method's GET request, with its parameters, without an authorization token.
        /// </summary>
        Task<ProxyResult<TResult>> RestApiRequest<TResult>(IRestMethod<TResult> restMethod, CancellationToken cancellationToken = default(CancellationToken));
    }
}
