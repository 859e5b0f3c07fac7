/*
 * Runs GET and POST calls for one endpoint and turns each reply into a ProxyResult. The RestSharp
 * methods, synchronous and async, send the relative URL through the injected RestClient. The Http
 * methods take a full URL and use a fresh HttpClient for each call. Every path first tests the
 * status with the isSuccess predicate. On failure it logs the status and body and returns the
 * onFailure value; on success it parses the body with onSuccess, unless TResult is Null. When the
 * Java property http.proxyHost is "localhost", both kinds of client are sent through a proxy on
 * 127.0.0.1.
 */
using JsonGen;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Communications.Proxies;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using JavaSystem = Java.Lang.JavaSystem;

namespace BrineNex.Mobile.Bridge.Communications.Proxies
{
   public class RestMethod<TResult> : DiagnosableObject, IRestMethod<TResult>
   {
      /// <summary>
      /// Only client is always checked; with httpClient true, relativeUrl may be null or empty
      /// because the Http methods ignore it and take a full URL per call.
      /// </summary>
      public RestMethod(RestClient client, string relativeUrl, Func<string,TResult> onSuccess = null, Func<TResult> onFailure = null, Func<HttpStatusCode,bool> isSuccess = null, bool httpClient = false)
      {
         Check.That<PreCondition>().WithId("710201001241").IsNotNull(client);
         if (!httpClient)
         {
            Check.That<PreCondition>().WithId("710201001242").IsNotNullOrEmpty(relativeUrl);
            Check.That<PreCondition>().WithId("710201001243").IsTrue(Uri.IsWellFormedUriString(relativeUrl, UriKind.Relative));
         }
         m_client                     = client;
         // Both RestSharp timeouts are in milliseconds, so 95000 gives 95 seconds for the whole
         // request and for each read or write.
         m_client.ReadWriteTimeout    = 95000;
         var turnOnFiddlerProxyValue  = JavaSystem.GetProperty("http.proxyHost");
         var turnOnFiddlerPortValue   = JavaSystem.GetProperty("http.proxyPort");
         var useProxyFiddler          = string.Equals(turnOnFiddlerProxyValue, "localhost", StringComparison.OrdinalIgnoreCase);
         if (useProxyFiddler)
         {
            string url                 = "http://127.0.0.1:" + turnOnFiddlerPortValue;
            // Sets the process-wide default for WebRequest as well as this client's proxy, so
            // other WebRequest users in the app are also routed through it.
            WebRequest.DefaultWebProxy = new WebProxy(url, false);   
            m_client.Proxy             = new WebProxy(url, false);
         }
         m_client.Timeout             = 95000;
         m_relativeUrl                = relativeUrl;
         // Defaults when no callback is given: the static JSON parser below, a failure value of
         // default(TResult), and 2xx only, so 204 passes while 199 and 304 fail.
         m_onSuccess                  = onSuccess ?? _OnSuccess;
         m_onFailure                  = onFailure ?? (() => default(TResult));
         m_isSuccess                  = isSuccess ?? (status => (int) status >= 200 && (int) status < 300);
      }

      private readonly RestClient m_client;
      private readonly string m_relativeUrl;
      private readonly Func<string, TResult> m_onSuccess;
      private readonly Func<TResult> m_onFailure;
      private readonly Func<HttpStatusCode, bool> m_isSuccess;

      /// <summary>
      /// Only ExecuteGetAsync reads this; each entry becomes a query parameter, and the other
      /// Execute methods ignore it.
      /// </summary>
      public IDictionary<string, string> Parameters { get; } = new Dictionary<string, string>();

      /// <summary>
      /// Uses the registered parser when it reports it can handle TResult, and otherwise falls back
      /// to Newtonsoft deserialization of the raw body.
      /// </summary>
      private static TResult _OnSuccess(string json)
      {
         IJsonParser jsonParser = JsonParserRegistry.Parser;
         Type resultType = typeof(TResult);
         if (jsonParser.CanParse(resultType)) return jsonParser.Parse<TResult>(json);
         return JsonConvert.DeserializeObject<TResult>(json);
      }

