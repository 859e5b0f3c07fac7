/*
 * Shows the last Wi-Fi setup screen with the gateway serial from the shared configuration. Closing
 * it starts the login screen with ClearTop, which removes any activities above an existing login
 * instance from the back stack.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile;
using BrineNex.Mobile.Core.WiFiConfiguration;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.WiFiConfiguration
{
    [Activity(Theme = "@style/Theme.WiFi",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class WiFiConfigStep3Activity : LegacyFragmentActivityBase, IWiFiConfigActivity
    {
        readonly Injectable<IWiFiConfigManager> m_wiFiConfigManager = new Injectable<IWiFiConfigManager>();


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.WiFiConfig_Step3);

            // This relies on the manager still holding the CurrentConfig filled in by the earlier
            // steps.
            FindViewById<TextView>(Resource.Id.WiFiConfig_Step3_SerialNumberUnit_TextView).Text
                = m_wiFiConfigManager.Value.CurrentConfig.GatewaySerial;

            FindViewById<Button>(Resource.Id.WiFiConfig_Step3_CloseButton).Click += _Handle_BtnClose_Click;
        }

        void _Handle_BtnClose_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(LoginActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            StartActivity(intent);
        }

        /// <summary>
        /// Returns false like the other Wi-Fi configuration screens.
        /// </summary>
        protected override bool _RequiresAuthentication
        {
            get { return false; }
        }
    }
}
