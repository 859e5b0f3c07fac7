/*
 * Downloads a device's current Wi-Fi settings over HTTP and keeps the last parsed copy, and
 * uploads new settings as a query string. When the phone's current Wi-Fi gateway is a valid IP,
 * Download and Upload both replace the URL host with it, so requests reach the device the phone is
 * joined to. Download calls _DownloadImpl up to maxAttempts times, and each attempt updates the
 * cached config and timestamp on success or after a parse failure. CurrentConfig and
 * CurrentConfigSuccessfullyReadOn expose that cache, and Clear empties it.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Web;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.WiFiConfiguration;

namespace BrineNex.Mobile.Bridge.WiFiConfiguration {
    public class WiFiConfigManager : DiagnosableObject, IWiFiConfigManager {
        public readonly Injectable<IWebClient> WebClient = new Injectable<IWebClient>();
        public readonly Injectable<IWiFiConfigParser> Parser = new Injectable<IWiFiConfigParser>();
        public readonly Injectable<IHttpUtils> HttpUtils = new Injectable<IHttpUtils>();
        public readonly Injectable<IWiFiManager> WiFiManager = new Injectable<IWiFiManager>();
        public readonly Injectable<IClock> Clock = new Injectable<IClock>();
        /// <summary>
        /// Null until a download either parses or fails to parse; Clear sets it back to null.
        /// </summary>
        private WiFiConfig m_currentConfig;
        /// <summary>
        /// Set only when a download parses successfully, so a non-null value means m_currentConfig
        /// came from the device.
        /// </summary>
        private DateTime? m_currentConfigSuccessfullyReadOn;

        /// <summary>
        /// Makes one attempt and never throws for failed downloads, parse errors or timeouts; each
        /// of these becomes a failed result with a logged message. Only a parse failure resets the
        /// cache. A failed download leaves the previous config and timestamp in place.
        /// </summary>
        private async Task<IResultInfo<Null>> _DownloadImpl(string url, int attemptNo, int timeout) {
            // Attempt download
            Logger.WriteInfo("Downloading WiFi configuration (attempt #{0})".FormatMe(attemptNo));
            try {
                var response = await WebClient._.DownloadData(url, timeout)
                    .ConfigureAwait(false);
                if (!response.Success) {
                    // Retry
                    var s2 = "Cannot download data from {0} (attempt #{1})".FormatMe(url, attemptNo);
                    Logger.WriteWarning(s2);
                    return ResultInfo.Failure(s2);
                }
                // Log
                Logger.WriteInfo("Downloaded WiFi configuration (attempt #{0})".FormatMe(attemptNo));
                // Parse
                var cfg = Parser._.TryParse(new MemoryStream(response.Result));
                if (cfg is null) {
                    // Retry
                    var sb = new StringBuilder();
                    var s3 = "Cannot parse WiFi configuration (attempt #{0})".FormatMe(attemptNo);
                    sb.AppendLine(s3);
                    sb.AppendLine();
                    // The raw body is logged as UTF-8 so the unparsable payload can be seen in the
                    // warning.
                    sb.AppendLine(Encoding.UTF8.GetString(response.Result));
                    Logger.WriteWarning(sb.ToString());
                    // The cache becomes an empty config with no timestamp, so a stale config is
                    // not shown as current after a bad read.
                    m_currentConfig = new WiFiConfig();
                    m_currentConfigSuccessfullyReadOn = null;
                    return ResultInfo.Failure(s3);
                }
                m_currentConfig = cfg;
                m_currentConfigSuccessfullyReadOn = Clock._.UtcNow;
                return ResultInfo.Success();
            }
            catch (TaskCanceledException) {
                var s = "Timeout downloading WiFi configuration (attempt #{0})".FormatMe(attemptNo);
                Logger.WriteWarning(s);
                return ResultInfo.Failure(s);
            }
        }

        /// <summary>
        /// Validates that the URL is a non-empty absolute URI, then clamps the inputs. For example,
        /// maxAttempts 0 with timeout 500 becomes one attempt of 1000 ms. Attempts run in order and
        /// stop at the first success.
        /// </summary>
        public async Task<IResultInfo<Null>> Download(string url, int maxAttempts = 3, int timeout = 5000) {
            Check.That<PreCondition>().WithId("160630081049").IsNotNullOrEmpty(url)
                .WithId("160630081053").IsTrue(Uri.IsWellFormedUriString(url, UriKind.Absolute));
            var currentGw = WiFiManager._.CurrentGateway();
            if (IpAddress.Parse(currentGw).IsValid) {
                url = new UriBuilder(url) {
                    Host = currentGw
                }.ToString();
            }
            if (maxAttempts < 1) {
                maxAttempts = 1;
            }
            if (timeout < 1000) {
                timeout = 1000;
            }
            // This initial failure is overwritten by the first attempt, since maxAttempts is at
            // least 1 after clamping.
            IResultInfo<Null> ret = ResultInfo.Failure();
            for (var i = 0; i < maxAttempts; i++) {
                ret = await _DownloadImpl(url, i + 1, timeout).ConfigureAwait(false);
                if (ret.Success) {
                    return ResultInfo.Success();
                }
            }
            // After all attempts fail, the result of the last attempt is returned, so its message
            // names the final attempt number.
            return ret;
        }

        /// <summary>
        /// Requires a non-null config whose IsValid check passes and a well-formed absolute URL. It
        /// builds the full query string, including the key, SSID, encoded password, IP settings and
        /// auth codes, and posts it once with a 3000 ms timeout.
        /// </summary>
        public void Upload(string url, WiFiConfig config, bool isHiddenNetwork) {
            Check.That<PreCondition>().WithId("160630080948").IsNotNullOrEmpty(url)
                .WithId("160630081002").IsTrue(Uri.IsWellFormedUriString(url, UriKind.Absolute))
                .WithId("150619145346").IsNotNull(config)
                .WithId("150619145405").IsTrue(config.IsValid());
            // The auth mode is looked up for the config's own SSID; hidden networks then map it to
            // a hidden-network code that also depends on the WEP auth setting.
            var auth = config.AuthFor(config.Ssid.Value);
            int authVal;
            if (isHiddenNetwork) {
                authVal = (int)WiFiAuthHelper.ToHidden(auth, config.WepAuth.Value);
            }
            else {
                authVal = (int)auth;
            }
            int ibssAuth = 0;
            // IbssAuth carries the WEP auth value only for WEP networks and is 0 for every other
            // auth mode.
            if (auth == eWiFiAuth.Wep) {
                ibssAuth = (int)config.WepAuth.Value;
            }
            var queryString = new QueryStringBuilder((s) =>
                HttpUtils._.UrlEncode(s)
            );
            queryString.AddOrReplace("KEY", config.Key);
            queryString.AddOrReplace("SSID", config.Ssid);
            queryString.AddOrReplace("PWD", config.EncodePasswordIfNeeded());
            // With DHCP off, the static address, mask, gateway and DNS are sent. Otherwise the
            // same four keys are sent empty, so the query string always has the same set of keys.
            if (config.Dhcp.Value == eWiFiDhcp.Off) {
                queryString.AddOrReplace("IP", config.IpConfig.Address.ToString());
                queryString.AddOrReplace("MASK", config.IpConfig.NetworkMask.ToString());
                queryString.AddOrReplace("GW", config.IpConfig.Gateway.ToString());
                queryString.AddOrReplace("DNS", config.IpConfig.Dns.ToString());
            }
            else {
                queryString.AddOrReplace("IP", string.Empty);
                queryString.AddOrReplace("MASK", string.Empty);
                queryString.AddOrReplace("GW", string.Empty);
                queryString.AddOrReplace("DNS", string.Empty);
            }
            queryString.AddOrReplace("Dhcp", (int)config.Dhcp.Value);
            queryString.AddOrReplace("IbssAuth", ibssAuth);
            queryString.AddOrReplace("Auth", authVal);
            queryString.AddOrReplace("Mode", 1);
            queryString.AddOrReplace("confirm", "GO!");
            var qsValue = queryString.ToString();
            var currentGw = WiFiManager._.CurrentGateway();
            // As in Download, the gateway replaces the host only when it is a valid IP.
            if (currentGw != null && IpAddress.Parse(currentGw).IsValid) {
                url = new UriBuilder(url) {
                    Host = currentGw
                }.ToString();
            }
            // The query string is appended to the URL without a separator here, so the builder's
            // output must supply the leading delimiter.
            var urlPlusQS = url + qsValue;
            Logger.WriteInfo("Uploading WiFi configuration {0} (attempt #{1})".FormatMe(url, 1));
            WebClient._.PostDataByQueryString(urlPlusQS, 3000);
        }

        /// <summary>
        /// Returns a clone of the cached config, so callers can edit it without changing the cache.
        /// When nothing is cached it returns a fresh empty WiFiConfig rather than null.
        /// </summary>
        public WiFiConfig CurrentConfig {
            get {
                if (m_currentConfig == null) {
                    return new WiFiConfig();
                }
                return m_currentConfig.Clone();
            }
        }

        public DateTime? CurrentConfigSuccessfullyReadOn {
            get {
                return m_currentConfigSuccessfullyReadOn;
            }
        }

        /// <summary>
        /// Resets the cache to its initial state, after which CurrentConfig yields an empty config
        /// and the timestamp is null.
        /// </summary>
        public void Clear() {
            m_currentConfig = null;
            m_currentConfigSuccessfullyReadOn = null;
        }
    }
}