      public async Task<ProxyResult<TResult>> ExecuteGetAsync(AuthToken authToken, CancellationToken cancellationToken)
      {
         Check.That<PreCondition>().WithId("710201001246").IsNotNull(authToken);
         var request = new RestRequest(m_relativeUrl, Method.GET);
         foreach (var parameter in Parameters) request.AddQueryParameter(parameter.Key, parameter.Value);
         // The auth header is added only for an authenticated token; its name comes from
         // HttpHeader and its value from the token's explicit string conversion.
         if (authToken.Authenticated) request.AddHeader(authToken.HttpHeader , (string)authToken);
         try
         {
            var response = await m_client.ExecuteGetAsync(request, cancellationToken);
            if (!m_isSuccess(response.StatusCode))
            {
               var sb = new StringBuilder();
               // A 404 reply logs the line "HTTP404 : NotFound", followed by the body when it is
               // not blank.
               sb.AppendLine("HTTP{0} : {1}".FormatMe((int)response.StatusCode, response.StatusCode));
               if (!response.Content.IsNullOrBlank()) sb.AppendLine(response.Content);
               Logger.WriteDebug(sb.ToString());

               return new ProxyResult<TResult>(false, response.StatusCode, m_onFailure()).WithResponseContent(response.Content);
            }

            TResult result = default(TResult);
            // For TResult of Null no parsing is done and the result stays default, so an empty or
            // non-JSON body still counts as success.
            if (typeof(TResult) != typeof(Null)) result = m_onSuccess(response.Content);
            return new ProxyResult<TResult>(true, response.StatusCode, result) .WithResponseContent(response.Content);
         }
         catch (TaskCanceledException)
         {
            throw;
         }
         catch(Exception ex)
         {
            // Any other error, including one thrown by onSuccess during parsing, is passed to
            // ExceptionManager and becomes a failure with status 0, a default result and no
            // response content.
            ExceptionManager.Manage(ex);
            return new ProxyResult<TResult>(false, 0, default(TResult));
         }
      }

      public async Task<ProxyResult<TResult>> ExecutePostAsync<TBody>(AuthToken authToken, TBody body, CancellationToken cancellationToken)
      {
         Check.That<PreCondition>().WithId("710201001247").IsNotNull(authToken);
         Check.That<PreCondition>().WithId("710201001248").IsNotNull(body);
         try
         {
            // The request is built inside the try, so a serialization error in AddJsonBody is also
            // managed and returned as a status-0 failure.
            var request = new RestRequest(m_relativeUrl, Method.POST);
            if (authToken.Authenticated) request.AddHeader(authToken.HttpHeader, (string)authToken);
            // The body is serialized with the shared MyJsonSerializer instance, not with
            // RestSharp's own serializer.
            request.JsonSerializer = Singleton<MyJsonSerializer>.Instance;
            request.RequestFormat = DataFormat.Json;
            request.AddJsonBody(body);
            var response = await m_client.ExecutePostAsync(request, cancellationToken);
            if (!m_isSuccess(response.StatusCode))
            {
               var sb = new StringBuilder();
               // Unlike the GET log, this line names the status only, for example "HTTP
               // StatusCode: NotFound".
               sb.AppendLine("HTTP StatusCode: {0}".FormatMe(response.StatusCode));
               if (!response.Content.IsNullOrBlank())
               {
                  sb.AppendLine(response.Content);
               }
               Logger.WriteDebug(sb.ToString());

               return new ProxyResult<TResult>(false, response.StatusCode, m_onFailure()).WithResponseContent(response.Content);
            }

            TResult result = default(TResult);
            if (typeof(TResult) != typeof(Null)) result = m_onSuccess(response.Content);
            return new ProxyResult<TResult>(true, response.StatusCode, result).WithResponseContent(response.Content);
         }
         catch (TaskCanceledException)
         {
            throw;
         }
         catch (Exception ex)
         {
            ExceptionManager.Manage(ex);
            return new ProxyResult<TResult>(false, 0, default(TResult));
         }
      }

