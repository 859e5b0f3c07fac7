/*
 * Stands in for the cloud over real HTTP on the loopback address, so the app's proxies can be run
 * end to end. LoopbackApi listens on a free port, records each request as a Call and answers it
 * with the handler's status and body. LoopbackRestMethodFactory builds RestSharp requests against
 * the base URL that the proxy settings give and wraps them in RestMethodDecorator with a
 * connectivity checker. UriHttpUtils and FixedConnectivity fill the remaining service slots. A
 * test points the proxy settings at BaseUrl, so the listener must be built before any proxy call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Communications.Proxies;
using Newtonsoft.Json;
using RestSharp;
using UtilsLite;

namespace BrineNex.Tests.P007_Communications
{
    /// <summary>A cloud API on 127.0.0.1: each request is logged and answered by the given handler.</summary>
    public sealed class LoopbackApi : IDisposable
    {
        /// <summary>
        /// AuthToken is the value of the "ar.authToken" request header, or null when the request
        /// has none. Body is the whole request body, read as UTF-8.
        /// </summary>
        public record Call(string Method, string PathAndQuery, string AuthToken, string Body);

        private readonly HttpListener m_listener = new HttpListener();
        /// <summary>
        /// The background loop fills this queue in arrival order. A concurrent queue lets a test
        /// read it while the loop is still running.
        /// </summary>
        public readonly ConcurrentQueue<Call> Calls = new ConcurrentQueue<Call>();
        public string BaseUrl { get; }

        public LoopbackApi(Func<Call, (int status, string body)> handler)
        {
            // Binding to port 0 makes the system pick a free port. The probe is stopped at once so
            // that the HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = $"http://127.0.0.1:{port}/";
            // HttpListener accepts only prefixes that end with "/", which is why BaseUrl carries
            // the trailing slash.
            m_listener.Prefixes.Add(BaseUrl);
            m_listener.Start();
            // Requests are served one at a time on a thread-pool task. Each response is written
            // and closed before the next GetContextAsync.
            Task.Run(async () =>
            {
                while (m_listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // Once Dispose closes the listener, the pending GetContextAsync throws and the
                    // loop ends by returning.
                    try { ctx = await m_listener.GetContextAsync(); } catch { return; }
                    var req = ctx.Request;
                    var call = new Call(req.HttpMethod, req.Url.PathAndQuery, req.Headers["ar.authToken"],
                        new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd());
                    Calls.Enqueue(call);
                    // The handler sees the same Call that was just logged. A null body is sent as
                    // an empty one, so (404, "") gives a 404 with no content.
                    var (status, body) = handler(call);
                    var bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
                    ctx.Response.StatusCode = status;
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            });
        }

        /// <summary>
        /// Closing the listener also stops the request loop.
        /// </summary>
        public void Dispose() => m_listener.Close();
    }

    /// <summary>
    /// The REST methods over RestSharp, as the Android bridge (006 RestMethodFactory/RestMethod) makes
    /// them, less its Android-only proxy set-up: base URL from IProxySettings, token header, 2xx is
    /// success, JSON through Json.NET.
    /// </summary>
    public class LoopbackRestMethodFactory : IRestMethodFactory
    {
        private readonly IProxySettings m_settings;
        private readonly IConnectivityChecker m_connectivity;
        public LoopbackRestMethodFactory(IProxySettings settings, IConnectivityChecker connectivity)
        {
            m_settings = settings;
            m_connectivity = connectivity;
        }

        /// <summary>
        /// Only uri and secure are used: secure picks the base URL through the settings. The method
        /// is wrapped in RestMethodDecorator together with the connectivity checker.
        /// </summary>
        public IRestMethod<TResult> Create<TResult>(string uri, bool secure = false, Func<string, TResult> onSuccess = null,
            Func<TResult> onFailure = null, Func<HttpStatusCode, bool> isSuccess = null, bool httpClient = false)
            => new RestMethodDecorator<TResult>(new Method<TResult>(new RestClient(m_settings.BaseUrl(secure)), uri), m_connectivity);

        private class Method<TResult> : IRestMethod<TResult>
        {
            private readonly RestClient m_client;
            private readonly string m_relativeUrl;
            public Method(RestClient client, string relativeUrl) { m_client = client; m_relativeUrl = relativeUrl; }
            public IDictionary<string, string> Parameters { get; } = new Dictionary<string, string>();

            private RestRequest Request(AuthToken authToken, Method method)
            {
                var request = new RestRequest(m_relativeUrl, method);
                // A token that is not authenticated adds no header. This is why the login request
                // in ProxyTests reaches the API without "ar.authToken".
                if (authToken.Authenticated) request.AddHeader(authToken.HttpHeader, authToken);
                return request;
            }

            private static ProxyResult<TResult> ToResult(IRestResponse response)
            {
                // The whole 2xx range counts as success. For example, 200 and 299 pass, while a
                // 405 fails.
                bool ok = (int)response.StatusCode >= 200 && (int)response.StatusCode < 300;
                // The body is deserialized only on success and when TResult is not Null; otherwise
                // the result is default. The raw content is still attached in both cases.
                var result = ok && typeof(TResult) != typeof(Null) ? JsonConvert.DeserializeObject<TResult>(response.Content) : default(TResult);
                return new ProxyResult<TResult>(ok, response.StatusCode, result).WithResponseContent(response.Content);
            }

            public async Task<ProxyResult<TResult>> ExecuteGetAsync(AuthToken authToken, CancellationToken cancellationToken)
                => ToResult(await m_client.ExecuteGetAsync(Request(authToken, RestSharp.Method.GET), cancellationToken));

            public async Task<ProxyResult<TResult>> ExecutePostAsync<TBody>(AuthToken authToken, TBody body, CancellationToken cancellationToken)
            {
                var request = Request(authToken, RestSharp.Method.POST);
                // The body is serialized with Json.NET and sent as the raw request body with the
                // JSON content type.
                request.AddParameter("application/json", JsonConvert.SerializeObject(body), ParameterType.RequestBody);
                return ToResult(await m_client.ExecutePostAsync(request, cancellationToken));
            }

            /// <summary>
            /// The synchronous and raw-URL variants throw, so only the asynchronous GET and POST
            /// paths are served.
            /// </summary>
            public ProxyResult<TResult> ExecutePost<TBody>(AuthToken authToken, TBody body) => throw new NotSupportedException();
            public ProxyResult<TResult> ExecuteGet(AuthToken authToken) => throw new NotSupportedException();
            public Task<ProxyResult<TResult>> ExecuteHttpGetAsync(string url, Dictionary<string, string> headers = null, int timeout = 5000) => throw new NotSupportedException();
            public Task<ProxyResult<TResult>> ExecuteHttpPostAsync<TBody>(string url, Dictionary<string, string> headers = null, TBody body = null) where TBody : class => throw new NotSupportedException();
        }
    }

    public class UriHttpUtils : IHttpUtils
    {
        public string UrlEncode(string value) => Uri.EscapeDataString(value);
        /// <summary>
        /// Always sends a GET with AuthToken.None, which means no token header.
        /// </summary>
        public Task<ProxyResult<TResult>> RestApiRequest<TResult>(IRestMethod<TResult> restMethod, CancellationToken cancellationToken = default)
            => restMethod.ExecuteGetAsync(AuthToken.None, cancellationToken);
    }

    public class FixedConnectivity : IConnectivityChecker
    {
        /// <summary>
        /// A public field, so a test can set it to false. The checker then reports no internet and
        /// Wi-Fi unavailable.
        /// </summary>
        public bool Online = true;
        public bool IsInternetReachable() => Online;
        public bool IsWiFiAndNetworkUnavailable() => !Online;
    }
}
