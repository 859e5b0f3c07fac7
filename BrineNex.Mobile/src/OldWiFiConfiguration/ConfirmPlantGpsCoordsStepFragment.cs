/*
 * Builds a wizard step where the gateway's identity and location are confirmed. Serial, nickname,
 * street and postal code are two-way bound: model values fill the fields, and the typed text is
 * written back. Country, the two admin levels and city flow only from model to view. Each admin
 * level and the city also carry an IsVisible flag on the model that shows or hides its input
 * layout. Next and Back are model commands whose state enables the two buttons and which the
 * button clicks execute.
 */
using System;
using Android.OS;
using Android.Views;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;
using Google.Android.Material.TextField;
using BrineNex.Mobile.WiFiConfiguration;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.ConfirmPlantGpsCoordsStep;
using Android.Widget;

namespace BrineNex.Mobile.OldWiFiConfiguration
{
    public class ConfirmPlantGpsCoordsStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>
    {
        #region Variables

        View m_rootView = null;
        UIBindingList<StepModel> m_bindingList = null;

        #endregion

        #region Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the view returned at the end is the one inflated just
            // below.
            base.OnCreateView(inflater, container, savedInstanceState);

            m_rootView = inflater.Inflate(Resource.Layout.new_confirm_plant_gps_coords_step, container, false);

            m_bindingList = VwModelHelper.BindingList<StepModel>(this.Model, this);
            // ToUIElement pushes the model's serial into the field, and ToModelProperty copies the
            // field's raw, untrimmed text back into the model property.
            m_bindingList.Binding(x => x.GatewaySerial)
             .ToUIElement(x => this.txtGatewaySerial.UpdateText(x))
             .ToModelProperty(prop => prop.Value = txtGatewaySerial.Text) 
             .Add();

            m_bindingList.Binding(x => x.Nickname)
             .ToUIElement(x => this.txtNickname.UpdateText(x))
             .ToModelProperty(prop => prop.Value = txtNickname.Text) 
             .Add();

            // Both the outer input layout and the inner field are toggled, so the serial input
            // disappears entirely when the model says it is not editable.
            m_bindingList.Binding(x => x.GatewaySerialEditable)
             .ToUIElement(editable => 
             {
                 this.TextInputSerialNumber.VisibleOrGone(editable);
                 this.txtGatewaySerial.VisibleOrGone(editable);
         
             }).Add();

            m_bindingList.Binding(x => x.Next).ToUIElement(enabled => this.btnNext.Enabled = enabled).Add();
            // The Back command's state, not an abort state, decides whether btnAbort is enabled,
            // and that button's click below executes Back.
            m_bindingList.Binding(x => x.Back).ToUIElement(enabled => this.btnAbort.Enabled = enabled).Add();
            m_bindingList.Binding(x => x.Country).ToUIElement(val => this.txtCountry.Text = val).Add();

            m_bindingList.Binding(x => x.Admin1).ToUIElement(val => this.txtAdmin1.Text = val).Add();
            // Admin1 is both a value bound to the text and an object whose IsVisible flag shows or
            // hides the whole input layout; Admin2 and City follow the same pattern.
            m_bindingList.Binding(x => x.Admin1.IsVisible).ToUIElement(val => this.textInputAdmin1.VisibleOrGone(val)).Add();
            
            m_bindingList.Binding(x => x.Admin2).ToUIElement(val => this.txtAdmin2.Text = val).Add();
            m_bindingList.Binding(x => x.Admin2.IsVisible).ToUIElement(val => this.textInputAdmin2.VisibleOrGone(val)).Add();

            m_bindingList.Binding(x => x.City).ToUIElement(val => this.txtCity.Text = val).Add();
            m_bindingList.Binding(x => x.City.IsVisible).ToUIElement(val => this.textInputCity.VisibleOrGone(val)).Add();
            
            // Street and postal code are trimmed when written back, so " 12 Main St " reaches the
            // model as "12 Main St".
            m_bindingList.Binding(x => x.Street)            
            .ToModelProperty(prop => prop.Value = txtAddress.Text.Trim()) 
            .ToUIElement(val => txtAddress.UpdateText(val))
            .Add();

            m_bindingList.Binding(x => x.PostalCode)            
             .ToModelProperty(prop => prop.Value = txtPostalCode.Text.Trim()) 
             .ToUIElement(val => txtPostalCode.UpdateText(val))
             .Add();

            // Both handlers read Model at click time, so the commands in effect are those of
            // whatever model is assigned when the user taps.
            btnNext.Click += (sender, args) => Model.Next.Execute();
            btnAbort.Click += (sender, args) => Model.Back.Execute();

            return m_rootView;
        }

        #endregion

        #region Views

        /// <summary>
        /// Every accessor searches m_rootView afresh, so these are valid only after OnCreateView,
        /// and each use costs a lookup in the view tree.
        /// </summary>
        EditText txtCountry { get { return m_rootView.FindViewById<EditText>(Resource.Id.txtCountry); } }
        EditText txtAdmin1 { get { return m_rootView.FindViewById<EditText>(Resource.Id.txtAdmin1); } }
        EditText txtAdmin2 { get { return m_rootView.FindViewById<EditText>(Resource.Id.txtAdmin2); } }
        EditText txtCity { get { return m_rootView.FindViewById<EditText>(Resource.Id.txtCity); } }
        EditText txtGatewaySerial { get { return m_rootView.FindViewById<EditText>(Resource.Id.txtGatewaySerial); } }
        EditText txtAddress { get { return m_rootView.FindViewById<EditText>(Resource.Id.txtAddress); } }
        EditText txtPostalCode { get { return m_rootView.FindViewById<EditText>(Resource.Id.txtPostalCode); } }
        Button btnNext { get { return m_rootView.FindViewById<Button>(Resource.Id.btnNext); } }
        Button btnAbort { get { return m_rootView.FindViewById<Button>(Resource.Id.btnAbort); } }
        EditText txtNickname { get { return m_rootView.FindViewById<EditText>(Resource.Id.txtNickname); } }
        public TextInputLayout TextInputSerialNumber => m_rootView.FindViewById<TextInputLayout>(Resource.Id.textInputSerialNumber);
        public TextInputLayout textInputAdmin1 => m_rootView.FindViewById<TextInputLayout>(Resource.Id.textInputAdmin1);
        public TextInputLayout textInputAdmin2 => m_rootView.FindViewById<TextInputLayout>(Resource.Id.textInputAdmin2);
        public TextInputLayout textInputCity => m_rootView.FindViewById<TextInputLayout>(Resource.Id.textInputCity);

        #endregion

        #region IWizStepFragment<StepModel> Members

        public IUIBindingList UIBindingList { get { return m_bindingList; } }

        public StepModel Model { get; set; }

        public override bool IsProductRegistrationStep => true;

        #endregion
    }
}