      public ProxyResult<TResult> ExecutePost<TBody>(AuthToken authToken, TBody body)
      {
         // Both checks run in one chain, each with its own id.
         Check.That<PreCondition>()
            .WithId("180426153234").IsNotNull(authToken)
            .WithId("180426153237").IsNotNull(body);
         try
         {
            var request = new RestRequest(m_relativeUrl, Method.POST);
            if (authToken.Authenticated) request.AddHeader(authToken.HttpHeader, (string)authToken);
            request.JsonSerializer = Singleton<MyJsonSerializer>.Instance;
            request.RequestFormat = DataFormat.Json;
            // Uses AddBody with the JSON format and the serializer set above, and then blocks in
            // Execute until the reply arrives.
            request.AddBody(body);
            var response = m_client.Execute(request);
            if (!m_isSuccess(response.StatusCode))
            {
               var sb = new StringBuilder();
               sb.AppendLine("HTTP StatusCode: {0}".FormatMe(response.StatusCode));
               if (!response.Content.IsNullOrBlank())
               {
                  sb.AppendLine(response.Content);
               }
               Logger.WriteDebug(sb.ToString());

               return new ProxyResult<TResult>(false, response.StatusCode, m_onFailure()).WithResponseContent(response.Content);
            }

            TResult result = default(TResult);
            if (typeof(TResult) != typeof(Null)) result = m_onSuccess(response.Content);
            return new ProxyResult<TResult>(true, response.StatusCode, result).WithResponseContent(response.Content);
         }
         catch (Exception ex)
         {
            ExceptionManager.Manage(ex);
            return new ProxyResult<TResult>(false, 0, default(TResult));
         }
      }

      public ProxyResult<TResult> ExecuteGet(AuthToken authToken)
      {
         // Unlike ExecuteGetAsync, this adds no query parameters from Parameters and makes no
         // precondition check on authToken.
         var request = new RestRequest(m_relativeUrl, Method.GET);
         if (authToken.Authenticated) request.AddHeader(authToken.HttpHeader, (string)authToken);
         try
         {
            var response = m_client.Execute(request);
            if (!m_isSuccess(response.StatusCode))
            {
               var sb = new StringBuilder();
               sb.AppendLine("HTTP StatusCode: {0}".FormatMe(response.StatusCode));
               if (!response.Content.IsNullOrBlank()) sb.AppendLine(response.Content);
               Logger.WriteDebug(sb.ToString());

               return new ProxyResult<TResult>(false, response.StatusCode, m_onFailure()).WithResponseContent(response.Content);
            }

            TResult result = default(TResult);
            if (typeof(TResult) != typeof(Null)) result = m_onSuccess(response.Content);
            return new ProxyResult<TResult>(true, response.StatusCode, result).WithResponseContent(response.Content);
         }
         catch (Exception ex)
         {
            ExceptionManager.Manage(ex);
            return new ProxyResult<TResult>(false, 0, default(TResult));
         }
      }

