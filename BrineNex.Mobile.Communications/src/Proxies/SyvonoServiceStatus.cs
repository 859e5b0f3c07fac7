/*
 * Queries an external status service in two steps. TokenAsync obtains a bearer token with the
 * OAuth2 client-credentials grant, and StatusAsync sends that token to read the
 * planned-maintenance status. Both create their REST method with an empty relative path, then pass
 * an absolute address from Key to the execute call. The caller must run TokenAsync first and hand
 * the token it returns to StatusAsync.
 */
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Entities.Dtos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class SyvonoServiceStatus : ProxyBase, ISyvonoServiceStatus
    {
        /// <summary>
        /// Holds the endpoints, scope, grant type and client credentials used by the two calls.
        /// </summary>
        public class Key
        {
            internal const string STATUS_URL = "https://api.status-service.example/v1/status";
            internal const string TOKEN_URL = "https://auth.status-service.example/oauth2/token";
            internal const string SCOPE = "syvono/status.read";
            internal const string GRANT_TYPE = "client_credentials";
            internal const string CLIENT_ID = "<CLIENT_ID>";
            internal const string CLIENT_SECRET = "<CLIENT_SECRET>";
        }

        public SyvonoServiceStatus()
        {
        }

        public Task<ProxyResult<PlannedMaintenanceDto>> StatusAsync(string token, CancellationToken cancellationToken)
        {
            var method = Factory.Value.Create<PlannedMaintenanceDto>(string.Empty, false, null, null, null, true);

            // The token is sent in an Authorization header as "Bearer" followed by the token text.
            return method.ExecuteHttpGetAsync(
                Key.STATUS_URL,
                new Dictionary<string, string> { { "Authorization", $"Bearer {token}" } },
                5000
            );
        }

        public async Task<ProxyResult<TokenDto>> TokenAsync(CancellationToken cancellationToken)
        {
            var method = Factory.Value.Create<TokenDto>(string.Empty, false, null, null, null, true);

            var headers = new Dictionary<string, string>();
            var key = $"{Key.CLIENT_ID}:{Key.CLIENT_SECRET}";
            // HTTP Basic authentication: the client id and secret are joined with a colon, encoded
            // as UTF-8 and then as Base64.
            var encoded = $"Basic {Convert.ToBase64String(Encoding.UTF8.GetBytes(key))}";
            headers.Add("Authorization", encoded);

            var queryDictionary = new Dictionary<string, string>();
            queryDictionary.Add("grant_type", Key.GRANT_TYPE);
            queryDictionary.Add("scope", Key.SCOPE);

            // Each pair is written as key=value and the pairs are joined with &, giving
            // ?grant_type=client_credentials&scope=syvono/status.read.
            var queryString = "?" + string.Join("&", queryDictionary.Select(x => $"{x.Key}={x.Value}"));

            // No body is sent; the grant type and scope travel in the query string instead.
            return await method.ExecuteHttpPostAsync<UtilsLite.Null>(
                Key.TOKEN_URL + queryString,
                headers,
                null
            );
        }
    }
}
