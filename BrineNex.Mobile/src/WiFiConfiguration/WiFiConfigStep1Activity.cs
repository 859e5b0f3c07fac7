/*
 * Runs the first Wi-Fi setup step. It downloads the configuration from the URL in the app settings
 * and then adds one button fragment per offered SSID. Tapping an SSID stores it in the shared
 * CurrentConfig with DHCP on and opens step 2, and the not-in-list button finishes this step and
 * opens the error screen. The SSID list is not built right after the download; OnCreate sends an
 * UpdateSsidList message through m_pauseHandler instead, and the handler is paused and resumed
 * along with the activity.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core.WiFiConfiguration;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.WiFiConfiguration
{
    [Activity(Theme = "@style/Theme.WiFi", ScreenOrientation = ScreenOrientation.Portrait)]
    public class WiFiConfigStep1Activity : LegacyFragmentActivityBase, IWiFiConfigActivity, ISsidClickHandler
    {
        /// <summary>
        /// Message codes for m_pauseHandler; _OnMessageReceived acts only on UpdateSsidList.
        /// </summary>
        public class Messages
        {
            public const int UpdateSsidList = 1;
        }

        /// <summary>
        /// Holds the shared configuration manager whose CurrentConfig carries the downloaded
        /// options and the chosen SSID.
        /// </summary>
        readonly Injectable<IWiFiConfigManager> m_wiFiConfigManager = new Injectable<IWiFiConfigManager>();

        PauseHandlerDelegate m_pauseHandler;
        Button m_notInListButton;
        ProgressBar m_progress;
        /// <summary>
        /// True while the download is in progress; OnBackPressed ignores the back key during that
        /// time.
        /// </summary>
        bool m_queringSsidList;

        /// <summary>
        /// Because OnCreate is async void, it returns at the first await and the lifecycle goes on
        /// while the download is still running.
        /// </summary>
        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            m_pauseHandler = new PauseHandlerDelegate(_OnMessageReceived);

            SetContentView(Resource.Layout.WiFiConfig_Step1);
            m_notInListButton = FindViewById<Button>(Resource.Id.WiFiConfig_NotInList);
            m_progress = FindViewById<ProgressBar>(Resource.Id.progressBar_ssidConfigShow);
            m_notInListButton.Visibility = ViewStates.Gone;
            m_notInListButton.Click += _Handle_NotInList_Click;

            try
            {
                m_queringSsidList = true;
                string wiFiReadUrl = AppSettings.WiFiConfigReadUrl(AppState.AppOptions);
                IResultInfo result = await m_wiFiConfigManager.Value.Download(wiFiReadUrl);

                // On failure the spinner is hidden and the not-in-list button is still shown, so
                // the user can leave the screen; no list message is sent.
                if (!result.Success)
                {
                    m_progress.Visibility = ViewStates.Gone;
                    MessageBox.ShowError(this, Resources.GetText(Resource.String.WiFiConfig_DownloadFailure), null);
                    m_notInListButton.Visibility = ViewStates.Visible;
                    return;
                }

                // The list is posted as a message rather than built here, so it is built only when
                // the pause handler delivers it.
                Message message = m_pauseHandler.ObtainMessage(Messages.UpdateSsidList);
                m_pauseHandler.SendMessage(message);
            }
            finally
            {
                // Cleared on every exit path, including the early return and any exception, so the
                // back key works again.
                m_queringSsidList = false;
            }
        }

        public override void OnBackPressed()
        {
            if (!m_queringSsidList)
                base.OnBackPressed();
        }

        protected override void OnPause()
        {
            base.OnPause();
            m_pauseHandler.Pause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            m_pauseHandler.Resume();
        }

        /// <summary>
        /// Finishing first removes this step from the back stack, so going back from the error
        /// screen does not return to the SSID list.
        /// </summary>
        void _Handle_NotInList_Click(object sender, EventArgs e)
        {
            Finish();
            StartActivity(typeof(WiFiConfigErrorActivity));
        }

        void ISsidClickHandler.OnSsidClick(string ssid)
        {
            // Any SSID picked from the list forces DHCP on in the shared config.
            m_wiFiConfigManager.Value.CurrentConfig.Ssid.Value = ssid;
            m_wiFiConfigManager.Value.CurrentConfig.Dhcp.Value = eWiFiDhcp.On;
            StartActivity(typeof(WiFiConfigStep2Activity));
        }

        void _OnMessageReceived(Message obj)
        {
            if (obj.What == Messages.UpdateSsidList)
            {
                var ft = SupportFragmentManager.BeginTransaction();

                // For hex-encoded options, each SSID is decoded for display, while the raw value
                // is kept as the fragment tag and passed to the fragment with the display text.
                bool isHex = m_wiFiConfigManager.Value.CurrentConfig.Ssid.IsHexEncoded;

                var ssids = m_wiFiConfigManager.Value.CurrentConfig.Ssid.Options;
                for (int i = 0; i < ssids.Count; ++i)
                {
                    string rawSsid = ssids[i];
                    string ssid = isHex
                        ? m_wiFiConfigManager.Value.CurrentConfig.DecodeHexEncodedSsid(rawSsid)
                        : rawSsid;

                    var fragment = ButtonSsidFragment.NewInstance(rawSsid, ssid);
                    ft.Add(Resource.Id.WiFiConfig_Step1_LinearLayout, fragment, rawSsid);
                }

                // All buttons are committed in a single transaction; an empty option list adds
                // nothing and leaves only the not-in-list button visible.
                ft.Commit();

                m_notInListButton.Visibility = ViewStates.Visible;
                m_progress.Visibility = ViewStates.Gone;
            }
        }

        protected override bool _RequiresAuthentication
        {
            get { return false; }
        }
    }
}
