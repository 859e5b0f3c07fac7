/*
 * Lets the user choose a country, first and second administrative levels, a city and an address
 * for the gateway named in the launching intent, and save them. OnCreate builds an
 * EditGeonamesLocationViewModel for that gateway and binds its values, lists and visibility flags
 * to spinners and a text field. It then gives each spinner its load command, clears the model's
 * dirty state and runs Init. OnStart refreshes the views and makes the activity the model's change
 * listener, and on its first call makes every spinner selection copy the views into the model and
 * revalidate. Save copies the views into the model and runs the Save command; a wait popup shows
 * while it runs, and the activity closes when it ends.
 */
namespace BrineNex.Mobile
{
    using Android.App;
    using Thickness = UtilsLite.Droid.ViewGroupHelper.Margins;
    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.OS;
    using Android.Views;
    using Android.Views.InputMethods;
    using Android.Widget;
    using BrineNex.Mobile.Infrastructure;
    using BrineNex.Mobile.Presentation.Geonames;
    using BrineNex.Mobile.Presentation.Heating.Infrastructure;
    using System;
    using System.Linq;
    using UtilsLite.Droid;
    using UtilsLite.Extensions;
    using UtilsLite.Patterns.Mvvm;
    using UtilsLite.Threading;

    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppThemeCaret")]
    public class EditGeonamesLocationActivity : FragmentActivityBase, IPropertyChangedListener, IKeyboardVisibilityChangedListener
    {
        /// <summary>
        /// Each view property calls FindViewById on every access; nothing is cached.
        /// </summary>
        Spinner cbCountry { get { return FindViewById<Spinner>(Resource.Id.cbCountry); } }
        Spinner cbAdmin1 { get { return FindViewById<Spinner>(Resource.Id.cbAdmin1); } }
        Spinner cbAdmin2 { get { return FindViewById<Spinner>(Resource.Id.cbAdmin2); } }
        Spinner cbCity { get { return FindViewById<Spinner>(Resource.Id.cbCity); } }
        EditText txtAddress { get { return FindViewById<EditText>(Resource.Id.txtAddress); } }
        Button btnSave { get { return FindViewById<Button>(Resource.Id.btnSave); } }
        public Google.Android.Material.TextField.TextInputLayout TextInputAddress { get { return FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.TextInputAddress); } }

        /// <summary>
        /// Set on the first OnStart so spinner handlers are hooked up only once, not again after
        /// each restart.
        /// </summary>
        bool m_runOnce;

        /// <summary>
        /// One helper serves the admin1, admin2 and city spinners and matches items by Id; the
        /// country spinner has its own helper that matches by Code.
        /// </summary>
        MvvmSpinnerHelper<GeonamesItem> m_spinnerHelper;
        MvvmSpinnerHelper<CountryItem> m_countrySpinnerHelper;

        public override string ScreenName { get { return ScreenClassName._.EditGeonamesLocation; } }
        public string GatewayId { get { return Intent.GetStringExtra(IntentKeys.GatewayId); } }
        public EditGeonamesLocationViewModel Model { get; private set; }

		UIBindingList<EditGeonamesLocationViewModel> m_bindingList;

		/// <summary>
		/// Handle for the wait dialog shown while Save runs; disposing it closes the dialog.
		/// </summary>
		IDisposable m_waitPopup;

