using Android.Net;
using System;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Droid.RuntimePermissions;
using UtilsLite.Patterns;
using BrineNex.Mobile.WiFiConfiguration;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Bridge.WiFiConfiguration;
using Android.App;
using Android.Locations;
using Android.Net.Wifi;

namespace BrineNex.Mobile.Infrastructure
{
    public class AndroidPieHeuristics : 
        DiagnosableObject, 
        IAndroidPieHeuristics
    {

        public readonly Injectable<GeolocationManager> GeolocationManager = new Injectable<GeolocationManager>();
        public readonly Injectable<IWiFiConfigSettings> Settings = new Injectable<IWiFiConfigSettings>();

        public bool? IsConnectedToRemoteGwThermoAccessPoint()
        {
            if (!DroidVersion.IsAndroidOreoOrAbove())
            {
                return null;
            }

            Logger.WriteInfo("Trying AndroidPie SSID Heuristics");

            // These two checks only log which precondition is missing. The decision below queries
            // both again.
            if (GeolocationManager._.IsGeolocationActive() == false)
            {
                Logger.WriteInfo("Geolocation NOT active");
            }

            if (RuntimePermissionsHelper.HasAccessFineLocationRuntimePermissions(Application.Context) == false)
            {
                Logger.WriteInfo("AccessFineLocationRuntimePermissions NOT granted");
            }

            if (RuntimePermissionsHelper.HasAccessFineLocationRuntimePermissions(Application.Context) == false ||
                GeolocationManager._.IsGeolocationActive() == false)
            {
                // A network counts as the remote gateway's when its SSID starts with the
                // configured RemoteGwThermoAccessPointSsid, so names with extra suffixes also
                // match.
                return
                    DroidNetworkUtils
                        .IsConnectedToWiFiNetwork(
                            ssid => ssid.StartsWith(Settings._.RemoteGwThermoAccessPointSsid),
                            "192.168.1.1",
                            3000,
                            _FirstOrDefaultNotCaptiveWiFiNetworkUnableToReachInternet
                        );
            }

            // Permission granted and geolocation active: no heuristic answer is given.
            return null;

        }

        /// <summary>
        /// Picks the overload by OS level: the parameterless one on Lollipop and above, otherwise
        /// the one that is given WiFiNetworks.Available.
        /// </summary>
        private static Network _FirstOrDefaultNotCaptiveWiFiNetworkUnableToReachInternet()
        {
            return
                DroidVersion.IsAndroidLollipopOrAbove() ?
                DroidNetworkUtils.FirstOrDefaultNotCaptiveWiFiNetworkUnableToReachInternet() :
                DroidNetworkUtils.FirstOrDefaultNotCaptiveWiFiNetworkUnableToReachInternet(
                        WiFiNetworks.Available
                );
        }

    }

}
