/*
 * Shows the add-product wizard step and forwards its two choices, connect now or product already
 * online, to the step model's commands. OnCreateView binds Model to the view and marks it as
 * assistance when the most recent stored login has IsCat set. It also sets the toolbar and the
 * back button. Model must be assigned before the view is created.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Entities;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.AddProductStep;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.WiFiConfiguration
{
    public class AddProductStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>
    {
        View m_rootView;
        UIBindingList<StepModel> m_bindingList;

        /// <summary>
        /// Null until OnCreateView has created the binding list.
        /// </summary>
        public IUIBindingList UIBindingList
        {
            get
            {
                return m_bindingList;
            }
        }

        public StepModel Model { get; set; }

        ViewGroup LytConnectNow => m_rootView.FindViewById<ViewGroup>(Resource.Id.lytConnectNow);
        ViewGroup LytProductOnline => m_rootView.FindViewById<ViewGroup>(Resource.Id.lytProductOnline);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            m_rootView = inflater.Inflate(Resource.Layout.WiFiConfiguration_View_addProductStep, container, false);
            m_bindingList = VwModelHelper.BindingList(Model, this);
            SetToolbarTitle(GetString(Resource.String.AddProductStepTitleString));

            var psw = Database.Value.Logins.TryGetMostRecent();
            // If there is no stored login, or IsCat is not exactly true, IsAssistance keeps
            // whatever value the model already had.
            if (psw != null && psw.IsCat == true)
            {
                Model.IsAssistance = true;
            }
            
            LytConnectNow.Click += (s, e) =>
            {
                // Both commands are executed with an empty argument array.
                Model.ConnectProduct.Execute(new object[0]);
            };
            LytProductOnline.Click += (s, e) =>
            {
                Model.ProductOnline.Execute(new object[0]);
            };
            SetToolbarTitle(GetString(Resource.String.installation));
            SetBackButtonVisible(true);

            return m_rootView;
        }
    }
}
