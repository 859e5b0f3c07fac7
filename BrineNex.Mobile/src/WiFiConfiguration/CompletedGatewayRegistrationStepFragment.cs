/*
 * Shows the final gateway registration screen. It inflates the completion layout, binds the step
 * model and hides the back button. Finish runs the model's Next command, which decides where the
 * wizard goes next.
 */
using System;
using Android.Views;
using Android.Widget;
using UtilsLite.Patterns.Mvvm;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.CompletedGatewayRegistrationStep;

namespace BrineNex.Mobile.WiFiConfiguration
{
    public class CompletedGatewayRegistrationStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>
    {
        public IUIBindingList UIBindingList { get { return m_bindingList; } }
        private UIBindingList<StepModel> m_bindingList;
        public StepModel Model { get; set; }

        private View m_rootView;
        private Button BtnFinish => m_rootView.FindViewById<Button>(Resource.Id.btnFinish);

        public override string ScreenName => "WiFiConfigSuccess";

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            m_rootView = inflater.Inflate(Resource.Layout.wiz_completed_gateway_registration, container, false);

            // Model must be set before the view is created, since binding dereferences it here.
            m_bindingList = Model.BindingList(this);

            BtnFinish.Click += (s, e) => Model.Next.Execute();

            SetToolbarTitle(GetString(Resource.String.wiz_gw_registration_title));
            SetBackButtonVisible(false);

            return m_rootView;
        }
    }
}