      /// <summary>
      /// Ignores m_client and m_relativeUrl; the url argument is sent as given, so the 95-second
      /// timeouts and constructor proxy do not apply here, and the timeout is 5000 ms unless one is
      /// passed.
      /// </summary>
      public async Task<ProxyResult<TResult>> ExecuteHttpGetAsync(string url, Dictionary<string, string> headers = null, int timeout = 5000)
      {
         using (var client = CreateHttpClient())
         {
            if (headers != null && headers.Any())
            {
               foreach (var h in headers)
               {
                  // Headers go on this call's own client, which is disposed when the using block
                  // ends, so they never carry over to later calls.
                  client.DefaultRequestHeaders.Add(h.Key, h.Value);
               }
            }

            client.Timeout = TimeSpan.FromMilliseconds(timeout);

            // There is no try block in this method, so timeouts, network errors and parse errors
            // from onSuccess reach the caller as exceptions.
            var data = await client.GetAsync(url);
            // The body is read before the status check, so failures also carry it in
            // WithResponseContent.
            var reponseString = await data.Content.ReadAsStringAsync();

            if (!m_isSuccess(data.StatusCode))
            {
                var sb = new StringBuilder();
                sb.AppendLine("HTTP{0} : {1}".FormatMe((int)data.StatusCode, data.StatusCode));
                if (!reponseString.IsNullOrEmpty()) sb.AppendLine(reponseString);
                Logger.WriteDebug(sb.ToString());

                return new ProxyResult<TResult>(false, data.StatusCode, m_onFailure()).WithResponseContent(reponseString);
            }

            TResult result = default(TResult);
            if (typeof(TResult) != typeof(Null))
                result = m_onSuccess(reponseString);
            return new ProxyResult<TResult>(true, data.StatusCode, result).WithResponseContent(reponseString);
         }
      }

      /// <summary>
      /// Repeats the constructor's proxy check on every call and returns a new client each time;
      /// when the check matches, it also resets the process-wide WebRequest default.
      /// </summary>
      private HttpClient CreateHttpClient()
      {
         var turnOnFiddlerProxyValue = JavaSystem.GetProperty("http.proxyHost");
         var turnOnFiddlerPortValue = JavaSystem.GetProperty("http.proxyPort");
         var useProxyFiddler = string.Equals(turnOnFiddlerProxyValue, "localhost", StringComparison.OrdinalIgnoreCase);
         if (useProxyFiddler)
         {
            string url = "http://127.0.0.1:" + turnOnFiddlerPortValue;
            WebRequest.DefaultWebProxy = new WebProxy(url, false);

            var httpClientHandler = new HttpClientHandler()
            {
                Proxy = new WebProxy(url, false),
                UseProxy = true
            };

            return new HttpClient(httpClientHandler);
         }

         return new HttpClient();
      }

      /// <summary>
      /// Like ExecuteHttpGetAsync, this ignores the RestSharp client and lets exceptions reach the
      /// caller; no timeout is set, so HttpClient's default of 100 seconds applies.
      /// </summary>
      public async Task<ProxyResult<TResult>> ExecuteHttpPostAsync<TBody>(string url, Dictionary<string, string> headers = null, TBody body = null) where TBody : class
      {
         using (var client = CreateHttpClient())
         {
            if (headers != null && headers.Any())
            {
               foreach (var h in headers)
               {
                  client.DefaultRequestHeaders.Add(h.Key, h.Value);
               }
            }

            StringContent content = null;
            // A non-null body is sent as Newtonsoft JSON with the system default encoding; a null
            // body becomes an empty form-urlencoded post.
            if (body != null)
            {
               content = new StringContent(JsonConvert.SerializeObject(body), Encoding.Default, "application/json");
            }
            else
            {
               content = new StringContent(string.Empty);
               content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");
            }

            var data = await client.PostAsync(url, content);
            var reponseString = await data.Content.ReadAsStringAsync();

            if (!m_isSuccess(data.StatusCode))
            {
               var sb = new StringBuilder();
               sb.AppendLine("HTTP{0} : {1}".FormatMe( (int) data.StatusCode,  data.StatusCode));
               if (!reponseString.IsNullOrEmpty())
               {
                  sb.AppendLine(reponseString);
               }
               Logger.WriteDebug(sb.ToString());

               return new ProxyResult<TResult>(false, data.StatusCode, m_onFailure()).WithResponseContent(reponseString);
            }

            TResult result = default(TResult);
            if (typeof(TResult) != typeof(Null)) result = m_onSuccess(reponseString);
            return new ProxyResult<TResult>(true, data.StatusCode, result).WithResponseContent(reponseString);
         }
      }
   }
}
