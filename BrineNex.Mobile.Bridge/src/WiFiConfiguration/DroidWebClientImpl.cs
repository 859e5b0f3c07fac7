/*
 * Provides HTTP download, query-string post and internet-reachability checks that are sent over a
 * chosen Android Wi-Fi Network when one can be found. Each request first calls _WiFiNetwork. It
 * prefers the network stored in RemoteGwThermoNetwork.Current. Otherwise it checks that a Wi-Fi
 * network whose SSID starts with the configured access-point prefix is usable, then picks a
 * non-captive Wi-Fi network that cannot reach the internet. The WiFiNetwork wrapper opens each
 * URLConnection on that Network, or on default routing when none was found. DownloadData runs the
 * blocking read on a long-running task, and PostDataByQueryString runs its request inside a
 * WorkerPool session.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Patterns;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.WiFiConfiguration;
using UtilsLite.Extensions;
using UtilsLite.Droid;
using Java.Net;
using UtilsLite.Threading;
using Android.Net;
using Java.IO;

namespace BrineNex.Mobile.Bridge.WiFiConfiguration
{
    public class DroidWebClientImpl : DiagnosableObject, IWebClient
    {
        /// <summary>
        /// Wraps an optional Android Network so callers can open connections bound to it, falling
        /// back to the process default when no network is held.
        /// </summary>
        public class WiFiNetwork : DiagnosableObject
        {
            private readonly Option<Network> m_network;

            public WiFiNetwork(Network network)
            {
                m_network = Option<Network>.Some(network);
            }

            public URLConnection OpenConnection(string url)
            {
                var u = new URL(url);

                // _WiFiNetwork builds Option.Some even from null, so the null check on Value is
                // what catches the no-network case; the connection then uses default routing and
                // the case is logged.
                if (!m_network.IsDefined || m_network.Value == null)
                {
                    Logger.WriteInfo("Network is NULL");
                    return u.OpenConnection();
                }

                return m_network.Value.OpenConnection(u);
            }
        }

        /// <summary>
        /// Never returns null itself, but the wrapper it returns may hold a null Network. Settings
        /// must be injected before this runs.
        /// </summary>
        private WiFiNetwork _WiFiNetwork()
        {
            var currentNetwork = RemoteGwThermoNetwork.Current; 
            if (currentNetwork != null)
            {
                return new WiFiNetwork(currentNetwork);
            }
            // Probes whether a Wi-Fi network whose SSID starts with the configured prefix is
            // usable, with a fixed host and a timeout of 3000, and passes the network finder as a
            // callback. When the network is not usable, the wrapper carries null.
            var usable  = DroidNetworkUtils.IsConnectedToWiFiNetwork(ssid => ssid.StartsWith(Settings.Value.RemoteGwThermoAccessPointSsid), "192.168.1.1",3000, _FirstOrDefaultNotCaptiveWiFiNetworkUnableToReachInternet);
            if (!usable)
            {
                return new WiFiNetwork(null);
            }

            currentNetwork = _FirstOrDefaultNotCaptiveWiFiNetworkUnableToReachInternet();
            return new WiFiNetwork(currentNetwork);
        }

        /// <summary>
        /// On Lollipop and above the finder gets no list callback; on older versions it is given
        /// WiFiNetworks.Available() to enumerate candidates.
        /// </summary>
        private Network _FirstOrDefaultNotCaptiveWiFiNetworkUnableToReachInternet()
        {
            if (DroidVersion.IsAndroidLollipopOrAbove())
            {
                return DroidNetworkUtils.FirstOrDefaultNotCaptiveWiFiNetworkUnableToReachInternet(null);
            }
            else
            {
                return DroidNetworkUtils.FirstOrDefaultNotCaptiveWiFiNetworkUnableToReachInternet(()=> WiFiNetworks.Available());
            }
        }

        /// <summary>
        /// Any status other than 200 yields an empty array, which DownloadData reports as NotFound.
        /// Lines are appended without their terminators, so a multi-line body comes back joined
        /// before it is re-encoded as UTF-8.
        /// </summary>
        private byte[] _DownloadDataImpl(string url, int timeout)
        {
            using (var conn = (HttpURLConnection)_WiFiNetwork().OpenConnection(url))
            {
                // The same timeout in milliseconds applies separately to connecting and to
                // reading.
                conn.ConnectTimeout = timeout;
                conn.ReadTimeout = timeout;
                conn.Connect();

                if ((int)conn.ResponseCode != (int)HttpStatusCode.OK)
                {
                    return new byte[] { };
                }
                var sb = new StringBuilder();
                var reader = new BufferedReader(new InputStreamReader(conn.InputStream), 8192);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    sb.Append(line);
                }

                var sbLog = new StringBuilder();
                sbLog.AppendLine("Received content:");
                sbLog.AppendLine();
                sbLog.AppendLine(sb.ToString());
                Logger.WriteInfo(sbLog.ToString());
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }

        /// <summary>
        /// Returns success with OK only for a non-empty body. An empty body, including one from a
        /// non-200 response, gives failure with NotFound. Any exception gives failure, null data
        /// and InternalServerError. The precondition requires an absolute URL and a timeout of at
        /// least 100.
        /// </summary>
        public async Task<IResultInfo<byte[], HttpStatusCode>> DownloadData(string url, int timeout)
        {
            Check.That<PreCondition>()
                .WithId("150619141747").IsTrue(System.Uri.IsWellFormedUriString(url, UriKind.Absolute))
                .WithId("160701181021").IsTrue(timeout >= 100);


            try
            {
                // LongRunning asks the scheduler for a dedicated thread, since the read blocks.
                var data = await Task.Factory.StartNew(() => _DownloadDataImpl(url, timeout), TaskCreationOptions.LongRunning);

                if (data.Length > 0)
                {
                    return new ResultInfo<byte[], HttpStatusCode>(true, data, HttpStatusCode.OK);
                }
                else
                {
                    return new ResultInfo<byte[], HttpStatusCode>(false, data, HttpStatusCode.NotFound);
                }
            }
            catch (Exception x)
            {
                Logger.WriteError(x.Message);
                return new ResultInfo<byte[], HttpStatusCode>(false, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Carries its payload in the URL's query string and throws ArgumentException on any status
        /// other than 200. After a 200 it awaits the timeout again before the connection is
        /// disposed; with a timeout of 2000 the call lasts at least 2000 ms past the response.
        /// </summary>
        public async Task _PostDataByQueryStringImpl(string url, int timeout)
        {
            Check.That<PreCondition>()
                .WithId("160704145334").IsTrue(System.Uri.IsWellFormedUriString(url, UriKind.Absolute))
                .WithId("160704145339").IsTrue(timeout >= 100);

            var network = _WiFiNetwork();

            using (var connection = (HttpURLConnection)network.OpenConnection(url))
            {
                connection.ConnectTimeout = timeout;
                connection.ReadTimeout = timeout;
                connection.Connect();
                Logger.WriteInfo(string.Format("HTTP {0} from \"{1}\"", connection.ResponseCode, url));
                if ((int)connection.ResponseCode != (int)HttpStatusCode.OK)
                {
                    throw new ArgumentException("Status Code not OK: " + connection.ResponseCode);
                }
                await Task.Delay(timeout);
            }
        }

        /// <summary>
        /// Runs the post inside a WorkerPool session that the finally block ends whether or not the
        /// post throws, then awaits the session's task. The caller gets no task to await.
        /// </summary>
        public async void PostDataByQueryString(string url, int timeout)
        {
            var session = WorkerPool.Default.BeginSession(false);
            await WorkerPool.Default.Run(session, async () =>
            {
                try
                {
                    await _PostDataByQueryStringImpl(url, timeout);
                }
                finally
                {
                    session.End();
                }
            });
            await session.Task;
        }

        /// <summary>
        /// Builds the URL with a rnd value from the current UTC time so each request URL differs.
        /// Any status from 200 to 208 counts as reachable, and any exception counts as unreachable.
        /// Only a 1500 ms connect timeout is set.
        /// </summary>
        private bool _IsInternetReachable()
        {
            try
            {
                var tickString = DateTimeConverter.Default.ToInt64(DateTime.UtcNow);

                var url = "http://www.heating-diag.example/diagnostic/loremipsum?empty=y&rnd=" + tickString;

                Logger.WriteInfo("Pinging URL " + url);

                var conn = (HttpURLConnection)_WiFiNetwork().OpenConnection(url);
                conn.SetRequestProperty("User-Agent", "Android");
                conn.SetRequestProperty("Connection","close");
                conn.ConnectTimeout = 1500;
                conn.Connect();

                var status = (int)conn.ResponseCode;

                Logger.WriteInfo("Ping URL returned: HTTP" + status);

                var success = status >= 200 && status <= 208;

                Logger.WriteInfo(success ? "Internet reachable" : "Internet NOT reachable");

                return success;
            }
            catch (Exception x)
            {
                ExceptionManager.Manage(x);
                Logger.WriteInfo("Internet NOT reachable");
                return false;
            }
        }

        public bool IsInternetReachable()
        {
            return _IsInternetReachable();
        }

        /// <summary>
        /// Supplies the access-point SSID prefix that _WiFiNetwork matches against.
        /// </summary>
        public readonly Injectable<IWiFiConfigSettings> Settings = new Injectable<IWiFiConfigSettings>();
    }
}
