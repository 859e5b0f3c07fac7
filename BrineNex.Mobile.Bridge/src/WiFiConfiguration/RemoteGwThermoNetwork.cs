/*
 * Process-wide holder for the Network that DroidWebClientImpl binds its requests to first; null
 * until SetCurrent and after Clear.
 */
using Android.Net;

namespace BrineNex.Mobile.Bridge.WiFiConfiguration
{
    public static class RemoteGwThermoNetwork
    {
        private static Network ms_network;

        public static void SetCurrent(Network network)
        {
            ms_network = network;
        }

        public static void Clear()
        {
            ms_network = null;
        }

        public static Network Current { get { return ms_network; } }
    }
}
