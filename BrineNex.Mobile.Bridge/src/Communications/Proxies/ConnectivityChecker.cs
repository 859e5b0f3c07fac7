/*
 * Checks connectivity in two ways: an HTTPS request to a fixed public address that must succeed
 * within one second, and a Xamarin.Essentials check for Wi-Fi without full internet access.
 */
using System;
using System.Linq;
using BrineNex.Mobile.Communications.Infrastructure;
using System.Net.Http;
using Xamarin.Essentials;

namespace BrineNex.Mobile.Bridge.Communications.Proxies
{
    public class ConnectivityChecker : IConnectivityChecker
    {
        public bool IsInternetReachable()
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(1);
                    // Blocks the calling thread on .Result; a timeout, DNS failure or wrapped
                    // AggregateException all reach the catch and yield false.
                    var response = client.GetAsync("https://www.google.com/").Result;
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool IsWiFiAndNetworkUnavailable()
        {
            var currentProfiles = Connectivity.ConnectionProfiles;
            var currentAccess = Connectivity.NetworkAccess;
            // True only when a Wi-Fi profile is present and access is anything but Internet, for
            // example Local, ConstrainedInternet or None.
            return currentProfiles.Contains(ConnectionProfile.WiFi) && (currentAccess != NetworkAccess.Internet);
        }
    }
}