        /// <summary>
        /// Bottom margin of the buttons container as laid out, kept so it can be restored when the
        /// keyboard hides.
        /// </summary>
        Thickness m_margins;
        /// <summary>
        /// Marks a save started from the button, so that only such a save closes the activity when
        /// it ends.
        /// </summary>
        bool m_savePressed;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.EditGeonamesLocationActivity);

            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(Resources.GetString(Resource.String.locationSearchTitle));

            m_spinnerHelper = new MvvmSpinnerHelper<GeonamesItem>(
				Resource.Layout.SpinnerTextItem,
				(x, y) => x.Id == y.Id);
            m_countrySpinnerHelper = new MvvmSpinnerHelper<CountryItem>(
                Resource.Layout.SpinnerTextItem,
                (x, y) => x.Code == y.Code);

            Model = new EditGeonamesLocationViewModel(GatewayId);
            m_bindingList = Model.BindingList(this);
            // The Save command's enabled state drives whether the button can be pressed.
            m_bindingList.Binding(x => x.Save)
                .ToUIElement(enabled => btnSave.Enabled = enabled)
                .Add();
			// A running save opens a wait popup. When the save stops, the popup is closed and, if
			// the user pressed Save, the activity finishes. The flag is cleared in both branches.
			m_bindingList.Binding(x => x.Save.Running)
				.ToUIElement(running =>
				{
					if (running)
					{
						m_waitPopup = MessageBox._.ShowWait(this, Model.Save, Resources.GetString(Resource.String.progress__saving_new_settings));
					}
					else
					{
						m_waitPopup?.Dispose();
						m_waitPopup = null;

						if (m_savePressed)
							Finish();
					}
                    m_savePressed = false;
				})
				.Add();
            // Country is bound in two places: here it is read from the spinner into the model, and
            // below model changes redraw the spinner.
            m_bindingList.Binding(x => x.Country)
                .ToModelProperty(prop => prop.Value = JavaObjectHelper.UnwrapAs<CountryItem>(cbCountry.SelectedItem))
                .Add();
            m_bindingList.Binding(x => x.Admin1)
                .ToModelProperty(prop => prop.Value = JavaObjectHelper.UnwrapAs<GeonamesItem>(cbAdmin1.SelectedItem))
                .ToUIElement(item => m_spinnerHelper.UpdateSpinner(cbAdmin1, this))
                .Add();
            m_bindingList.Binding(x => x.Admin2)
                .ToModelProperty(prop => prop.Value = JavaObjectHelper.UnwrapAs<GeonamesItem>(cbAdmin2.SelectedItem))
                .ToUIElement(item => m_spinnerHelper.UpdateSpinner(cbAdmin2, this))
                .Add();
            m_bindingList.Binding(x => x.City)
                .ToModelProperty(prop => prop.Value = JavaObjectHelper.UnwrapAs<GeonamesItem>(cbCity.SelectedItem))
                .ToUIElement(item => m_spinnerHelper.UpdateSpinner(cbCity, this))
                .Add();
            m_bindingList.Binding(x => x.Country)
                .ToUIElement(list => m_countrySpinnerHelper.UpdateSpinner(cbCountry, this))
                .Add();
            m_bindingList.Binding(x => x.CountryList)
                .ToUIElement(list => m_countrySpinnerHelper.UpdateSpinner(cbCountry, this))
                .Add();
            m_bindingList.Binding(x => x.Admin1List)
                .ToUIElement(list => m_spinnerHelper.UpdateSpinner(cbAdmin1, this))
                .Add();
            m_bindingList.Binding(x => x.Admin2List)
                .ToUIElement(list => m_spinnerHelper.UpdateSpinner(cbAdmin2, this))
                .Add();
            m_bindingList.Binding(x => x.CityList)
                .ToUIElement(list => m_spinnerHelper.UpdateSpinner(cbCity, this))
                .Add();
            // The address is trimmed before it reaches the model; for example "  Main St " is
            // stored as "Main St".
            m_bindingList.Binding(x => x.Address)
				.ToModelProperty(prop => prop.Value = txtAddress.Text.Trim())
				.ToUIElement(val => ViewHelper.UpdateText(txtAddress, val))
                .Add();

            // Hidden levels use Gone rather than invisible, so they take up no space in the
            // layout.
            m_bindingList.Binding(x => x.Admin1Visible)
                .ToUIElement(val => ViewHelper.VisibleOrGone(cbAdmin1, val))
                .Add();
            m_bindingList.Binding(x => x.Admin2Visible)
                .ToUIElement(val => ViewHelper.VisibleOrGone(cbAdmin2, val))
                .Add();
            m_bindingList.Binding(x => x.CityVisible)
                .ToUIElement(val => ViewHelper.VisibleOrGone(cbCity, val))
                .Add();
            m_bindingList.Binding(x => x.AddressVisible)
                .ToUIElement(val => ViewHelper.VisibleOrGone(TextInputAddress, val))
                .Add();

            // View values are pushed into the model first, so Save uses the current spinner
            // selections and address text rather than stale model values.
            btnSave.Click += (sender, args) =>
            {
                m_bindingList.PropagateUIChangesToModel();
                Model.Save.Execute();
                m_savePressed = true;
            };

            // The margins are read once here, before any keyboard change can alter them.
            m_margins = FindViewById<LinearLayout>(Resource.Id.buttonsContainer).GetMargins();

            // Each spinner gets a placeholder text, the command that loads its items, and the
            // model's current value and list. The country spinner loads through Init.
            m_countrySpinnerHelper.EnsureInitialized(cbCountry, this, Resources.GetString(Resource.String.choose_country), Model.Init, Model.Country, Model.CountryList);
            
            m_spinnerHelper.EnsureInitialized(cbAdmin1, this, Resources.GetString(Resource.String.admin1), Model.LoadAdmin1, Model.Admin1, Model.Admin1List);
            
            m_spinnerHelper.EnsureInitialized(cbAdmin2, this, Resources.GetString(Resource.String.admin2), Model.LoadAdmin2, Model.Admin2, Model.Admin2List);
            
            m_spinnerHelper.EnsureInitialized(cbCity, this, Resources.GetString(Resource.String.city), Model.LoadCities, Model.City, Model.CityList);

			// The dirty state is cleared after the bindings and spinners are wired and before Init
			// loads data.
			Model.ResetDirty();

            Model.Init.Execute();
        }

        protected override void OnStart()
        {
            base.OnStart();

			// The views are refreshed from the model before the activity becomes its listener, so
			// they match the model before any change notifications arrive.
			m_bindingList.RefreshUI();
			m_bindingList.Model.PropertyChangedListener = this;

            if (!m_runOnce)
            {
                m_runOnce = true;
                _ListenUIEvents();
            }
        }

        void _ListenUIEvents()
        {
            // Spinners are collected from the content root, so every spinner in the layout gets
            // the handler.
            FindViewById<ViewGroup>(Android.Resource.Id.Content)
                .Descendants(false)
                .OfType<Spinner>()
                .Each(ctrl =>
                {
                    // Removing before adding keeps a single subscription even if this runs again
                    // on the same control.
                    ctrl.ItemSelected -= _PropagateUIChangesToModel;
                    ctrl.ItemSelected += _PropagateUIChangesToModel;
                });
        }

        /// <summary>
        /// Any selection copies all bound view values into the model, not only the changed
        /// spinner's value, and then revalidates the model.
        /// </summary>
        void _PropagateUIChangesToModel(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            m_bindingList.PropagateUIChangesToModel();
            m_bindingList.Model.Validate();
        }

        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            // A notification from a background thread is re-sent to the UI thread and this call
            // returns, so the views are only touched on the main thread.
            if (!ThreadHelper.IsOnMainThread)
            {
                this.RunOnUiThreadIfRequired(() => OnPropertyChanged(sender, propertyName));
                return;
            }
            // Exceptions from showing a message or updating views go to ExceptionManager and are
            // not rethrown to the model that raised the change.
            try
            {
                MessageBox._.EventuallyShowMessage(this, sender, propertyName);
                this.m_bindingList.PropagateModelChangesToUI(sender, propertyName);
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex);
            }
        }

        public virtual void OnKeyboardVisibilityChanged(bool visible)
        {
            this.FindViewById<LinearLayout>(Resource.Id.container).VisibleOrGone(!visible);
            // The bottom margin is zero while the keyboard shows and goes back to the stored value
            // when it hides; for example 16 becomes 0 and then 16 again.
            int? nullable = visible ? new int?(0) : new int?(this.m_margins.Bottom);
            this.FindViewById<LinearLayout>(Resource.Id.buttonsContainer).SetMargins(new int?(), new int?(), new int?(), nullable);
        }

        public class IntentKeys
        {
            public const string GatewayId = "gatewayId";
        }

        /// <summary>
        /// With withDrawer set, ClearTop and SingleTop make Android reuse an existing instance of
        /// this activity and drop the activities above it, instead of stacking a new copy.
        /// </summary>
        public static void StartMe(Activity context, bool withDrawer, string gatewayId)
        {
            var i = new Intent(context, typeof(EditGeonamesLocationActivity));
            if (withDrawer)
			{
				i.AddFlags(ActivityFlags.ClearTop);
				i.AddFlags(ActivityFlags.SingleTop);
			}
            i.PutExtra(IntentKeys.GatewayId, gatewayId);
			context.StartActivity(i);
        }
	}
}
