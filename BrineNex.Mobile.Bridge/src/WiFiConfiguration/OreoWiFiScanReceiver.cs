/*
 * Receives the Wi-Fi scan-results broadcast that WiFiManager registers it for, and tells the
 * injected manager to collect the results, which completes the pending scan task. Dependencies are
 * injected from the global resolver at construction. Exceptions in OnReceive are passed to the
 * exception manager instead of escaping.
 */
using Android.Content;
using BrineNex.Mobile.WiFiConfiguration;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Diagnostics;
using System;

namespace BrineNex.Mobile.Bridge.WiFiConfiguration
{
    public class OreoWiFiScanReceiver : BroadcastReceiver
    {
        private static readonly ExceptionManagerProxy ms_exceptionManager = new ExceptionManagerProxy(typeof(OreoWiFiScanReceiver));

        public OreoWiFiScanReceiver()
        {
            this.InjectProperties(InjectableBase.DependencyResolver.Value);
        }

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                WifiManager.Value.EndScanWiFiNetworks();
            }
            catch (Exception x)
            {
                ms_exceptionManager.Manage(x);
            }
        }

        public readonly Injectable<IWiFiManager> WifiManager = new Injectable<IWiFiManager>();
    }
}
