using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications.Proxies;
using System.Collections.Generic;

namespace BrineNex.Mobile.Communications.Infrastructure
{
    public interface IRestMethod<TResult>
    {
        /// <summary>
        /// Query string parameters sent with the GET requests.
        /// </summary>
        IDictionary<string, string> Parameters { get; }
        Task<ProxyResult<TResult>> ExecuteGetAsync(AuthToken authToken, CancellationToken cancellationToken);
        Task<ProxyResult<TResult>> ExecutePostAsync<TBody>(AuthToken authToken, TBody body, CancellationToken cancellationToken);
        ProxyResult<TResult> ExecutePost<TBody>(AuthToken authToken, TBody body);
        ProxyResult<TResult> ExecuteGet(AuthToken authToken);

        // NOTE: The following two methods are designed for external services that have no concept of "Authorization Token" (like Google MAPS)
        Task<ProxyResult<TResult>> ExecuteHttpGetAsync(string url, Dictionary <string,string>headers = null, int timeout = 5000);
        /// <summary>
        /// The class constraint is what allows the body parameter to default to null.
        /// </summary>
        Task<ProxyResult<TResult>> ExecuteHttpPostAsync<TBody>(string url, Dictionary<string, string> headers = null, TBody body = null) 
            where TBody : class;
    }
}
