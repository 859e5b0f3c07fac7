/*
 * Hosts the wizard step where the user places the plant on a map. OnCreateView inflates the layout
 * and binds the Next button's visibility to the state of the model's Next command. It then wires
 * Next and Abort and embeds a MapsFragment built from the model's marker and camera. Abort asks
 * for confirmation and runs the model's Abort only if the user accepts. Model is read right away
 * in OnCreateView, so it must be set before the view is created.
 */
using Android.Views;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.EnterPlantGpsCoordsStep;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
using Fragment = AndroidX.Fragment.App.Fragment;
using UtilsLite.Droid;
using BrineNex.Mobile.WiFiConfiguration;
using BrineNex.Mobile.Infrastructure;

namespace BrineNex.Mobile.OldWiFiConfiguration
{
    public class EnterPlantGpsCoordsStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>, IUIBindingListHolder
    {
        View m_rootView;
        UIBindingList<StepModel> m_bindingList;

        #region Fragment event override

        public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            m_rootView = inflater.Inflate(Resource.Layout.FragmentWizardEnterPlantGpsCoords, container, false);
            // Built from Model and this fragment, then exposed through UIBindingList.
            m_bindingList = VwModelHelper.BindingList(Model, this);

            #region UI bindings

            // btnNext is visible only while the model's Next command is enabled.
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

            btnAbort.Click += (sender, args ) =>
            {
                var btnAbortText = Resources.GetString(Resource.String.abort);
                var btnCancelText = Resources.GetString(Resource.String.lblCancel);
                // Accepting runs Model.Abort. The cancel callback is null, so declining only
                // closes the dialog. The texts come from the abort, lblCancel, one_last_step_title
                // and txt_confirm_wifi resources.
                MessageBox.Value.ShowConfirm(
                    Activity!,
                    Resources.GetString(Resource.String.one_last_step_title),
                    () =>
                    {
                        Model.Abort.Execute();
                    },
                    null,
                    Resources.GetString(Resource.String.txt_confirm_wifi),
                    btnAbortText,
                    btnCancelText,
                    false);
            };

            #endregion

            // The map is added only when the maps_fragment container holds no fragment yet, so a
            // re-created view keeps the existing map instead of adding a second one.
            if (SupportFragmentManager.FindFragmentById(Resource.Id.maps_fragment) is null)
            {
                var mapCircle = _ToMapsFragmentCircle(Model.Marker);
                var mapBounds = _ToMapsFragmentBounds(Model.Camera);
                // Postal code entry is on, the seek bar is off and the GPS position is used.
                // Marker and camera come from the model and may be null. The texts are read from
                // resources, and the args are tagged with the current system culture.
                var mapFragmentArgs = new Infrastructure.MapsFragment.Args
                {
                    ShowPostalCode = true,
                    ShowSeekBar = false,
                    UseGpsPosition = true,
                    Marker = mapCircle,
                    Camera = mapBounds,
                    Texts = new Infrastructure.MapsFragment.Args.LocalizableTexts
                    {
                        SubHeader = Resources.GetText(Resource.String.enter_plant_gps_coords_sub_header),
                        YourHomeTitle = Resources.GetText(Resource.String.enter_plant_gps_coords_home_title),
                        ToastMessage = Resources.GetText(Resource.String.enter_plant_gps_coords_toast_message),
                        SuggestionTitle = Resources.GetText(Resource.String.enter_plant_suggestion_title)
                    }
                }.WithCulture(SystemCulture.Current);

                // The new map is added under the tag "maps" and committed in its own transaction.
                var mapFragment = Infrastructure.MapsFragment.NewInstance(mapFragmentArgs);
                var fragmentTransaction = SupportFragmentManager.BeginTransaction();
                fragmentTransaction.Add(Resource.Id.maps_fragment, mapFragment, "maps");
                fragmentTransaction.Commit();
            }

            return m_rootView;
        }

        #endregion

        #region IUIBindingListHolder impelmentation

        public IUIBindingList UIBindingList => m_bindingList;

        #endregion

        #region IWizStepFragment implementation

        public StepModel Model { get; set; }

        /// <summary>
        /// Reported as true to WizStepFragmentBase.
        /// </summary>
        public override bool IsProductRegistrationStep => true;

        #endregion

        #region Private properties
        /// <summary>
        /// Looked up through m_rootView on every access, so they work only after OnCreateView has
        /// inflated it.
        /// </summary>
        private Android.Widget.Button btnNext => m_rootView.FindViewById<Android.Widget.Button>(Resource.Id.btnNext);
		private Android.Widget.Button btnAbort => m_rootView.FindViewById<Android.Widget.Button>(Resource.Id.btnAbort);
        #endregion

        /// <summary>
        /// Copies latitude, longitude and radius into the maps-fragment type. A null property or a
        /// null Value gives null, so the map's Marker is null.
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
        /// Same mapping for the camera rectangle, copying the north-east and south-west corners.
        /// Null in gives null out.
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
