/*
 * Shows gateway registration progress as three alternative panels, with Next and Retry buttons.
 * Bindings keep the view in step with the model: State picks the visible panel, and each command's
 * enabled flag shows or hides its button. Button taps just execute the matching command.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Droid;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.WiFiConfiguration.Wizards;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.GatewayRegistrationStep;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration
{
    public class GatewayRegistrationStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>, IUIBindingListHolder
    {
        private View m_rootView;
        private UIBindingList<StepModel> m_bindingList;

        /// <summary>
        /// Every view property looks up m_rootView, so it must be inflated before the bindings or
        /// click handlers touch any view.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            m_rootView = inflater.Inflate(Resource.Layout.wiz_gateway_registration, container, false);

            m_bindingList = Model.BindingList(this);

            // At most one panel is visible. Pending, Success and Failure each show their own
            // layout, and any other state hides all three.
            m_bindingList.Binding(x => x.State)
                .ToUIElement(state =>
                {
                    gwRegistrationLayout.Visibility = state == WizStepModelWithState.eState.Pending ? ViewStates.Visible : ViewStates.Gone;
                    gwRegistrationSuccessLayout.Visibility = state == WizStepModelWithState.eState.Success ? ViewStates.Visible : ViewStates.Gone;
                    gwRegistrationFailLayout.Visibility = state == WizStepModelWithState.eState.Failure ? ViewStates.Visible : ViewStates.Gone;
                })
                .Add();
                                   

            // The binding passes the command's enabled flag, so Retry is shown only while the
            // command is enabled; Next below works the same way.
            m_bindingList.Binding(x => x.Retry)
                .ToUIElement(enabled => btnRetry.VisibleOrGone(enabled))
                .Add();
         
            m_bindingList.Binding(x => x.Next)
                .ToUIElement(enabled => btnNext.VisibleOrGone(enabled))
                .Add();

            btnNext.Click += _Handle_Next_Click;
            btnRetry.Click += _Handle_Retry_Click;

            SetToolbarTitle(GetString(Resource.String.wiz_gw_registration_title));

            return m_rootView;
        }

        override public bool IsProductRegistrationStep => true;
        
        private void _Handle_Retry_Click(object sender, System.EventArgs e)
        {
            Model.Retry.Execute();
        }

        private void _Handle_Next_Click(object sender, System.EventArgs e)
        {
            Model.Next.Execute();
        }


        public IUIBindingList UIBindingList { get { return m_bindingList; } }
        public StepModel Model { get; set; }
        /// <summary>
        /// The three panels are found by the cameraPreparation ids of the inflated layout.
        /// </summary>
        public LinearLayout gwRegistrationLayout { get { return m_rootView.FindViewById<LinearLayout>(Resource.Id.cameraPreparationLayout); } }
        public LinearLayout gwRegistrationSuccessLayout { get { return m_rootView.FindViewById<LinearLayout>(Resource.Id.cameraPreparationSuccessLayout); } }
        public LinearLayout gwRegistrationFailLayout { get { return m_rootView.FindViewById<LinearLayout>(Resource.Id.cameraPreparationFailLayout); } }
        private Button btnNext { get { return m_rootView.FindViewById<Button>(Resource.Id.btnNext); } }
        private Button btnRetry { get { return m_rootView.FindViewById<Button>(Resource.Id.btnRetry); } }
    }
}
