/*
 * Shows the Wi-Fi configuration error screen, whose single button behaves like the system back
 * key. The screen reports that it needs no authentication.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;

namespace BrineNex.Mobile.WiFiConfiguration
{
    [Activity(Theme = "@style/Theme.WiFi", ScreenOrientation = ScreenOrientation.Portrait)]
    public class WiFiConfigErrorActivity : LegacyFragmentActivityBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.WiFiConfigError_layout);

            FindViewById<Button>(Resource.Id.WiFiConfigError_backButton).Click += _Handle_ErrorButton;
        }

        void _Handle_ErrorButton(object sender, EventArgs args)
        {
            this.OnBackPressed();
        }

        /// <summary>
        /// Returns false like the other Wi-Fi configuration screens, so this screen does not
        /// require authentication.
        /// </summary>
        protected override bool _RequiresAuthentication
        {
            get { return false; }
        }
    }
}
