/*
 * Implements the app's Wi-Fi manager on top of the system WifiManager, which is fetched from the
 * application context on each use. Scanning is split in two. ScanWiFiNetworks registers an
 * OreoWiFiScanReceiver once, starts a scan and returns the task of m_tcs. The receiver later calls
 * EndScanWiFiNetworks, which stores the SSIDs in Networks and completes that task, and
 * TerminateWiFiScan unregisters the receiver. The remaining members read the current SSID, gateway
 * and gateway MAC, polling briefly while the system reports no value, join or restore a saved
 * network, and toggle Wi-Fi.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net.Wifi;
using BrineNex.Mobile.WiFiConfiguration;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Diagnostics;
using Build = Android.OS.Build;
using BroadcastReceiver = Android.Content.BroadcastReceiver;

namespace BrineNex.Mobile.Bridge.WiFiConfiguration
{
    public class WiFiManager : DiagnosableObject, IDroidWiFiManager
    {
        /// <summary>
        /// Created and registered on the first scan, kept across later scans, and removed by
        /// TerminateWiFiScan.
        /// </summary>
        private OreoWiFiScanReceiver m_receiver;

        private readonly Context m_context;

        private WifiManager _DroidWifiManager
        {
            get
            {
                return (WifiManager)m_context.GetSystemService(Context.WifiService);
            }
        }

        public WiFiManager()
        {
            m_context = Application.Context;
        }

        /// <summary>
        /// Trims, then drops at most one leading and one trailing double quote, because Android
        /// reports SSIDs wrapped in quotes. For example "Net" in quotes becomes Net, and a lone
        /// quote becomes empty.
        /// </summary>
        private static string _RemoveWrappingQuotes(string value)
        {
            value = (value ?? string.Empty).Trim();
            if (value.StartsWith("\""))
            {
                value = value.Substring(1, value.Length - 1);
            }
            if (value.EndsWith("\""))
            {
                value = value.Substring(0, value.Length - 1);
            }
            return value;
        }

        /// <summary>
        /// Returns an empty string when Wi-Fi is off, and callers test for string.Empty rather than
        /// null.
        /// </summary>
        public string CurrentSsid()
        {
            var droidWifiManager = _DroidWifiManager;
            if (!droidWifiManager.IsWifiEnabled)
            {
                return string.Empty;
            }
            return _RemoveWrappingQuotes((droidWifiManager.ConnectionInfo.SSID ?? string.Empty).Trim());
        }

        private static bool _IsOreoOrAbove
        {
            get { return Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O; }
        }

        /// <summary>
        /// On Oreo and above this returns a fixed address without querying. Otherwise it gives null
        /// when off Wi-Fi or on error. A gateway of 0 is re-read every 50 ms until the counter
        /// passes 1000, that is after 21 sleeps or about 1050 ms, and a value still 0 is formatted
        /// anyway.
        /// </summary>
        public string CurrentGateway()
        {
            if (_IsOreoOrAbove)
            {
                return "192.168.1.1";
            }
            if (CurrentSsid() == string.Empty)
            {
                return null;
            }

            try
            {
                var droidWifiManager = _DroidWifiManager;

                var int32 = droidWifiManager.DhcpInfo.Gateway;

                var cnt = 0;
                while (int32 == 0)
                {
                    cnt += 50;
                    Thread.Sleep(50);
                    int32 = droidWifiManager.DhcpInfo.Gateway;
                    if (cnt > 1000) { break; }
                }

                // Bytes are taken in host order and joined with dots.
                return ByteConverter.HostEndian.FromInt32(int32).ToCommaSeparatedString(".");
            }
            catch (Exception x)
            {
                ExceptionManager.Manage(x);
                return null;
            }
        }

        /// <summary>
        /// Null until the first EndScanWiFiNetworks; after that, the SSIDs of the latest scan,
        /// possibly none.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> Networks { get; private set; }

        /// <summary>
        /// Null scan results become an empty list. The log shows each SSID with its UTF-8 bytes in
        /// hex, sorted, which exposes non-printable names. TrySetResult is used because the task
        /// may already be completed by a refused start or an earlier broadcast.
        /// </summary>
        public void EndScanWiFiNetworks()
        {
            var networks = _DroidWifiManager.ScanResults;

            Networks =
                networks
                .EmptyIfNull()
                .Select(x => x.Ssid)
                .ToArray();

            var sb = new StringBuilder();

            sb.AppendLine("+++ WIFI NETWORKS +++");

            foreach(var x in Networks
                .Select(p => p + "|" + Encoding.UTF8.GetBytes(p).ToHexString(true) + "|")
                .OrderBy(p => p))
            {
                sb.AppendLine(x);
            }

            Logger.WriteInfo(sb.ToString());

            m_tcs.TrySetResult(0);
        }

        /// <summary>
        /// Replaced on every ScanWiFiNetworks call, so a broadcast completes whichever source is
        /// current.
        /// </summary>
        private TaskCompletionSource<int> m_tcs = new TaskCompletionSource<int>();

        /// <summary>
        /// If StartScan returns false, the task completes at once with WiFiScanFailed set, and
        /// Networks keeps its previous value.
        /// </summary>
        public Task ScanWiFiNetworks()
        {
            WiFiScanFailed = false;

            m_tcs = new TaskCompletionSource<int>();

            if (m_receiver == null)
            {
                m_receiver = new OreoWiFiScanReceiver();
                var intentFilter = new IntentFilter();
                intentFilter.AddAction("android.net.wifi.SCAN_RESULTS");
                Application.Context.RegisterReceiver(m_receiver, intentFilter);
            }

            // The receiver is registered before the scan starts, so the results broadcast cannot
            // arrive before the receiver exists.
            if (!_DroidWifiManager.StartScan())
            {
                WiFiScanFailed = true;

                m_tcs.TrySetResult(0);
            }
            return m_tcs.Task;
        }

        /// <summary>
        /// Requires an SSID that starts with the configured prefix. Reuses the saved configuration
        /// whose unquoted SSID matches, or else adds an open network with no key management and a
        /// quoted SSID and saves it. It then enables the network with disableOthers set to true. A
        /// true result means only that these calls did not throw.
        /// </summary>
        public Task<bool> ConnectToRemoteGwThermoAccessPoint(string ssid, int attemptNo)
        {
            Check
                .That<PreCondition>()
                .WithId("170622124037")
                .IsNotNullOrEmpty(ssid, true)
                .WithId("170622124051")
                .IsTrue(ssid.StartsWith(WiFiConfigSettings.Value.RemoteGwThermoAccessPointSsid));

            try
            {
                var droidWifiManager = _DroidWifiManager;

                int networkId;
                var w = droidWifiManager
                    .ConfiguredNetworks.FirstOrDefault(x => _RemoveWrappingQuotes(x.Ssid) == ssid);
                if (w == null)
                {
                    var newConfiguration = new WifiConfiguration
                    {
                        Ssid = ssid.SurroundWith(eSurroundSimbol.QUOTES)
                    };
                    newConfiguration.AllowedKeyManagement.Set((int)KeyManagementType.None);
                    networkId = droidWifiManager.AddNetwork(newConfiguration);
                    droidWifiManager.SaveConfiguration();
                }
                else
                {
                    networkId = w.NetworkId;
                }

                droidWifiManager.EnableNetwork(networkId, true);

                return Task.FromResult(true);
            }
            catch (Exception x)
            {
                ExceptionManager.Manage(x);
                return Task.FromResult(false);
            }
        }

        private static string _CleanMacAddress(string macAddress)
        {
            return (macAddress ?? String.Empty).Replace(":", string.Empty).Replace("-", string.Empty);
        }

        /// <summary>
        /// After colons and hyphens are removed, empty input and one fixed value are rejected.
        /// </summary>
        private static bool _IsValidMacAddress(string macAddress)
        {
            var cleanMacaddress = _CleanMacAddress(macAddress);
            if (cleanMacaddress.IsNullOrBlank())
            {
                return false;
            }
            if (cleanMacaddress == "020000000000")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null when off Wi-Fi or when the BSSID is still invalid after polling it every 50
        /// ms for about 1050 ms, as CurrentGateway does.
        /// </summary>
        public string CurrentGatewayMacAddress()
        {
            var droidWifiManager = _DroidWifiManager;

            if (CurrentSsid() == string.Empty)
            {
                return null;
            }

            var macAddress = droidWifiManager.ConnectionInfo.BSSID;

            Logger.WriteInfo("Gateway MAC: " + macAddress);

            var cnt = 0;
            while (!_IsValidMacAddress(macAddress))
            {
                cnt += 50;
                Thread.Sleep(50);
                macAddress = droidWifiManager.ConnectionInfo.BSSID;
                Logger.WriteInfo("Gateway MAC: " + macAddress);
                if (cnt > 1000) { break; }
            }

            if (!_IsValidMacAddress(macAddress))
            {
                return null;
            }

            return macAddress;
        }

        /// <summary>
        /// Completes immediately, without waiting for the radio to change state.
        /// </summary>
        public Task EnableWiFi(bool enabled)
        {
            var droidWifiManager = _DroidWifiManager;

            droidWifiManager.SetWifiEnabled(enabled);

            return Task.CompletedTask;
        }

        public bool IsWiFiEnabled()
        {
            var droidWifiManager = _DroidWifiManager;
            return droidWifiManager.IsWifiEnabled;
        }

        public IWiFiEnabler WiFiEnabler { get; set; }

        public readonly Injectable<IWiFiConfigSettings> WiFiConfigSettings = new Injectable<IWiFiConfigSettings>();

        /// <summary>
        /// Does nothing for a blank SSID, or when no saved configuration matches the trimmed,
        /// unquoted name.
        /// </summary>
        public void RestoreConnectionToSsid(string ssid)
        {
            if (ssid.IsNullOrBlank())
            {
                return;
            }
            ssid = ssid.Trim();
            var droidWifiManager = _DroidWifiManager;
            var network = droidWifiManager.ConfiguredNetworks
                .EmptyIfNull()
                .FirstOrDefault(x => _RemoveWrappingQuotes(x.Ssid) == ssid);
            if (network != null)
            {
                droidWifiManager.EnableNetwork(network.NetworkId, true);
            }
        }

        /// <summary>
        /// The field is cleared before unregistering, so even if unregistering throws, the next
        /// ScanWiFiNetworks registers a fresh receiver.
        /// </summary>
        public void TerminateWiFiScan()
        {
            try
            {
                if (m_receiver != null)
                {
                    var receiver = m_receiver;
                    m_receiver = null;
                    Application.Context.UnregisterReceiver(receiver);
                }
            }
            catch (Exception x)
            {
                ExceptionManager.Manage(x);
            }
        }

        /// <summary>
        /// Reset at the start of each scan; true only when StartScan refused to start.
        /// </summary>
        public bool WiFiScanFailed { get; private set; }

        /// <summary>
        /// Completes synchronously with the result of IsRemoteGwThermoSsid.
        /// </summary>
        public Task<bool> TestRemoteGwThermoAccessPointUrlAsync()
        {
            return Task.FromResult(this.IsRemoteGwThermoSsid());
        }

        public void DisconnectFromRemoteGwThermoAccessPoint()
        {
            CurrentSsid().StartsWith(WiFiConfigSettings.Value.RemoteGwThermoAccessPointSsid);
        }

        /// <summary>
        /// Completes at once without doing any work.
        /// </summary>
        public Task ResetConnection()
        {
            return Task.CompletedTask;
        }
    }
}
