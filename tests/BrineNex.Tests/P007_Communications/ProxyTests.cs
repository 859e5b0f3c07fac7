/*
 * Runs the app's account and plant-data proxies against LoopbackApi over real HTTP. It covers a
 * login followed by a plant-data read with the returned token, the renewal of an expired token,
 * and a call made while offline. The static constructor installs one renewal service for the whole
 * class. Wire gives each proxy a RestSharp factory aimed at the API. Because the renewal counter
 * is shared across tests, each test measures only the change in it.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using UtilsLite.Patterns;
using Xunit;

namespace BrineNex.Tests.P007_Communications
{
    public class ProxyTests
    {
        /// <summary>Renews a user's token by handing out the next value of a counter.</summary>
        private class CountingRenewal : IAuthTokenRenewalService
        {
            /// <summary>
            /// Both the synchronous and the asynchronous renewal count here. Next is the token
            /// handed out; null stands for a refused renewal.
            /// </summary>
            public int Calls;
            public string Next = "tok-2";
            public string TryRenew(string userName) { Calls++; return Next; }
            public Task<string> TryRenewAsync(string userName, CancellationToken cancellationToken) { Calls++; return Task.FromResult(Next); }
        }

        /// <summary>
        /// This single instance serves every test, so Calls keeps growing across them.
        /// </summary>
        private static readonly CountingRenewal ms_renewal = new CountingRenewal();

        static ProxyTests()
        {
            // As MyApplication does: nothing is resolved before first use, so the values given below stand.
            InjectableBase.EarlyLoadingDisabled.TryInitialize(true);
            ProxyWithAuthTokenRenewalBase.RenewalService.TryInitialize(ms_renewal);
        }

        private static T Wire<T>(T proxy, LoopbackApi api, FixedConnectivity connectivity = null) where T : ProxyBase
        {
            // The settings read the API's base URL through a delegate each time it is needed.
            var settings = new ProxySettings(() => api.BaseUrl);
            // When no checker is given, the connection is reported as online.
            proxy.Factory.TryInitialize(new LoopbackRestMethodFactory(settings, connectivity ?? new FixedConnectivity()));
            proxy.HttpUtils.TryInitialize(new UriHttpUtils());
            return proxy;
        }

        [Fact]
        public async Task Login_then_plant_data_over_http()
        {
            // Login answers with token tok-1. Plant data for GW1 is answered only when the token
            // header is tok-1. Everything else gets a 404, so a missing token makes the second
            // call fail.
            using var api = new LoopbackApi(call => call.PathAndQuery switch
            {
                "/v2/accounts/login" => (200, "{\"token\":\"tok-1\",\"act\":{}}"),
                var p when p.StartsWith("/v2/remote/plantData/GW1?") && call.AuthToken == "tok-1" =>
                    (200, "{\"GatewayId\":\"GW1\",\"OutsideTemp\":7.5,\"AutomaticThermoregulation\":true,\"ZoneData\":{\"1\":{}}}"),
                _ => (404, "")
            });
            var accounts = Wire(new AccountProxy(), api);
            var plantData = Wire(new PlantDataProxy(), api);

            var login = await accounts.Login(new LoginRequestDTO { UserName = "mario@example.com", Password = "pw" }, false, CancellationToken.None);
            Assert.True(login.Success, login.FailureReason());
            var token = new AuthToken(login.Result.AuthToken, "mario@example.com");
            var data = await plantData.GetData(token, "GW1", null, false, true, false, CancellationToken.None);

            Assert.True(data.Success, data.FailureReason());
            Assert.Equal("GW1", data.Result.GatewayId);
            Assert.Equal(7.5m, data.Result.OutsideTemp);
            Assert.True(data.Result.AutomaticThermoregulation);
            // The JSON key "1" in ZoneData comes back as the integer key 1.
            Assert.Equal(new[] { 1 }, data.Result.ZoneData.Keys.ToArray());
            var calls = api.Calls.ToArray();
            // The first logged call is the login POST. It carries the user name under "usr" and
            // has no token header.
            Assert.Equal("POST", calls[0].Method);
            Assert.Contains("\"usr\":\"mario@example.com\"", calls[0].Body);
            Assert.Null(calls[0].AuthToken);
            // The second call's query must carry both of these parameters.
            Assert.Contains("essentialsOnly=True", calls[1].PathAndQuery);
            Assert.Contains("umsys=si", calls[1].PathAndQuery);
        }

        [Theory]
        [InlineData("tok-2", true, 2)]   // renewed: the call is made again with the new token
        [InlineData(null, false, 1)]     // renewal refused: the 405 answer is handed back, no retry
        public async Task Expired_token_is_renewed_once(string renewed, bool success, int httpCalls)
        {
            // Only a request carrying tok-2 gets a 200; any other request gets 405 "expired".
            using var api = new LoopbackApi(call => call.AuthToken == "tok-2" ? (200, "{\"GatewayId\":\"GW1\"}") : (405, "expired"));
            var proxy = new PlantDataProxyWithAuthTokenRenewal(Wire(new PlantDataProxy(), api));
            var token = new AuthToken("tok-1", "mario@example.com");
            int before = ms_renewal.Calls;
            // With "tok-2", the first call is refused with 405, one renewal sets the token's Value
            // to tok-2, and the retry succeeds: two HTTP calls. With null, the 405 is handed back,
            // the token stays tok-1, and only one HTTP call is made.
            ms_renewal.Next = renewed;

            var result = await proxy.GetData(token, "GW1", 1, false, false, false, CancellationToken.None);

            Assert.Equal(success, result.Success);
            Assert.Equal(success ? HttpStatusCode.OK : HttpStatusCode.MethodNotAllowed, result.StatusCode);
            Assert.Equal(renewed ?? "tok-1", token.Value);
            // In both cases exactly one renewal happens.
            Assert.Equal(1, ms_renewal.Calls - before);
            Assert.Equal(httpCalls, api.Calls.Count);
        }

        [Fact]
        public async Task Offline_call_fails_before_any_request()
        {
            using var api = new LoopbackApi(call => (200, "{}"));
            var proxy = Wire(new PlantDataProxy(), api, new FixedConnectivity { Online = false });

            await Assert.ThrowsAsync<InternetUnreachableException>(() =>
                proxy.GetData(new AuthToken("tok-1", "mario@example.com"), "GW1", null, false, false, false, CancellationToken.None));
            // The listener never saw a request.
            Assert.Empty(api.Calls);
        }
    }
}
