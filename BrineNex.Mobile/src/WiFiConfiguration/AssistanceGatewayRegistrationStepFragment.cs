/*
 * Hosts the gateway registration web page and turns its outcome into wizard actions. OnCreateView
 * loads a URL built from app settings and the gateway serial into a WebView. The WebView's client
 * watches navigations for success and failure markers. Those events, and Retry taps, are posted as
 * numbered messages to _pauseHandler, whose callback runs Next, reveals Retry or runs Retry.
 */
using Android.Graphics;
using Android.Webkit;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.WiFiConfiguration.Wizards;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.AssistanceGatewayRegistrationStep;
using System;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.WiFiConfiguration
{
    public class AssistanceGatewayRegistrationStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>
    {
        View m_rootView;
        UIBindingList<StepModel> _bindingList;

        CustomWebClient client;

        /// <summary>
        /// Outcome codes reach the step only through this handler's messages.
        /// </summary>
        protected PauseHandlerDelegate _pauseHandler;

        public override string ScreenName => "WiFiConfigRegisterCATStart";

        public IUIBindingList UIBindingList => _bindingList;

        public StepModel Model { get; set; }

        Button BtnRetry => m_rootView.FindViewById<Button>(Resource.Id.btnRetry);
        WebView webView => m_rootView.FindViewById<WebView>(Resource.Id.webViewHowTo);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            m_rootView = inflater.Inflate(Resource.Layout.wiz_gateway_assitance, container, false);

            _bindingList = Model.BindingList(this);

            // Code 1 advances the wizard and logs success, 2 reveals Retry and logs failure, and 3
            // reruns the model's Retry command. Each code is tested separately, so an unknown code
            // does nothing.
            _pauseHandler = new PauseHandlerDelegate(obj => {
                if (obj.What == 1)
                {
                    Model.Next.Execute();
                    LogScreenClass("WiFiCATConfigSuccess", null);
                }
                if (obj.What == 2)
                {
                    BtnRetry.VisibleOrGone(true);
                    LogScreenClass("WiFiCATConfigFailed", null);
                }
                if (obj.What == 3)
                {
                    Model.Retry.Execute();
                }
            }, null);

            // Retry stays hidden until a failure message arrives.
            BtnRetry.VisibleOrGone(false);
            BtnRetry.Click += (s, e) => {
                var msg = _pauseHandler.ObtainMessage(3);
                _pauseHandler.SendMessage(msg);
            };

            client = new CustomWebClient();
            client.OnCompleted += Client_OnCompleted;
            client.OnError += Client_OnError;
            webView.SetWebViewClient(client);

            // The gateway serial is passed as the folder argument, alongside the app options and a
            // fixed package name.
            var url = AppSettings._.GwRegistrationUrl(AppState._.AppOptions, packageName: "com.example.boilerapp", folder: Model.GatewaySerial);

            // JavaScript and DOM storage are on for the page, and wide viewport with overview mode
            // fits it to the screen width.
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.DomStorageEnabled = true;
            webView.Settings.UseWideViewPort = true;
            webView.Settings.LoadWithOverviewMode = true;
            webView.LoadUrl(url);

            SetToolbarTitle(GetString(Resource.String.wiz_gw_registration_title));
            SetBackButtonVisible(false);

            return m_rootView;
        }

        /// <summary>
        /// Detaches after posting code 2, so later failure markers post nothing, while OnCompleted
        /// stays attached.
        /// </summary>
        private void Client_OnError(object sender, EventArgs e)
        {
            var msg = _pauseHandler.ObtainMessage(2);
            _pauseHandler.SendMessage(msg);
            client.OnError -= Client_OnError;
        }

        /// <summary>
        /// Mirrors Client_OnError with code 1; OnError stays attached, so a later failure marker
        /// can still post code 2.
        /// </summary>
        private void Client_OnCompleted(object sender, EventArgs e)
        {
            var msg = _pauseHandler.ObtainMessage(1);
            _pauseHandler.SendMessage(msg);
            client.OnCompleted -= Client_OnCompleted;
        }

        private class CustomWebClient : WebViewClientWithProgressBar
        {
            public event EventHandler OnCompleted;
            public event EventHandler OnError;

            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                // The base result is returned unchanged, so spotting a marker never changes
                // whether the WebView loads the URL.
                var result = base.ShouldOverrideUrlLoading(view, request);

#pragma warning disable BHE0010 // Dont use Url in WebView
                // Contains is case-sensitive against the all-lowercase marker text. Both checks
                // always run, so a URL holding both markers raises both events.
                if (request.Url.ToString().Contains("GwRegistrationSucceeded".ToLower()))
                {
                    OnCompleted?.Invoke(this, new EventArgs());
                }

                if (request.Url.ToString().Contains("GwRegistrationFailed".ToLower()))
                {
                    OnError?.Invoke(this, new EventArgs());
                }
#pragma warning restore BHE0010 // Dont use Url in WebView

                return result;
            }
        }
    }
}
