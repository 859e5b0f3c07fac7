/*
 * Shows the NotInList wizard step as a static layout. OnCreateView inflates
 * FragmentWizardNotInList and creates a binding list from Model without adding any bindings, so
 * nothing on this screen reacts to the model.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.NotInListStep;
using UtilsLite.Patterns.Mvvm;
using Fragment = AndroidX.Fragment.App.Fragment;
using Button = Android.Widget.Button;
using BrineNex.Mobile.WiFiConfiguration;

namespace BrineNex.Mobile.OldWiFiConfiguration
{
    public class NotInListStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>, IUIBindingListHolder
    {
        View m_rootView;
        UIBindingList<StepModel> m_bindingList;

        public IUIBindingList UIBindingList => m_bindingList;

        public StepModel Model { get; set; }

        #region Fragment event override

        public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            Bundle savedInstanceState)
        {
            m_rootView = inflater.Inflate(Resource.Layout.FragmentWizardNotInList, container, false);
            // Model is read here, so it must be set before the view is created; the empty list is
            // exposed through UIBindingList.
            m_bindingList = VwModelHelper.BindingList(Model, this);
            return m_rootView;
        }

        #endregion
    }
}
