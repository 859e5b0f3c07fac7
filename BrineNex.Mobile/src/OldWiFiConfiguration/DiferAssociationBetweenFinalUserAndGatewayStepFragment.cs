/*
 * Shows the DiferAssociation wizard step. The step model's gateway serial fills a label, and its
 * Next command both sets whether the single Next button is enabled and runs when that button is
 * clicked. Next is the only control the code wires up on this screen.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Mobile.WiFiConfiguration;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.DiferAssociationBetweenFinalUserAndGatewayStep;

namespace BrineNex.Mobile.OldWiFiConfiguration
{
    public class DiferAssociationBetweenFinalUserAndGatewayStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>
    {
        #region Variables

        View m_rootView = null;
        UIBindingList<StepModel> m_bindingList = null;

        #endregion

        #region Views

        /// <summary>
        /// Both properties read m_rootView, so they are valid only once OnCreateView has inflated
        /// the layout.
        /// </summary>
        TextView serialNumber { get { return m_rootView.FindViewById<TextView>(Resource.Id.diforGatewaySerialNumbel); } }
        Button btnNext { get { return m_rootView.FindViewById<Button>(Resource.Id.btnNext); } }

        #endregion

        #region Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            m_rootView = inflater.Inflate(Resource.Layout.diffor_association_between_final_user_and_gateway_step, container, false);
  
            // Model must be assigned before this point, because it is handed to the binding list
            // here and later dereferenced by the click handler.
            m_bindingList = VwModelHelper.BindingList<StepModel>(this.Model, this);

            m_bindingList.Binding(x => x.GatewaySerial).ToUIElement(x => this.serialNumber.Text = x).Add();
            m_bindingList.Binding(x => x.Next).ToUIElement(enabled => this.btnNext.Enabled = enabled).Add();
                   
            btnNext.Click += _Handle_BtnClick;
           
            return m_rootView;
        }

        private void _Handle_BtnClick(object sender, EventArgs e)
        {
            // Model is resolved at click time, and whether the step actually advances is left to
            // the command.
            Model.Next.Execute();
        }

        #endregion

        #region IWizStepFragment<StepModel> Members

        public IUIBindingList UIBindingList { get { return m_bindingList; } }

        public StepModel Model { get; set; }

        #endregion
    }
}
