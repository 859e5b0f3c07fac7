/*
 * Shows a wizard step that asks the user to confirm linking the user named by the step model to a
 * gateway. The layout is inflated, the model's gateway serial and user name are pushed into two
 * labels, and the model's Next state sets whether the Next button is enabled. The Abort and Next
 * buttons only forward to the model's commands, so every navigation decision stays in the step
 * model, which the host assigns before the view is created.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Mobile.WiFiConfiguration;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.ConfirmAssociationBetweenFinalUserAndGatewayStep;

namespace BrineNex.Mobile.OldWiFiConfiguration
{
    public class ConfirmAssociationBetweenFinalUserAndGatewayStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>
    {
        #region Variables

        View m_rootView = null;
        UIBindingList<StepModel> m_bindingList = null;

        #endregion

        #region Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            m_rootView = inflater.Inflate(Resource.Layout.confirm_association_between_final_user_and_gateway_step, container, false);

            // Model is passed in as it stands, so it has to be assigned before OnCreateView runs;
            // the resulting list is kept in m_bindingList and exposed through UIBindingList.
            m_bindingList = VwModelHelper.BindingList<StepModel>(this.Model, this);

            m_bindingList.Binding(x => x.GatewaySerial).ToUIElement(x => this.lblSerialNumber.Text = x).Add();
            // The label's current text is the template handed to FormatMe along with the user
            // name, so the layout supplies the wording and the model supplies only the value.
            m_bindingList.Binding(x => x.UserName).ToUIElement(x => this.LblConfirmAssociation.Text = this.LblConfirmAssociation.Text.FormatMe(x)).Add();
            m_bindingList.Binding(x => x.Next).ToUIElement(enabled => this.btnNext.Enabled = enabled).Add();

            btnAbort.Click += _Handle_BtnAbort_Click;
            btnNext.Click += _Handle_BtnNext_Click;

            return m_rootView;
        }

        void _Handle_BtnNext_Click(object sender, EventArgs e)
        {
            // Model is read when the click happens, not when the handler is attached, so a null
            // Model at that moment throws.
            Model.Next.Execute();
        }

        void _Handle_BtnAbort_Click(object sender, EventArgs e)
        {
            Model.Abort.Execute();
        }
        #endregion

        #region Views

        /// <summary>
        /// Each of these view properties searches m_rootView again on every access, so they work
        /// only after OnCreateView has assigned it; before that they throw NullReferenceException.
        /// </summary>
        TextView lblSerialNumber { get { return m_rootView.FindViewById<TextView>(Resource.Id.lblSerialNumber); } }
        TextView LblConfirmAssociation { get { return m_rootView.FindViewById<TextView>(Resource.Id.lblConfirmAssociation); } }
        Button btnAbort { get { return m_rootView.FindViewById<Button>(Resource.Id.btnAbort); } }
        Button btnNext { get { return m_rootView.FindViewById<Button>(Resource.Id.btnNext); } }

        #endregion

        #region IWizStepFragment<StepModel> Members

        public IUIBindingList UIBindingList { get { return m_bindingList; } }

        public StepModel Model { get; set; }

        public override bool IsProductRegistrationStep => true;

        #endregion
    }
}
