using Android.App;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;

namespace BrineNex.Mobile.Infrastructure
{
    public static class NetworkUtils
    {
        #region Public methods

        /// <summary>
        /// Verifies whether we are connected to a WiFi network
        /// but no internet is reachable, according to Android APIs
        /// </summary>
        /// <remarks>
        /// In this scenario, a WiFi network is active, but no
        /// gateway is configured to provide internet connectivity
        /// to the connecting device. Unfortunately Thermo GW
        /// is not able to provide a gateway that can be used to retrieve
        /// internet connectivity; as a result, if the device
        /// is currently connected to a TGW, this will be the only
        /// known WiFi network configured on the device, and because
        /// it does not allow internet connectivity to reach external
        /// funtion, the device will be technically connected to
        /// a WiFi network, but with no Internet connection.
        /// To detect this scenario, we must use particular APIs.
        /// </remarks>
        /// <returns></returns>
        public static bool IsInternetUnreachableThroughWiFi()
        {
            // A network ID of -1 means Wi-Fi is on but not associated, which counts as reachable
            // here.
            var wifiMgr =
                (WifiManager) Application.Context.GetSystemService(Context.WifiService);

            // Verify if WiFi is active and linked to a network
            if (wifiMgr.IsWifiEnabled && wifiMgr.ConnectionInfo.NetworkId != -1)
            {
                var connMgr = (ConnectivityManager) Application.Context.GetSystemService(Context.ConnectivityService);

                // Check for any WiFi network that is online and in internet
                foreach (var network in connMgr.GetAllNetworks())
                {
                    // Only the first Wi-Fi network found decides the result; later Wi-Fi networks
                    // are not checked.
                    var capabilities = connMgr.GetNetworkCapabilities(network);
                    if (capabilities.HasTransport(TransportType.Wifi))
                    {
                        // Break out in case this network support internet
                        if (capabilities.HasCapability(NetCapability.Internet) &&
                            capabilities.HasCapability(NetCapability.Validated))
                            break;

                        // WiFi is in place, but no internet
                        return true;
                    }
                }
            }

            // Also returned when Wi-Fi is off or no Wi-Fi network is listed.
            return false;
        }

        #endregion
    }
}
