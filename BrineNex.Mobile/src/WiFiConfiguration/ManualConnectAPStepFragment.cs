/*
 * Shows the manual access point connection step. It has a fixed progress indicator and a button
 * that opens the system Wi-Fi settings.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.ManualConnectAPStep;

namespace BrineNex.Mobile.WiFiConfiguration
{

    public class ManualConnectAPStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>
    {
        View m_rootView;
        UIBindingList<StepModel> m_bindingList;
        public IUIBindingList UIBindingList { get { return m_bindingList; } }
        public StepModel Model { get; set; }

        TextView TxtProgress { get { return m_rootView.FindViewById<TextView>(Resource.Id.txtStep); } }

        ProgressBar ProgressBar { get { return m_rootView.FindViewById<ProgressBar>(Resource.Id.wifiProgressBar); } }

        Button btnGotoWifiSettings => m_rootView.FindViewById<Button>(Resource.Id.btnGoToWifiSettings);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            m_rootView = inflater.Inflate(Resource.Layout.wiz_wifi_connect_AP, container, false);

            m_bindingList = Model.BindingList(this);

            // Progress is hard-coded to step 2 of 6, and the bar's 33 equals 2 * 100 / 6 in
            // integer division, the formula WifiErrorStepFragment computes.
            TxtProgress.Text = GetString(Resource.String.wiz_wifi_step_of).FormatMe(2, 6);
            ProgressBar.Progress = 33;

            // Opens the platform Wi-Fi settings screen through the ActionWifiSettings intent, and
            // the user returns to the app on their own.
            btnGotoWifiSettings.Click += (sender, args) => {
                var intent = new Intent(Android.Provider.Settings.ActionWifiSettings);
                StartActivity(intent);
            };

            SetToolbarTitle(GetString(Resource.String.wiz_wifi_registration_title));

            return m_rootView;
        }

    }
}
