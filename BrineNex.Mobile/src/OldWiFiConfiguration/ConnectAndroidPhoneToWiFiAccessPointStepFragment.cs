/*
 * Shows a wizard step that sends the user to the system Wi-Fi settings screen or lets them skip
 * Wi-Fi setup. The skip button executes the model's SkipWiFiConfig command. The binding on that
 * same command shows or hides the lytWifiConfigured group, so the model alone decides when that
 * layout appears.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Mobile.WiFiConfiguration;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.ConnectAndroidPhoneToWiFiAccessPointStep;

namespace BrineNex.Mobile.OldWiFiConfiguration
{
    public class ConnectAndroidPhoneToWiFiAccessPointStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>
    {
        #region Variables

        View m_rootView = null;
        UIBindingList<StepModel> m_bindingList = null;

        #endregion

        #region Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            m_rootView = inflater.Inflate(Resource.Layout.connect_android_phone_to_wifi_access_point_step, container, false);
            
            m_bindingList = VwModelHelper.BindingList<StepModel>(this.Model, this);
          
            // Views are looked up once into locals and captured by the handlers below, rather than
            // re-found through properties on each access.
            var btnWiFiSettings = m_rootView.FindViewById<Button>(Resource.Id.btnCsGwWifiConfigAndroid);
            var btnSkipWifiConfigure = m_rootView.FindViewById<Button>(Resource.Id.btnSkipWifiConfigure);
            var lytWifiConfigured = m_rootView.FindViewById<ViewGroup>(Resource.Id.lytWifiConfigured);

            btnWiFiSettings.Click += (sender, args) =>
            {
                // ActionWifiSettings opens Android's own Wi-Fi settings screen; no result is
                // awaited, so the user comes back to this step by navigating back.
                StartActivity(new Intent(Android.Provider.Settings.ActionWifiSettings));
            };

            btnSkipWifiConfigure.Click += _Handle_SkipWifi;

            m_bindingList.Binding(x => x.SkipWiFiConfig)
             .ToUIElement(enabled =>
             {
                 // The command's bound state is passed straight to Visible, so the layout follows
                 // that state each time the binding updates.
                 lytWifiConfigured.Visible(enabled);
             }).Add();

            return m_rootView;
        }
        #endregion

        private void _Handle_SkipWifi(object sender, EventArgs e)
        {
            // Model is dereferenced at click time, so it must still be assigned when the user taps
            // Skip.
            Model.SkipWiFiConfig.Execute();
        }

        #region IWizStepFragment<StepModel> Members

        public StepModel Model { get; set; }

        public IUIBindingList UIBindingList { get { return m_bindingList; } }

        #endregion
    }
}
