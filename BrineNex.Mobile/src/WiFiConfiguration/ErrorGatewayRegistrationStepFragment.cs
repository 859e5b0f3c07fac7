/*
 * Shows why gateway registration failed. It logs the failure reason, loads a failure-specific web
 * page and lets Retry move on through the model's Next command. It reuses the assistance layout,
 * so the page goes into webViewHowTo, and loading is shown by WebViewClientWithProgressBar.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Webkit;
using Android.Views;
using Android.Widget;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Mobile.WiFiConfiguration.Wizards;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.ErrorGatewayRegistrationStep;

namespace BrineNex.Mobile.WiFiConfiguration
{
    public class ErrorGatewayRegistrationStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>
    {
        View m_rootView;
        UIBindingList<StepModel> m_bindingList;
        public IUIBindingList UIBindingList { get { return m_bindingList; } }
        public StepModel Model { get; set; }

        Button BtnRetry => m_rootView.FindViewById<Button>(Resource.Id.btnRetry);
        WebView webError => m_rootView.FindViewById<WebView>(Resource.Id.webViewHowTo);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Logging runs before inflation. The reason text goes under the select_content key,
            // and TryAdd on this fresh dictionary always adds it.
            var logValues = new Dictionary<string, string>();
            logValues.TryAdd("select_content", Model.FailureReasonStr);
            LogScreenClass("WiFiConfigFailed", logValues);

            m_rootView = inflater.Inflate(Resource.Layout.wiz_gateway_assitance, container, false);
            m_bindingList = Model.BindingList(this);

            // The page is chosen by the failure reason code, not by the string form used for
            // logging.
            var url = AppSettings._.GwRegistrationFailedUrl(AppState._.AppOptions, Model.FailureReason);

            webError.Settings.JavaScriptEnabled = true;
            webError.Settings.DomStorageEnabled = true;
            webError.Settings.UseWideViewPort = true;
            webError.Settings.LoadWithOverviewMode = true;

            webError.SetWebViewClient(new WebViewClientWithProgressBar());
            webError.LoadUrl(url);

            // Retry executes Next, leaving the following step to the model.
            BtnRetry.Click += (s, e) => Model.Next.Execute();

            SetBackButtonVisible(false);

            return m_rootView;
        }
    }
}
