/*
 * Builds the wizard step screen shown while the Wi-Fi list is retrieved: it inflates its layout,
 * binds the step model, and fills in the progress text, progress bar and toolbar title before
 * setting up the circles.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.WiFiConfiguration;
using BrineNex.Mobile.WiFiConfiguration.Wizards;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.WifiRetrivingListStep;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using WiFiConfigWizard = BrineNex.Mobile.WiFiConfiguration.Wizards.WiFiConfigWizard;

namespace BrineNex.Mobile.WiFiConfiguration
{
    /// <summary>
    /// m_rootView, SetToolbarTitle and _InitCircles are not declared here and are inherited from
    /// the base class.
    /// </summary>
    public class WifiRetrivingListStepFragment : WizStepFragmentBaseWithCircle, IWizStepFragment<StepModel>
    {
        #region Properties

        private UIBindingList<StepModel> m_bindingList;
        public IUIBindingList UIBindingList => m_bindingList;

        /// <summary>
        /// Must be assigned before OnCreateView runs, because that method builds the binding list
        /// from it.
        /// </summary>
        public StepModel Model { get; set; }

        #endregion


        #region Controls shorthand -------------

        /// <summary>
        /// Each access runs FindViewById again on m_rootView, so these shortcuts work only after
        /// OnCreateView has set it.
        /// </summary>
        private TextView TxtProgress => m_rootView.FindViewById<TextView>(Resource.Id.wizStepProgressTxt);
        private ProgressBar ProgressBar => m_rootView.FindViewById<ProgressBar>(Resource.Id.scanStepPrgBar);

        #endregion

        #region Lifecycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Must be assigned first; the control shortcuts look up views inside m_rootView.
            m_rootView = inflater.Inflate(Resource.Layout.wifi_retrieving_list_step_fragment_layout, container, false);

            // Stored in the field that UIBindingList exposes.
            m_bindingList = Model.BindingList(this);
            // This is step 3 of the 6 progress positions.
            TxtProgress.Text = GetString(Resource.String.wiz_step_progress_message).FormatMe(3, 6);
            // Integer math: 300/6 gives 50.
            ProgressBar.Progress = 100*3/6;
            SetToolbarTitle(GetString(Resource.String.wiz_wifi_retriving_list_step_title));

            // Called after the layout and bindings are ready.
            _InitCircles();

            return m_rootView;
        }

        #endregion
    }
}
