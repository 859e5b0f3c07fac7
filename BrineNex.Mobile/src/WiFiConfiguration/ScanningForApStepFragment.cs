/*
 * Shows the wizard step that scans for the access point. When its view is created it inflates the
 * layout, builds the binding list from Model, shows progress as step 2 of 6 and sets the toolbar
 * title. It then initializes the inherited circle indicators.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.WiFiConfiguration;
using BrineNex.Mobile.WiFiConfiguration.Wizards;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.ScanningForApStep;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using WiFiConfigWizard = BrineNex.Mobile.WiFiConfiguration.Wizards.WiFiConfigWizard;

namespace BrineNex.Mobile.WiFiConfiguration
{
    public class ScanningForApStepFragment : WizStepFragmentBaseWithCircle, IWizStepFragment<StepModel>
    {
        #region Properties

        private UIBindingList<StepModel> m_bindingList;
        public IUIBindingList UIBindingList => m_bindingList;

        public StepModel Model { get; set; }

        #endregion

        #region Controls shorthand -------------

        /// <summary>
        /// Both controls are looked up on each access and depend on m_rootView, so they only work
        /// after OnCreateView has inflated it.
        /// </summary>
        private TextView TxtProgress => m_rootView.FindViewById<TextView>(Resource.Id.wizStepProgressTxt);
        private ProgressBar ProgressBar => m_rootView.FindViewById<ProgressBar>(Resource.Id.scanStepPrgBar);

        #endregion

        #region Lifecycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            m_rootView = inflater.Inflate(Resource.Layout.scanning_for_ap_step_fragment_layout, container, false);

            // Model must already be set here; a null Model throws.
            m_bindingList = Model.BindingList(this);
            TxtProgress.Text = GetString(Resource.String.wiz_step_progress_message).FormatMe(2, 6);
            // Integer arithmetic: 100*2 = 200, and 200/6 truncates to 33.
            ProgressBar.Progress = 100*2/6;
            SetToolbarTitle(GetString(Resource.String.wiz_scanning_for_ap_step_title));

            _InitCircles();

            return m_rootView;
        }

        #endregion
    }
}
