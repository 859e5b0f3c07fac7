/*
 * Shows the Wi-Fi error step with step progress and a Retry button that runs the model's Next
 * command. The layout's own texts describe the default error. When the model flags a connecting
 * error, the title, the note title and four notes switch to connection-error strings.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using UtilsLite.Extensions;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.WifiErrorStep;

namespace BrineNex.Mobile.WiFiConfiguration
{
    public class WifiErrorStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>
    {
        View m_rootView;
        UIBindingList<StepModel> m_bindingList;
        public IUIBindingList UIBindingList { get { return m_bindingList; } }
        public StepModel Model { get; set; }
        TextView TxtProgress => m_rootView.FindViewById<TextView>(Resource.Id.txtStep);
        ProgressBar ProgressBar => m_rootView.FindViewById<ProgressBar>(Resource.Id.wifiProgressBar);
        Button BtnRetry => m_rootView.FindViewById<Button>(Resource.Id.btnRetry);

        public override string ScreenName => "WiFiConfigNetworkNotFound";

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            m_rootView = inflater.Inflate(Resource.Layout.wiz_wifi_error_screen, container, false);

            m_bindingList = Model.BindingList(this);

            // This uses integer division over 6 steps: step 3 gives 300 / 6 = 50, and step 4 gives
            // 400 / 6 = 66. The text shows the same step out of 6.
            ProgressBar.Progress = Model.Step.Value * 100 / 6;
            TxtProgress.Text = GetString(Resource.String.wiz_wifi_step_of).FormatMe(Model.Step.Value, 6);

            // Retry executes Next, so the model decides which step follows.
            BtnRetry.Click += (s, e) => Model.Next.Execute();

            SetToolbarTitle(GetString(Resource.String.wiz_wifi_registration_title));

            // Only this branch replaces texts; otherwise the layout's strings stay.
            if (Model.IsConnectingError)
            {
                //change text to connecting error title
                m_rootView.FindViewById<TextView>(Resource.Id.wifiErrorMsg).Text = GetString(Resource.String.wiz_wifi_connection_error_title);


                m_rootView.FindViewById<TextView>(Resource.Id.wifiErrorNote1).Text = GetString(Resource.String.wiz_wifi_connection_error_note_title);
                m_rootView.FindViewById<TextView>(Resource.Id.txtError1).Text = GetString(Resource.String.wiz_wifi_connection_error_first_note);
                m_rootView.FindViewById<TextView>(Resource.Id.txtError2).Text = GetString(Resource.String.wiz_wifi_connection_error_second_note);
                m_rootView.FindViewById<TextView>(Resource.Id.txtError3).Text = GetString(Resource.String.wiz_wifi_connection_error_third_note);
                m_rootView.FindViewById<TextView>(Resource.Id.txtError4).Text = GetString(Resource.String.wiz_wifi_connection_error_fourth_note);
            }

            return m_rootView;
        }
    }
}
