/*
 * Builds the final step screen of a wizard that offers gateway registration. It inflates the
 * layout, ties a binding list to the step model and wires two tappable layouts to the model's
 * RegisterGateway and Next commands. It also fills the progress text and bar and sets the toolbar
 * title. Model must be assigned before OnCreateView runs, because it is handed to the binding list
 * and read when either layout is clicked.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.AssistanceAskGwRegistrationStep;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.WiFiConfiguration
{
    public class AssistanceAskGwRegistrationStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>
    {
        /// <summary>
        /// Assigned only in OnCreateView; every view property below looks its control up from here,
        /// so none of them may be read before inflation.
        /// </summary>
        private View m_rootView;

        private UIBindingList<StepModel> m_bindingList;
        public IUIBindingList UIBindingList
        {
            get { return m_bindingList; }
        }

        public StepModel Model
        {
            get;
            set;
        }

        TextView TxtProgress { get { return m_rootView.FindViewById<TextView>(Resource.Id.txtProgress); } }

        ProgressBar ProgressBar { get { return m_rootView.FindViewById<ProgressBar>(Resource.Id.pbProgress); } }

        LinearLayout lytRegisterNow { get { return m_rootView.FindViewById<LinearLayout>(Resource.Id.lytRegisterNow); } }

        LinearLayout lytConcludeWizard { get { return m_rootView.FindViewById<LinearLayout>(Resource.Id.lytConcludeWizard); } }
	
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            m_rootView = inflater.Inflate(Resource.Layout.assistance_ask_gw_registration, container, false);

            m_bindingList = VwModelHelper.BindingList<StepModel>(Model, this);

            // Model is read when the click happens, so the command that runs is the one on the
            // model assigned at that moment.
            lytRegisterNow.Click += delegate
            {
                Model.RegisterGateway.Execute();
            };

            lytConcludeWizard.Click += delegate
            {
                Model.Next.Execute();
            };	
           
            // Fills the shared progress string with 6 and 6, the same pair the plant registration
            // step uses, alongside a full bar.
            TxtProgress.Text = GetString(Resource.String.generic_progress).FormatMe(6, 6);

            ProgressBar.Progress = 100;
           
            SetToolbarTitle(GetString(Resource.String.gw_registration_service));
      
            return m_rootView;
        }
    }
}
