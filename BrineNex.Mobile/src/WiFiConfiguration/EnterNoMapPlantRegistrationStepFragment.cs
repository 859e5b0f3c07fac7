/*
 * Collects plant data for registration: a name, a country, up to three geographic levels chosen
 * from spinners, and an address. OnCreateView inflates the layout, creates the spinner helpers and
 * registers bindings on one binding list. Text fields are trimmed into the model. Spinner
 * selections are unwrapped into typed items. Changes to a selected value or its list rebuild the
 * matching spinner, and visibility flags show or collapse fields. OnStart then initializes each
 * spinner through the helpers created in OnCreateView, so it depends on OnCreateView having run
 * first.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
using BrineNex.Mobile.WiFiConfiguration.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration
{
    public class EnterNoMapPlantRegistrationStepFragment : WizStepFragmentBase, IWizStepFragment<EnterPlantDataStep.StepModel>
    {
        private View m_rootView;

        private UIBindingList<EnterPlantDataStep.StepModel> m_bindingList;

        /// <summary>
        /// One helper serves all three geoname spinners, while countries get their own helper
        /// because their items and equality rule differ.
        /// </summary>
        private MvvmSpinnerHelper<GeonameItem> m_spinnerHelper;
        private MvvmSpinnerHelper<CountryItem> m_countrySpinnerHelper;

        /// <summary>
        /// Each of these properties looks its view up again on every access instead of caching it.
        /// </summary>
        Button btnNext { get { return m_rootView.FindViewById<Button>(Resource.Id.btnNext); } }

        TextView TxtProgress { get { return m_rootView.FindViewById<TextView>(Resource.Id.txtProgress); } }

        ProgressBar ProgressBar { get { return m_rootView.FindViewById<ProgressBar>(Resource.Id.pbProgress); } }

        EditText txtPlantName { get { return m_rootView.FindViewById<EditText>(Resource.Id.txtPlantName); } }
        Spinner cbCountry { get { return m_rootView.FindViewById<Spinner>(Resource.Id.cb_country); } }

        Spinner cbAdmin1 { get { return m_rootView.FindViewById<Spinner>(Resource.Id.cb_administrativeLevel1); } }
        Spinner cbAdmin2 { get { return m_rootView.FindViewById<Spinner>(Resource.Id.cb_administrativeLevel2); } }
        Spinner cbCity { get { return m_rootView.FindViewById<Spinner>(Resource.Id.cb_city); } }

        EditText txtAddress { get { return m_rootView.FindViewById<EditText>(Resource.Id.txtAddress); } }
        public TextInputLayout TextInputAddress { get { return m_rootView.FindViewById<TextInputLayout>(Resource.Id.textInputAddress); } }	
         
       
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base implementation runs first, but its returned view is ignored in favour of
            // the layout inflated here.
            base.OnCreateView(inflater, container, savedInstanceState);
            m_rootView = inflater.Inflate(Resource.Layout.enter_no_map_plant_registration, container, false);

            m_bindingList = VwModelHelper.BindingList<EnterPlantDataStep.StepModel>(Model, this);

            // The Next command's Enabled state shows or hides the button, rather than greying it
            // out.
            m_bindingList.Binding(x => x.Next.Enabled)
                .ToUIElement(enabled => btnNext.Visible(enabled))
                .Add();

            btnNext.Click += delegate
            {
                Model.Next.Execute();
            };

            // Reports 6 of 6 together with a full progress bar, matching the gateway registration
            // step.
            TxtProgress.Text = GetString(Resource.String.generic_progress).FormatMe(6, 6);

            ProgressBar.Progress = 100;

            // Geoname items compare equal when their Id values match, and country items compare
            // equal when their Code values match. This lets the helpers treat separate instances
            // with the same key as the same entry.
            m_spinnerHelper = new MvvmSpinnerHelper<GeonameItem>(Resource.Layout.spinner_custom_layout, (x, y) => x.Id == y.Id);

            m_countrySpinnerHelper = new MvvmSpinnerHelper<CountryItem>(Resource.Layout.spinner_custom_layout, (x, y) => x.Code == y.Code);

            // Two-way binding: the model gets the trimmed text, so "  Home " is stored as "Home",
            // and model changes are written back to the field.
            m_bindingList.Binding(x => x.Nickname)
                .ToUIElement(x => txtPlantName.UpdateText(x))
                .ToModelProperty(p => p.Value = txtPlantName.Text.Trim())
                .Add();

            // Only the model side of Country is bound here; refreshing the country spinner when
            // Country changes is registered separately below.
            m_bindingList.Binding(x => x.Country)
                .ToModelProperty(prop => prop.Value = cbCountry.SelectedItem.UnwrapAs<CountryItem>())
                .Add();

            // The current selection is stored as a GeonameItem, and any model change to Admin1
            // rebuilds the Admin1 spinner through the shared helper.
            m_bindingList.Binding(x => x.Admin1)
                .ToModelProperty(prop => prop.Value = cbAdmin1.SelectedItem.UnwrapAs<GeonameItem>())
                .ToUIElement(item =>
                {
                    m_spinnerHelper.UpdateSpinner(cbAdmin1, Activity);
                })
                .Add();

            m_bindingList.Binding(x => x.Admin2)
                .ToModelProperty(prop => prop.Value = cbAdmin2.SelectedItem.UnwrapAs<GeonameItem>())
                .ToUIElement(item =>
                {
                    m_spinnerHelper.UpdateSpinner(cbAdmin2, Activity);
                })
                .Add();

            m_bindingList.Binding(x => x.City)
                .ToModelProperty(prop => prop.Value = cbCity.SelectedItem.UnwrapAs<GeonameItem>())
                .ToUIElement(item =>
                {
                    m_spinnerHelper.UpdateSpinner(cbCity, Activity);
                })
                .Add();

            m_bindingList.Binding(x => x.Country)
                .ToUIElement(item =>
                {
                    m_countrySpinnerHelper.UpdateSpinner(cbCountry, Activity);
                })
                .Add();

            // Whenever a list is replaced, its spinner is rebuilt so the new items appear; the
            // four bindings below follow this pattern.
            m_bindingList.Binding(x => x.CountryList)
                .ToUIElement(list =>
                {
                    m_countrySpinnerHelper.UpdateSpinner(cbCountry, Activity);
                })
                .Add();

            m_bindingList.Binding(x => x.Admin1List)
                .ToUIElement(list =>
                {
                    m_spinnerHelper.UpdateSpinner(cbAdmin1, Activity);
                })
                .Add();

            m_bindingList.Binding(x => x.Admin2List)
                .ToUIElement(list =>
                {
                    m_spinnerHelper.UpdateSpinner(cbAdmin2, Activity);
                })
                .Add();

            m_bindingList.Binding(x => x.CityList)
                .ToUIElement(list =>
                {
                    m_spinnerHelper.UpdateSpinner(cbCity, Activity);
                })
                .Add();

            // Address is trimmed into the model the same way as the nickname.
            m_bindingList.Binding(x => x.Address).ToModelProperty(prop => prop.Value = txtAddress.Text.Trim())
                .ToUIElement(val => txtAddress.UpdateText(val))
                .Add();

            // VisibleOrGone is used for these flags, so the model can hide the Admin1, Admin2,
            // city and address inputs depending on its own state.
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

            // This flag is set on the model after all bindings are registered.
            Model.NewImplementation = true;

            SetToolbarTitle(GetString(Resource.String.gw_registration_service));

            return m_rootView;
        }

        /// <summary>
        /// Runs on every start. Each spinner is set up with its prompt text, the model command that
        /// loads it (Init for countries), the currently selected value and the item list. The
        /// helper's ensure step is meant to prevent repeated setup on later starts. base.OnStart is
        /// called only after all four spinners.
        /// </summary>
        public override void OnStart()
        {
            m_countrySpinnerHelper.EnsureInitialized(cbCountry,
                             Activity, Resources.GetString(Resource.String.select_country), Model.Init, Model.Country, Model.CountryList);

            m_spinnerHelper.EnsureInitialized(cbAdmin1,
                             Activity, Resources.GetString(Resource.String.select_admin1), Model.LoadAdmin1, Model.Admin1, Model.Admin1List);

            m_spinnerHelper.EnsureInitialized(cbAdmin2,
                             Activity, Resources.GetString(Resource.String.select_admin2), Model.LoadAdmin2, Model.Admin2, Model.Admin2List);

            m_spinnerHelper.EnsureInitialized(cbCity,
                             Activity, Resources.GetString(Resource.String.select_city), Model.LoadCities, Model.City, Model.CityList);

            base.OnStart();
        }


        public IUIBindingList UIBindingList
        {
            get { return m_bindingList; }
        }

        public EnterPlantDataStep.StepModel Model { get; set; }

        /// <summary>
        /// Always true, which marks this step as part of product registration for code that checks
        /// this flag.
        /// </summary>
        public override bool IsProductRegistrationStep
        {
            get
            {
                return true;
            }
        }
    }
}
