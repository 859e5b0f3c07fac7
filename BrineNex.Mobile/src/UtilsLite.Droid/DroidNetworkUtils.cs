using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;

namespace UtilsLite.Droid
{
    /// <summary>
    /// The phone's Wi-Fi networks as the connectivity service reports them.
    /// </summary>
    public static class DroidNetworkUtils
    {
        /// <summary>
        /// The first Wi-Fi network that the system could not validate (no way to the internet,
        /// as a gateway's own access point); availableNetworks gives the networks to look at, all
        /// the phone's networks when null.
        /// </summary>
        public static Network FirstOrDefaultNotCaptiveWiFiNetworkUnableToReachInternet(Func<ICollection<Network>> availableNetworks = null)
        {
            var connectivity = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
            IEnumerable<Network> networks = availableNetworks != null ? availableNetworks() : connectivity.GetAllNetworks();
            return networks.FirstOrDefault(network =>
            {
                var capabilities = connectivity.GetNetworkCapabilities(network);
                return capabilities != null
                    && capabilities.HasTransport(TransportType.Wifi)
                    && !capabilities.HasCapability(NetCapability.Validated);
            });
        }

        /// <summary>
        /// True when the phone is on a Wi-Fi whose name passes ssidFilter, a network is given for
        /// it, and the host answers on port 80 within timeoutMs.
        /// </summary>
        public static bool IsConnectedToWiFiNetwork(Func<string, bool> ssidFilter, string host, int timeoutMs, Func<Network> network)
        {
            var wifi = (WifiManager)Application.Context.GetSystemService(Context.WifiService);
            var ssid = wifi.ConnectionInfo?.SSID?.Trim('"');
            if (ssid == null || !ssidFilter(ssid) || network() == null) return false;

            try
            {
                using (var client = new TcpClient())
                {
                    return client.ConnectAsync(host, 80).Wait(timeoutMs) && client.Connected;
                }
            }
            catch (AggregateException)
            {
                return false;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
