/*
 * Shows one Wi-Fi network as a tappable row and reports the choice to the hosting activity.
 * NewInstance stores both names in the Arguments bundle, which Android restores when it recreates
 * the fragment. The display name fills the row text and its content description, while a tap sends
 * the raw SSID.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Extensions;
using BrineNex.Mobile.Infrastructure;
using System;

namespace BrineNex.Mobile.WiFiConfiguration
{
    public class ButtonSsidFragment : FragmentBase
    {
        private View m_viewMain = null;

        public static ButtonSsidFragment NewInstance(string ssid, string shownSsid)
        {
            var fragment = new ButtonSsidFragment();
            var argumentBundle = new Bundle();
            argumentBundle.PutString("ssid", ssid);
            argumentBundle.PutString("shownSsid", shownSsid);
            fragment.Arguments = argumentBundle;
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            m_viewMain = inflater.Inflate(Resource.Layout.wiz_wifi_location_ssid, container, false);
            m_viewMain.Visibility = ViewStates.Visible;

            var _lytWifi = m_viewMain.FindViewById<ViewGroup>(Resource.Id.layoutWifi);
            _lytWifi.Click += _Handle_LytWifi_Click;
            _lytWifi.ContentDescription = "wificfg-wifi-ssid-" + ShownSsid;

            var txv = m_viewMain.FindViewById<TextView>(Resource.Id.txvSsid);
            txv.Text = ShownSsid;

            return m_viewMain;
        }

        private void _Handle_LytWifi_Click(object sender, System.EventArgs e)
        {
            // A tap is ignored unless the hosting activity implements ISsidClickHandler, and the
            // handler receives Ssid, not ShownSsid.
            if (Activity is ISsidClickHandler ssidClickHandler)
            {
                ssidClickHandler.OnSsidClick(Ssid);
            }
        }

        /// <summary>
        /// Both names are read from Arguments on each access rather than cached.
        /// </summary>
        public string Ssid { get { return Arguments.GetString("ssid"); } }
        public string ShownSsid { get { return Arguments.GetString("shownSsid"); } }
    }
}
