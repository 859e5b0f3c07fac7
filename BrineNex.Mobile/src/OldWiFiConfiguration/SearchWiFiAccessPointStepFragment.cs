/*
 * Shows a waiting state until the model reports a timeout, then a not-found message instead. A
 * SkipWiFiConfig binding shows or hides the LytWifiConfigured panel, and BtnGoOn executes the
 * model's SkipWiFiConfig. The view properties look up the inflated root on each access, so they
 * work only after OnCreateView. Model must be set before the view is created.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.SearchWiFiAccessPointStep;
using UtilsLite.Patterns.Mvvm;
using Fragment = AndroidX.Fragment.App.Fragment;
using Button = Android.Widget.Button;
using UtilsLite.Droid;
using BrineNex.Mobile.WiFiConfiguration;

namespace BrineNex.Mobile.OldWiFiConfiguration
{
    public class SearchWiFiAccessPointStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>, IUIBindingListHolder
    {
        View m_rootView;
        UIBindingList<StepModel> m_bindingList;

        public ViewGroup LytWifiConfigured => m_rootView.FindViewById<ViewGroup>(Resource.Id.lytWifiConfigured);
        public TextView lblWaitingToDetectTheDevice => m_rootView.FindViewById<TextView>(Resource.Id.lblWaitingToDetectTheDevice);
        public TextView lblAccessPointNotFound => m_rootView.FindViewById<TextView>(Resource.Id.lblAccessPointNotFound);
        public ProgressBar progressBar1 => m_rootView.FindViewById<ProgressBar>(Resource.Id.progressBar1);
        public ImageView settings => m_rootView.FindViewById<ImageView>(Resource.Id.settings);
        public Button BtnGoOn => m_rootView.FindViewById<Button>(Resource.Id.btnGoOn);
        #region Fragment event override

        public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            Bundle savedInstanceState)
        {
            m_rootView = inflater.Inflate(Resource.Layout.FragmentWizardSearchWifiPointWifi, container, false);
            m_bindingList = VwModelHelper.BindingList(Model, this);

            #region UI bindings

            // When Timeout is false, the progress bar and waiting label are shown and the
            // not-found label is gone. When it is true, the reverse happens, so only one of the
            // two states is on screen.
            m_bindingList
                .Binding(x => x.Timeout)
                .ToUIElement(timeout =>
                {
                    progressBar1.VisibleOrGone(!timeout);
                    lblWaitingToDetectTheDevice.VisibleOrGone(!timeout);
                    lblAccessPointNotFound.VisibleOrGone(timeout);

                })
                .Add();

            // The value bound from SkipWiFiConfig is passed to Visible for the configured panel.
            m_bindingList
                .Binding(x => x.SkipWiFiConfig)
                .ToUIElement(enabled =>
                {
                    LytWifiConfigured.Visible(enabled);
                })
                .Add();

            #endregion

            #region Click event handler
            // The handler is subscribed once per created view. It executes SkipWiFiConfig, the
            // same model member whose bound value controls the panel.
            BtnGoOn.Click += _Handle_BtnGoOn_Click;
            #endregion
            return m_rootView;
        }

        #region private member
        void _Handle_BtnGoOn_Click(object sender, EventArgs e)
        {
            Model.SkipWiFiConfig.Execute();
        }
        #endregion

        #endregion

        public StepModel Model { get; set; }

        public IUIBindingList UIBindingList => m_bindingList;
    }
}
