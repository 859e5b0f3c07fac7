/*
 * Shows one Android wizard step that collects a gateway serial, a nickname, a country, two
 * administrative levels, a city and a street address, and keeps them in sync with a StepModel.
 * OnCreateView inflates the layout, creates the spinner helpers and registers bindings:
 * ToUIElement pushes model values into views, and ToModelProperty reads view values back into the
 * model. It also wires the Next and Abort buttons to model commands. OnStart then initializes each
 * spinner and relies on the helpers and root view created in OnCreateView. Keyboard visibility
 * changes hide the footer and restore the bottom margin captured at creation.
 */
using System;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.WiFiConfiguration;
using BrineNex.Mobile.WiFiConfiguration.Wizards;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.EnterPlantDataStep;
using Android.OS;
using Google.Android.Material.TextField;
using Android.Views;
using Android.Widget;
using UtilsLite;
using UtilsLite.Droid;
using Thickness = UtilsLite.Droid.ViewGroupHelper.Margins;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.OldWiFiConfiguration
{
    public class EnterPlantDataStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>, IKeyboardVisibilityChangedListener
    {
        private View m_rootView;
        private UIBindingList<StepModel> m_bindingList;

        /// <summary>
        /// One helper serves all three geoname spinners (Admin1, Admin2, City), and it matches
        /// items by Id.
        /// </summary>
        private MvvmSpinnerHelper<GeonameItem> m_spinnerHelper;
        /// <summary>
        /// Country items are matched by Code rather than by reference.
        /// </summary>
        private MvvmSpinnerHelper<CountryItem> m_countrySpinnerHelper;

        /// <summary>
        /// Captured once in OnCreateView so OnKeyboardVisibilityChanged can restore the original
        /// bottom margin after the keyboard hides.
        /// </summary>
        private Thickness m_margins;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            m_spinnerHelper = new MvvmSpinnerHelper<GeonameItem>(Resource.Layout.address_selector_spinner_item,
                (x, y) => x.Id == y.Id);

            m_countrySpinnerHelper = new MvvmSpinnerHelper<CountryItem>(Resource.Layout.address_selector_spinner_item,
                (x, y) => x.Code == y.Code);

            m_rootView = inflater.Inflate(Resource.Layout.fragment_wizard_registration_data, container, false);

            // The list is built from Model, so Model must be assigned before the view is created;
            // UIBindingList exposes the same list.
            m_bindingList = Model.BindingList(this);

            // Two-way text binding: the model value is written into the field, and the field's
            // current text is read back as the new value.
            m_bindingList.Binding(x => x.GatewaySerial)
                .ToUIElement(x => txtGatewaySerial.UpdateText(x))
                .ToModelProperty(prop => prop.Value = txtGatewaySerial.Text)
                .Add();
    
            m_bindingList.Binding(x => x.Nickname)
                .ToUIElement(x => txtNickname.UpdateText(x))
                .ToModelProperty(prop => prop.Value = txtNickname.Text)
                .Add();

            // When the serial is not editable, the whole input layout is Gone, so it takes no
            // space.
            m_bindingList.Binding(x => x.GatewaySerialEditable)
                .ToUIElement(editable => TextInputSerialNumber.VisibleOrGone(editable))
                .Add();

            m_bindingList.Binding(x => x.Next)
                .ToUIElement(enabled => btnNext.Enabled = enabled)
                .Add();

            m_bindingList.Binding(x => x.Abort)
                .ToUIElement(enabled => btnAbort.Enabled = enabled)
                .Add();

            // Country is bound twice: this entry only reads the spinner's selection into the
            // model, and the UI direction is registered further down.
            m_bindingList.Binding(x => x.Country)
                .ToModelProperty(prop => prop.Value = cbCountry.SelectedItem.UnwrapAs<CountryItem>())
                .Add();

            // Each geoname binding ignores the changed value and refreshes the whole spinner, so a
            // change to the selection and a change to its list both end in the same UpdateSpinner
            // call.
            m_bindingList.Binding(x => x.Admin1)
                .ToModelProperty(prop => prop.Value = cbAdmin1.SelectedItem.UnwrapAs<GeonameItem>())
                .ToUIElement(item => m_spinnerHelper.UpdateSpinner(cbAdmin1, Activity))
                .Add();

            m_bindingList.Binding(x => x.Admin2)
                .ToModelProperty(prop => prop.Value = cbAdmin2.SelectedItem.UnwrapAs<GeonameItem>())
                .ToUIElement(item => m_spinnerHelper.UpdateSpinner(cbAdmin2, Activity))
                .Add();

            m_bindingList.Binding(x => x.City)
                .ToModelProperty(prop => prop.Value = cbCity.SelectedItem.UnwrapAs<GeonameItem>())
                .ToUIElement(item => m_spinnerHelper.UpdateSpinner(cbCity, Activity))
                .Add();

            m_bindingList.Binding(x => x.Country)
                .ToUIElement(item => m_countrySpinnerHelper.UpdateSpinner(cbCountry, Activity))
                .Add();

            m_bindingList.Binding(x => x.CountryList)
                .ToUIElement(list => m_countrySpinnerHelper.UpdateSpinner(cbCountry, Activity))
                .Add();

            m_bindingList.Binding(x => x.Admin1List)
                .ToUIElement(list => m_spinnerHelper.UpdateSpinner(cbAdmin1, Activity))
                .Add();

            m_bindingList.Binding(x => x.Admin2List)
                .ToUIElement(list => m_spinnerHelper.UpdateSpinner(cbAdmin2, Activity))
                .Add();

            m_bindingList.Binding(x => x.CityList)
                .ToUIElement(list => m_spinnerHelper.UpdateSpinner(cbCity, Activity))
                .Add();

            // The text is trimmed on read, so " Main St " is stored as "Main St"; the untrimmed
            // text stays in the field until the model pushes a value back.
            m_bindingList.Binding(x => x.Address)
                .ToModelProperty(prop => prop.Value = txtAddress.Text.Trim())
                .ToUIElement(val => txtAddress.UpdateText(val))
                .Add();

            m_bindingList.Binding(x => x.Admin1Visible)
                .ToUIElement(val => cbAdmin1.VisibleOrGone(val))
                .Add();

            m_bindingList.Binding(x => x.Admin2Visible)
                .ToUIElement(val => cbAdmin2.VisibleOrGone(val))
                .Add();

            m_bindingList.Binding(x => x.CityVisible)
                .ToUIElement(val => cbCity.VisibleOrGone(val))
                .Add();

            m_bindingList.Binding(x => x.AddressVisible)
                .ToUIElement(val => TextInputAddress.VisibleOrGone(val))
                .Add();

            // Enabled state comes from the Next binding above, so clicks only reach the command
            // while the model allows it.
            btnNext.Click += (sender, args) => Model.Next.Execute();

            // Abort first asks for confirmation; only the positive choice runs Model.Abort, and
            // the negative action is null.
            btnAbort.Click += (sender, args) =>
            {
                string abortMessage = Resources.GetString(Resource.String.abort_pairing_procedure);
                string positiveText = Resources.GetString(Resource.String.txt_yes);
                MessageBox._.ShowConfirm(Activity,
                    Resources.GetString(Resource.String.cmd_abort),
                    () => Model.Abort.Execute(),
                    null,
                    Resources.GetString(Resource.String.complete_using_smartapp),
                    abortMessage,
                    positiveText,
                    false);
            };

            // Read after inflation, while the layout still has the margins defined in its XML.
            m_margins = m_rootView.FindViewById<LinearLayout>(Resource.Id.scrollableLayout).GetMargins();

            return m_rootView;
        }

        /// <summary>
        /// Each spinner gets a prompt, a load command, the current selection and its list; the
        /// country spinner uses Model.Init as its loader. This needs the helpers from OnCreateView
        /// and runs before base.OnStart.
        /// </summary>
        public override void OnStart()
        {
            m_countrySpinnerHelper.EnsureInitialized(cbCountry, Activity, Resources.GetString(Resource.String.select_country), Model.Init, Model.Country, Model.CountryList);
            m_spinnerHelper.EnsureInitialized(cbAdmin1, Activity, Resources.GetString(Resource.String.prompt_enter_admin1), Model.LoadAdmin1, Model.Admin1, Model.Admin1List);
            m_spinnerHelper.EnsureInitialized(cbAdmin2, Activity, Resources.GetString(Resource.String.prompt_enter_admin2), Model.LoadAdmin2, Model.Admin2, Model.Admin2List);
            m_spinnerHelper.EnsureInitialized(cbCity, Activity, Resources.GetString(Resource.String.prompt_enter_city), Model.LoadCities, Model.City, Model.CityList);

            base.OnStart();
        }

        public IUIBindingList UIBindingList => m_bindingList;

        public StepModel Model { get; set; }

        /// <summary>
        /// With the keyboard shown, the footer disappears and only the bottom margin is set to 0;
        /// when the keyboard hides, a captured bottom of 48 is put back as 48.
        /// </summary>
        public void OnKeyboardVisibilityChanged(bool visible)
        {
            m_rootView.FindViewById<LinearLayout>(Resource.Id.footer).VisibleOrGone(!visible);

            m_rootView.FindViewById<LinearLayout>(Resource.Id.scrollableLayout).SetMargins(null, null, null, visible ? 0 : m_margins.Bottom);
        }

        /// <summary>
        /// Flags this step to the base class as part of product registration.
        /// </summary>
        public override bool IsProductRegistrationStep => true;

        /// <summary>
        /// These properties call FindViewById on every access, so they work only after OnCreateView
        /// has set m_rootView.
        /// </summary>
        private Spinner cbCountry => m_rootView.FindViewById<Spinner>(Resource.Id.cbCountry);
        private Spinner cbAdmin1 => m_rootView.FindViewById<Spinner>(Resource.Id.cbAdmin1);
        private Spinner cbAdmin2 => m_rootView.FindViewById<Spinner>(Resource.Id.cbAdmin2);
        private Spinner cbCity => m_rootView.FindViewById<Spinner>(Resource.Id.cbCity);
        private EditText txtGatewaySerial => m_rootView.FindViewById<EditText>(Resource.Id.txtGatewaySerial);
        private EditText txtAddress => m_rootView.FindViewById<EditText>(Resource.Id.txtAddress);
        private Button btnNext => m_rootView.FindViewById<Button>(Resource.Id.btnNext);
        private Button btnAbort => m_rootView.FindViewById<Button>(Resource.Id.btnAbort);
        private EditText txtNickname => m_rootView.FindViewById<EditText>(Resource.Id.txtNickname);
        public TextInputLayout TextInputSerialNumber => m_rootView.FindViewById<TextInputLayout>(Resource.Id.TextInputSerialNumber);
        public TextInputLayout TextInputAddress => m_rootView.FindViewById<TextInputLayout>(Resource.Id.TextInputAddress);
    }
}
