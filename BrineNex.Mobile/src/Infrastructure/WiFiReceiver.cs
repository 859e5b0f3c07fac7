/*
 * Starts the Wi-Fi setup flow when Wi-Fi broadcasts arrive while the phone is joined to the
 * configured access point. Register subscribes this one instance to seven Wi-Fi-related actions,
 * so OnReceive runs on each of them. OnReceive launches WiFiConfigStep1Activity only when the app
 * is in the foreground, the current SSID equals the stored access point SSID, and the current
 * activity is not already a Wi-Fi configuration screen. Any exception during these checks goes to
 * the shared exception manager.
 */
using Android.App;
using Android.Content;
using Android.Net.Wifi;
using BrineNex.Common.Communications.Messages;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.WiFiConfiguration;
using BrineNex.Mobile.WiFiConfiguration;

using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Infrastructure
{
    public class WiFiReceiver : BroadcastReceiver
    {
        readonly IAppForegroundStateManager m_foregroundStateManager;
        readonly ActivityManager m_activityManager;
        readonly IWiFiManager m_wiFiManager;
        readonly IAppSettings m_appSettings;


        public WiFiReceiver(IAppForegroundStateManager foregroundStateManager,
            ActivityManager activityManager,
            IWiFiManager wiFiManager,
            IAppSettings appSettings)
        {
            // Each dependency is checked for null before being stored, and every later call in
            // OnReceive relies on these fields.
            Check.That<PreCondition>()
                .WithId("150624170755").IsNotNull(foregroundStateManager)
                .WithId("150624170807").IsNotNull(activityManager)
                .WithId("150624171751").IsNotNull(wiFiManager)
                .WithId("150624171759").IsNotNull(appSettings);

            m_foregroundStateManager = foregroundStateManager;
            m_activityManager = activityManager;
            m_wiFiManager = wiFiManager;
            m_appSettings = appSettings;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                // only start WiFi configuration if app is in foreground


                if (!m_foregroundStateManager.IsForegroundApp)
                    return;

                // check if associated ssid is the right ssid
                string ssid = m_wiFiManager.CurrentSsid();

                // Plain string inequality is ordinal and case-sensitive, so an SSID differing only
                // in letter case does not start configuration.
                if (ssid != m_appSettings.RemoteGwThermoAccessPointSsid)
                    return;

                // check if current activity is a wiFiConfiguration activity - in that case, do not start WiFi configuration
                Activity activity = m_activityManager.CurrentActivity;

                // Several of the registered broadcasts can fire for one network change; this check
                // stops the flow from being launched again while a configuration screen is
                // current.
                if (activity is IWiFiConfigActivity)
                    return;





                // start WiFiConfigStep1Activity
                context.StartActivity(typeof(WiFiConfigStep1Activity));


            }
            catch (System.Exception exception)
            {
                // The exception is handed on and not rethrown, so OnReceive returns normally after
                // a failed check or launch.
                ms_exceptionManager.Manage(exception);
            }
        }

        public void Register(Context context)
        {
            Check.That<PreCondition>().WithId("150624170113").IsNotNull(context);

            // All seven registrations reuse this instance, so every listed action is handled by
            // the same OnReceive.
            context.RegisterReceiver(this, new IntentFilter(WifiManager.NetworkStateChangedAction));
            context.RegisterReceiver(this, new IntentFilter(WifiManager.SupplicantConnectionChangeAction));
            context.RegisterReceiver(this, new IntentFilter(WifiManager.SupplicantStateChangedAction));
            context.RegisterReceiver(this, new IntentFilter(WifiManager.NetworkIdsChangedAction));
            // These two actions are given as literal strings instead of WifiManager constants.
            context.RegisterReceiver(this, new IntentFilter("android.net.wifi.PICK_WIFI_NETWORK"));
            context.RegisterReceiver(this, new IntentFilter("connected"));
            context.RegisterReceiver(this, new IntentFilter(WifiManager.WifiStateChangedAction));
        }

        static readonly ExceptionManagerProxy ms_exceptionManager = new ExceptionManagerProxy(typeof(WiFiReceiver));
    }
}
