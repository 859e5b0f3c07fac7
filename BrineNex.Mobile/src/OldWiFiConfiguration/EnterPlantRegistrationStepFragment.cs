/*
 * Hosts the wizard step where the user names the plant, shown under a map of its location.
 * OnCreateView inflates the layout and shows the progress as step 6 of 6 at 100 percent. It binds
 * Next visibility and, both ways, the nickname field, then embeds a MapsFragment from the model's
 * marker and camera and sets the toolbar title. Model is read during OnCreateView, so it must be
 * set before the view is created.
 */
using Android.Views;
using Android.Widget;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.EnterPlantRegistrationStep;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
using Fragment = AndroidX.Fragment.App.Fragment;
using UtilsLite.Droid;
using BrineNex.Mobile.WiFiConfiguration;
using BrineNex.Mobile.Infrastructure;
using AndroidX.Fragment.App;
using Android.Text;

namespace BrineNex.Mobile.OldWiFiConfiguration
{
    public class EnterPlantRegistrationStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>, IUIBindingListHolder
    {
        View m_rootView;
        UIBindingList<StepModel> m_bindingList;
        /// <summary>
        /// These views are looked up through m_rootView on each access, so they work only after
        /// inflation.
        /// </summary>
        private EditText txtPlantName => m_rootView.FindViewById<EditText>(Resource.Id.txtPlantName);
        private Button btnNext => m_rootView.FindViewById<Button>(Resource.Id.btnNext);
        TextView TxtProgress => m_rootView.FindViewById<TextView>(Resource.Id.txtProgress);
        ProgressBar ProgressBar => m_rootView.FindViewById<ProgressBar>(Resource.Id.progressBarWizard);

        #region Fragment event override

        public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            m_rootView = inflater.Inflate(Resource.Layout.FragmentWizardEnterPlantRegistration, container, false);
            m_bindingList = VwModelHelper.BindingList(Model, this);

            #region UI bindings

            // btnNext is shown only while the model's Next command is enabled; clicking it
            // executes that command.
            m_bindingList
                .Binding(x => x.Next.Enabled)
                .ToUIElement(enabled => btnNext.Visible(enabled))
                .Add();

            #endregion

            #region Click event handler

            btnNext.Click += (sender, args ) =>
            {
                Model.Next.Execute();
            };

            // progress_wizard is formatted with 6 and 6, and the bar is filled to 100.
            TxtProgress.Text = GetString(Resource.String.progress_wizard).FormatMe(6, 6);
            ProgressBar.Progress = 100;
            // The model's Nickname value fills the text box. Going back to the model, the text is
            // stored trimmed, so "  Home " becomes "Home".
            m_bindingList
                   .Binding(x => x.Nickname)
                   .ToUIElement(x => txtPlantName.UpdateText(x))
                   .ToModelProperty(p => p.Value = txtPlantName.Text.Trim())
                   .Add();
            #endregion

            // The map is added only if the maps_fragment container is still empty, so a re-created
            // view does not get a second map.
            if (SupportFragmentManager.FindFragmentById(Resource.Id.maps_fragment) is null)
            {
                var mapCircle = _ToMapsFragmentCircle(Model.Marker);
                var mapBounds = _ToMapsFragmentBounds(Model.Camera);
                // Unlike the GPS step, postal code entry is off, the sub-header is empty and
                // ShowCapText is on. Marker and camera again come from the model and may be null.
                var mapFragmentArgs = new Infrastructure.MapsFragment.Args
                {
                    ShowPostalCode = false,
                    ShowSeekBar = false,
                    UseGpsPosition = true,
                    Marker = mapCircle,
                    Camera = mapBounds,
                    ShowCapText = true,
                    Texts = new Infrastructure.MapsFragment.Args.LocalizableTexts
                    {
                        SubHeader = string.Empty,
                        YourHomeTitle = Resources.GetText(Resource.String.enter_plant_gps_coords_home_title),
                        ToastMessage = Resources.GetText(Resource.String.enter_plant_gps_coords_toast_message),
                        SuggestionTitle = Resources.GetText(Resource.String.enter_plant_suggestion_title)
                    }
                }.WithCulture(SystemCulture.Current);

                var mapFragment = Infrastructure.MapsFragment.NewInstance(mapFragmentArgs);
                var fragmentTransaction = SupportFragmentManager.BeginTransaction();
                fragmentTransaction.Add(Resource.Id.maps_fragment, mapFragment, "maps");
                fragmentTransaction.Commit();
            }

            // Sets the title from create_plant_title after the map transaction is committed.
            SetToolbarTitle(GetString(Resource.String.create_plant_title));
            return m_rootView;
        }
        #endregion

        #region IUIBindingListHolder impelmentation

        public IUIBindingList UIBindingList => m_bindingList;

        #endregion

        #region IWizStepFragment implementation

        public StepModel Model { get; set; }

        public override bool IsProductRegistrationStep => true;
        #endregion
        /// <summary>
        /// Copies latitude, longitude and radius. A null property or a null Value gives null, which
        /// leaves the map without a marker value.
        /// </summary>
        private static Infrastructure.MapsFragment.MapCircle? _ToMapsFragmentCircle(
            ObservableProperty<Mobile.WiFiConfiguration.Wizards.MapCircle?> source)
        {
            if (source?.Value is not { } value)
                return null;
            
            return new Infrastructure.MapsFragment.MapCircle
            {
                Latitude = value.Latitude,
                Longitude = value.Longitude,
                Radius = value.Radius
            };
        }

        /// <summary>
        /// Copies the north-east and south-west corners of the camera rectangle. Null in gives null
        /// out.
        /// </summary>
        private static Infrastructure.MapsFragment.CameraBounds? _ToMapsFragmentBounds(
            ObservableProperty<Mobile.WiFiConfiguration.Wizards.MapCameraBounds?> source)
        {
            if (source?.Value is not { } value)
                return null;

            return new Infrastructure.MapsFragment.CameraBounds
            {
                NeLatitude = value.NeLatitude,
                NeLongitude = value.NeLongitude,
                SwLatitude = value.SwLatitude,
                SwLongitude = value.SwLongitude
            };
        }
    }
}
