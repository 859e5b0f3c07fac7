/*
 * Drives a home zone screen on Android: it binds HomeViewModel properties to views and shows one
 * notification panel at a time, picked from the view model's notification type. The pressure
 * prediction, pre-heating and virtual-zone-no-temperature panels act as bottom sheets that snap
 * between collapsed, half-expanded and expanded heights, either by dragging their bars or by a tap
 * outside the notification area. OnViewCreated builds the panel list, the per-panel status map,
 * the view model, the bindings and the handlers, while OnStart and OnStop start and stop the view
 * model's database listening. The fireplace and proposed-override dialogs pause that listening
 * while they are open. After save or cancel they resume it and refresh the UI. Plant preferences
 * record which sheet content was already seen, so the next display starts collapsed or
 * half-expanded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Transitions;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Fragment.App;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.DroidViewStates;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using BrineNex.Mobile.Reports;
using BrineNex.Mobile.TimeProgramming;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using EventArgs = System.EventArgs;
using Object = Java.Lang.Object;

namespace BrineNex.Mobile
{
    /// <summary>
    /// Base fragment for a zone's home tab. OnPropertyChanged forwards view model changes to the
    /// bindings on the UI thread. Activate and Deactivate toggle the view model's IsActive flag.
    /// Pois and the tutorial methods serve the tutorial overlay. OnTouch resizes the active bottom
    /// sheet while its bar is dragged.
    /// </summary>
    public class HomeZoneFragmentBase : FragmentBase<HomeZoneFragmentState>, IPropertyChangedListener, ITabContent, ITutorialSubject, View.IOnTouchListener
    {
        /// <summary>
        /// Argument bundle keys. Id carries the zone id that OnViewCreated passes to HomeViewModel,
        /// and it falls back to 0 when the key is absent.
        /// </summary>
        protected static class IntentKeys
        {
            public const string Id = "Id";
        }

        /// <summary>
        /// Height states of a bottom-sheet panel. Collapsed uses the measured height of
        /// LytEmptyNotification, HalfExpanded uses the fragment height divided by
        /// HALF_EXPANDED_FRACTION, and Expanded uses the full fragment height.
        /// </summary>
        public enum NotificationStatus
        {
            Collapsed = 0, HalfExpanded = 1, Expanded = 2
        };

        private const float SWIPE_TRESHOLD = 50.0f;
        private const float SWIPE_VEL_TRESHOLD = 50.0f;
        /// <summary>
        /// Divisor for the half-expanded height: a 1000 px fragment gives a 400 px sheet. OnTouch
        /// uses the same constant as the fraction 1 / 2.5 = 0.4 when it picks a snap state.
        /// </summary>
        private const float HALF_EXPANDED_FRACTION = 2.5f;

        /// <summary>
        /// Every view property calls FindViewById again on each access and returns null while the
        /// fragment has no view, because of the View?. access.
        /// </summary>
        public ViewGroup LytMain => View?.FindViewById<ViewGroup>(Resource.Id.LytMain);
        public ViewGroup LytNotificationsConteiner => View?.FindViewById<ViewGroup>(Resource.Id.LytNotificationsConteiner);
        public ViewGroup LytEmptyNotification => View?.FindViewById<ViewGroup>(Resource.Id.LytEmptyNotification);
        public ViewGroup LytDerogaNotifications => View?.FindViewById<ViewGroup>(Resource.Id.LytDerogaNotifications);
        public ViewGroup LytProgramNotifications => View?.FindViewById<ViewGroup>(Resource.Id.LytProgramNotifications);
        public ViewGroup LytHolidayNotifications => View?.FindViewById<ViewGroup>(Resource.Id.LytHolidayNotifications);
        public ViewGroup LytTurnOnNotifications => View?.FindViewById<ViewGroup>(Resource.Id.LytTurnOnNotifications);
        public ViewGroup LytTurnOnProgramNotifications => View?.FindViewById<ViewGroup>(Resource.Id.LytTurnOnProgramNotifications);
        public ViewGroup LytZoneOffNotifications => View?.FindViewById<ViewGroup>(Resource.Id.LytZoneOffNotifications);
        public ViewGroup LytErrorNotifications => View?.FindViewById<ViewGroup>(Resource.Id.LytErrorNotifications);
        public ViewGroup LytFirstMonthConsumptionNotification => View?.FindViewById<ViewGroup>(Resource.Id.LytFirstMonthConsumptionNotification);
        public ViewGroup LytNoRoomSensorNotification => View?.FindViewById<ViewGroup>(Resource.Id.LytNoRoomSensorNotification);
        public ViewGroup LytFireplaceNotifications => View?.FindViewById<ViewGroup>(Resource.Id.LytFireplaceNotifications);
        public ViewGroup LytRemoteControlActive => View?.FindViewById<ViewGroup>(Resource.Id.LytRemoteControlActive);
        public ViewGroup LytRemoteControlPending => View?.FindViewById<ViewGroup>(Resource.Id.LytRemoteControlPending);
        public ViewGroup LytReducedControlCapability => View?.FindViewById<ViewGroup>(Resource.Id.LytReducedControlCapability);
        public ViewGroup LytPreHeatingNotification => View?.FindViewById<ViewGroup>(Resource.Id.LytPreHeatingNotification);
        public ViewGroup LytPressurePredictionNotification => View?.FindViewById<ViewGroup>(Resource.Id.LytPressurePredictionNotification);
        public ViewGroup LytVirtZoneNoTempNotification => View?.FindViewById<ViewGroup>(Resource.Id.LytVirtZoneNoTempNotification);
        public TextView TxtActiveProgram => View?.FindViewById<TextView>(Resource.Id.TxtActiveProgram);
        public TextView TxtActiveProgramUntil => View?.FindViewById<TextView>(Resource.Id.TxtActiveProgramUntil);
        public TextView TxtErrorDescription => View?.FindViewById<TextView>(Resource.Id.TxtErrorDescription);
        public TextView TxtTurnOnPlantTitle => View?.FindViewById<TextView>(Resource.Id.TxtTurnOnPlantTitle);
        public TextView TxtTurnOnPlant => View?.FindViewById<TextView>(Resource.Id.TxtTurnOnPlant);
        public TextView TxtOutsideTemperature => View?.FindViewById<TextView>(Resource.Id.TxtOutsideTemperature);
        public TextView TxtOutsideTemperatureCaption => View?.FindViewById<TextView>(Resource.Id.TxtOutsideTemperatureCaption);
        public TextView TxtLookMonthConsumptionDescription => View?.FindViewById<TextView>(Resource.Id.TxtLookMonthConsumptionDescription);
        public TextView TxtFireplaceUntil => View?.FindViewById<TextView>(Resource.Id.TxtFireplaceUntil);
        public TextView TxtAccessControlActiveDescription => View?.FindViewById<TextView>(Resource.Id.TxtAccessControlActiveDescription);
        public TextView TxtPreHeatingTitle => View?.FindViewById<TextView>(Resource.Id.TxtPreHeatingTitle);
        public TextView TxtPreHeatingSubtitle => View?.FindViewById<TextView>(Resource.Id.TxtPreHeatingSubtitle);
        public TextView TxtPreHeatingBody => View?.FindViewById<TextView>(Resource.Id.TxtPreHeatingBody);
        public TextView TxtPressurePredictionTitle => View?.FindViewById<TextView>(Resource.Id.TxtPressurePredictionTitle);
        public TextView TxtPressurePredictionSubtile => View?.FindViewById<TextView>(Resource.Id.TxtPressurePredictionSubtile);
        public TextView TxtVirtZoneNoTempNotificationTitle => View?.FindViewById<TextView>(Resource.Id.TxtVirtZoneNoTempNotificationTitle);
        public TextView TxtVirtZoneNoTempNotificationSubtitle => View?.FindViewById<TextView>(Resource.Id.TxtVirtZoneNoTempNotificationSubtitle);
        public TextView TxtVirtZoneNoTempNotificationBody => View?.FindViewById<TextView>(Resource.Id.TxtVirtZoneNoTempNotificationBody);
        public Button BtnErrorDetails => View?.FindViewById<Button>(Resource.Id.BtnErrorDetails);
        public Button BtnNotificationTurnOnPlant => View?.FindViewById<Button>(Resource.Id.BtnNotificationTurnOnPlant);
        public Button BtnShowNoRoomSensorDisclaimer => View?.FindViewById<Button>(Resource.Id.BtnShowNoRoomSensorDisclaimer);
        public Button BtnViewRemoteControlRequest => View?.FindViewById<Button>(Resource.Id.BtnViewRemoteControlRequest);
        public Button BtnShowShowRemoteControlRequest => View?.FindViewById<Button>(Resource.Id.BtnShowShowRemoteControlRequest);
        public Button BtnReducedControlCapability => View?.FindViewById<Button>(Resource.Id.BtnReducedControlCapability);
        /// <summary>
        /// Typed as TextView although it is named like a button; only its Click event is used.
        /// </summary>
        public TextView BtnLookMonthConsumption => View?.FindViewById<TextView>(Resource.Id.BtnLookMonthConsumption);
        public Button BtnPressurePredictionSelfService => View?.FindViewById<Button>(Resource.Id.BtnPressurePredictionSelfService);
        public Button BtnContactAssistance => View?.FindViewById<Button>(Resource.Id.BtnContactAssistance);
        public Button BtnVirtZoneNoTempLearnMore => View?.FindViewById<Button>(Resource.Id.BtnVirtZoneNoTempLearnMore);
        public Button BtnVirtZoneNoTempDontShow => View?.FindViewById<Button>(Resource.Id.BtnVirtZoneNoTempDontShow);
        /// <summary>
        /// These two read View without the null-conditional, so they must only be used while the
        /// fragment's view exists, as _ManageNotification does.
        /// </summary>
        public Button BtnEditProgram => View.FindViewById<Button>(Resource.Id.BtnEditProgram);
        public Button BtnActivateProgram => View.FindViewById<Button>(Resource.Id.BtnActivateProgram);
        public View BottomSheetBarView => View?.FindViewById<View>(Resource.Id.BottomSheetBar);
        public View BottomPressurePredictionSheetBar => View?.FindViewById<View>(Resource.Id.BottomPressurePredictionSheetBar);
        public View VirtZoneNoTempNotificationbottomSheetBar => View?.FindViewById<View>(Resource.Id.VirtZoneNoTempNotificationbottomSheetBar);
        public ImageView ImgWeather => View?.FindViewById<ImageView>(Resource.Id.ImgWeather);
        public ViewGroup LytFireplace => View?.FindViewById<ViewGroup>(Resource.Id.LytFireplace);
        public ViewGroup LytFireplaceTexts => View?.FindViewById<ViewGroup>(Resource.Id.LytFireplaceTexts);
        public TextView TxtFireplaceState => View?.FindViewById<TextView>(Resource.Id.TxtFireplaceState);
        public ImageView ImgFireplace => View?.FindViewById<ImageView>(Resource.Id.ImgFireplace);
        public TextView TxtPressurePredictionBody => View?.FindViewById<TextView>(Resource.Id.TxtPressurePredictionBody);
        public ImageView ImgPressurePrediction => View?.FindViewById<ImageView>(Resource.Id.ImgPressurePrediction);
        public LinearLayout LytPressurePoweredByAI => View?.FindViewById<LinearLayout>(Resource.Id.LytPressurePoweredByAI);
        public ImageView ImgVirtZoneNoTempNotification => View?.FindViewById<ImageView>(Resource.Id.ImgVirtZoneNoTempNotification);
        public TextView TxtOptimusStartNotificationSubtile => View?.FindViewById<TextView>(Resource.Id.TxtOptimusStartNotificationSubtile);
        public ImageView ImgOptimumStartNotification => View?.FindViewById<ImageView>(Resource.Id.ImgOptimumStartNotification);
        public Button BtnCheckTempProg => View?.FindViewById<Button>(Resource.Id.BtnCheckTempProg);

        public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();

        /// <summary>
        /// Created in OnViewCreated. It stays null until then, and the ITabContent methods check
        /// for that case.
        /// </summary>
        protected HomeViewModel m_viewModel;
        /// <summary>
        /// Connects view model properties to UI callbacks. Its RefreshingUI flag lets click and
        /// change handlers ignore calls that happen while bindings are being re-applied.
        /// </summary>
        protected UIBindingList<HomeViewModel> m_bindingList;
        /// <summary>
        /// Records an Activate or Deactivate request that arrived before m_viewModel existed.
        /// </summary>
        protected bool m_delayedActivation;

        /// <summary>
        /// All notification panels in a fixed order. Every panel is hidden before a new one is
        /// shown, and ViewTreeObserver_GlobalLayout takes the first visible panel in this order.
        /// </summary>
        private List<ViewGroup> m_notificationViews;
        /// <summary>
        /// Set by OnStop. Dialog cancel callbacks check it so that they do not restart database
        /// listening or refresh a stopped fragment.
        /// </summary>
        private bool m_stopped;
        /// <summary>
        /// True while the proposed-override dialog is open, so repeated binding callbacks do not
        /// open a second dialog.
        /// </summary>
        private bool m_handlingProposedDeroga;
        /// <summary>
        /// True while the fireplace start dialog is open, so a second click cannot open another
        /// one.
        /// </summary>
        private bool m_handlingFireplace;
        /// <summary>
        /// Ensures that the one-time GlobalLayout work runs only once.
        /// </summary>
        private bool m_init;
        /// <summary>
        /// The bottom-sheet panel currently shown. It is null when the current notification is not
        /// one of the three resizable panels, and then OnTouch and the outside-tap handler do
        /// nothing.
        /// </summary>
        private ViewGroup m_BottomSheetLytActive;
        /// <summary>
        /// When true, _ManageNotification ignores a notification type equal to the previous one. It
        /// is false outside OnStart–OnStop, so the refresh in OnStart always rebuilds the panels.
        /// </summary>
        private bool m_BottomSheetFilterEnabled;
        /// <summary>
        /// The last notification type applied by _ManageNotification; the filter above compares
        /// against it.
        /// </summary>
        private HomeViewModel.eNotificationType m_PrevBottomSheetType;
        private GestureDetector m_gestureDetector;
        /// <summary>
        /// Cached measured heights, where 0 means not measured yet. They are filled lazily on the
        /// first resize or drag once layout has produced non-zero values.
        /// </summary>
        private float m_fragmentHeight;
        private int m_notificationHeight;
        /// <summary>
        /// Desired status per panel id, starting as Collapsed. ChangeViewGroupHeight stores a
        /// status even when it cannot apply it yet, so GlobalLayout and OnTouch can re-apply it
        /// later.
        /// </summary>
        private Dictionary<int, NotificationStatus> m_notification_mode_status;
        /// <summary>
        /// RawY of the last Down event on a sheet bar. On Up it is compared with the release
        /// position to tell a downward swipe from an upward one.
        /// </summary>
        private float deltaY;
        /// <summary>
        /// Lock object for the one-time GlobalLayout handler.
        /// </summary>
        private object ViewTreeObserverLocker = new object();

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The order here decides which panel ViewTreeObserver_GlobalLayout treats as the first
            // visible one.
            m_notificationViews = new List<ViewGroup>
            {
                LytProgramNotifications,
                LytDerogaNotifications,
                LytHolidayNotifications,
                LytTurnOnNotifications,
                LytTurnOnProgramNotifications,
                LytZoneOffNotifications,
                LytErrorNotifications,
                LytFirstMonthConsumptionNotification,
                LytNoRoomSensorNotification,
                LytRemoteControlActive,
                LytRemoteControlPending,
                LytFireplaceNotifications,
                LytReducedControlCapability,
                LytPreHeatingNotification,
                LytPressurePredictionNotification,
                LytVirtZoneNoTempNotification
            };
            // Each panel starts Collapsed, keyed by its resource id. Add would throw if two panels
            // shared an id.
            m_notification_mode_status = new Dictionary<int, NotificationStatus>();
            foreach (var notification in m_notificationViews)
            {
                m_notification_mode_status.Add(notification.Id, NotificationStatus.Collapsed);
            }

            // The zone id comes from the fragment arguments; a missing key yields zone 0.
            m_viewModel = new HomeViewModel(Arguments.GetInt(IntentKeys.Id, 0));
            m_bindingList = VwModelHelper.BindingList(m_viewModel, this);
            // The four program-related bindings all call _UpdateProgramTexts, so the program texts
            // are rebuilt from current values whichever property changes.
            m_bindingList
                .Binding(x => x.CurrentTimeProgSliceUntil)
                .ToUIElement(_ => _UpdateProgramTexts())
                .Add();
            m_bindingList
                .Binding(x => x.CurrentTimeProgSliceTemperature)
                .ToUIElement(_ => _UpdateProgramTexts())
                .Add();
            m_bindingList
                .Binding(x => x.IsZoneProgram)
                .ToUIElement(_ => _UpdateProgramTexts())
                .Add();
            m_bindingList
                .Binding(x => x.IsZoneProgramSmart)
                .ToUIElement(_ => _UpdateProgramTexts())
                .Add();
            // Each notification type change goes through _ManageNotification, which hides all
            // panels and shows the one matching the type.
            m_bindingList
                .Binding(x => x.NotificationType)
                .ToUIElement(_ManageNotification)
                .Add();
            m_bindingList
                .Binding(x => x.NextComfortTime)
                .ToUIElement(_ChangeConfortTime)
                .Add();
            // The fireplace button's visibility follows IsZoneFireplace.IsVisible, while its value
            // drives the activated look through _IsFireplaceActive.
            m_bindingList
                .Binding(x => x.IsZoneFireplace.IsVisible)
                .ToUIElement(x => LytFireplace.VisibleOrGone(x))
                .Add();
            m_bindingList
                .Binding(x => x.IsZoneFireplace)
                .ToUIElement(_IsFireplaceActive)
                .Add();
            m_bindingList
                .Binding(x => x.FireplaceUntil)
                .ToUIElement(_UpdateFireplaceUntilText)
                .Add();
            m_bindingList
                .Binding(x => x.IsWeatherVisible)
                .ToUIElement(x =>
                {
                    ImgWeather.Visibility = x ? ViewStates.Visible : ViewStates.Gone;
                })
                .Add();
            m_bindingList
                .Binding(x => x.Weather)
                .ToUIElement(_SetWeatherIcon)
                .Add();
            m_bindingList
                .Binding(x => x.IsOutsideTemperatureVisible)
                .ToUIElement(x =>
                {
                    TxtOutsideTemperature.Visibility = x ? ViewStates.Visible : ViewStates.Gone;
                    TxtOutsideTemperatureCaption.Visibility = x ? ViewStates.Visible : ViewStates.Gone;
                })
                .Add();
            m_bindingList
                .Binding(x => x.OutsideTemperature)
                .ToUIElement(_OutsideTemperature)
                .Add();
            // A unit change re-renders both texts that embed the unit label, the outside
            // temperature and the program "until" text.
            m_bindingList
                .Binding(x => x.UnitLabel)
                .ToUIElement(x =>
                {
                    _OutsideTemperature(m_viewModel.OutsideTemperature);
                    _UpdateProgramTexts();
                })
                .Add();
            // Uses TotalHours so durations of a day or more are not wrapped. For example, 26 h 5
            // min gives TotalHours 26.08, cast to 26, and Minutes 5.
            m_bindingList
                .Binding(x => x.RemoteControlRemainingTime)
                .ToUIElement(x =>
                {
                    TxtAccessControlActiveDescription.Text = base.Resources.GetString(Resource.String.home_zone_access_control_time_left_value)
                        .FormatMe((int)x.TotalHours, x.Minutes);
                })
                .Add();
            m_bindingList
                .Binding(x => x.IsLoading)
                .ToUIElement(_IsLoading)
                .Add();
           // A new proposed override opens the confirmation dialog in
           // _OnProposedZoneDerogaChanged.
           m_bindingList
                .Binding(x => x.ProposedZoneDeroga)
                .ToUIElement(_ => _OnProposedZoneDerogaChanged())
                .Add();

           // Removing each handler before adding it keeps a single subscription if OnViewCreated
           // runs again on the same view objects.
           BtnErrorDetails.Click -= _Handle_BtnErrorDetails_Click;
           BtnErrorDetails.Click += _Handle_BtnErrorDetails_Click;
            BtnPressurePredictionSelfService.Click -= _Handle_BtnPressurePredictionSelfService_Click;
            BtnPressurePredictionSelfService.Click += _Handle_BtnPressurePredictionSelfService_Click;
            BtnContactAssistance.Click -= _Handle_BtnContactAssistance_Click;
            BtnContactAssistance.Click += _Handle_BtnContactAssistance_Click;
            BtnLookMonthConsumption.Click -= _Handle_Look_LastMonthConsumption;
            BtnLookMonthConsumption.Click += _Handle_Look_LastMonthConsumption;
            ImgWeather.Click -= _Handle_ImgWeather_Click;
            ImgWeather.Click += _Handle_ImgWeather_Click;
            BtnViewRemoteControlRequest.Click += _Handle_BtnViewRemoteControlRequest_Click;
            BtnShowShowRemoteControlRequest.Click += _Handle_BtnShowShowRemoteControlRequest_Click;
            LytFireplace.Click += _Handle_LytFireplace_Click;
            if (AppSettings.Value.Brand == eBrand.KariEvrimex) LytFireplace.ContentDescription = "home-btn-fireplace";
            LytFireplaceTexts.Click += _Handle_LytFireplaceTexts_Click;
            BtnCheckTempProg.Click += _Handle_BtnCheckTempProg_Click;
            BtnVirtZoneNoTempLearnMore.Click += BtnVirtZoneNoTempLearnMore_Click;
            BtnVirtZoneNoTempDontShow.Click += BtnVirtZoneNoTempDontShow_Click;
            // All three sheet bars share this fragment's OnTouch. It resizes
            // m_BottomSheetLytActive whichever bar was touched.
            BottomSheetBarView.SetOnTouchListener(this);
            BottomPressurePredictionSheetBar.SetOnTouchListener(this);
            VirtZoneNoTempNotificationbottomSheetBar.SetOnTouchListener(this);
            // An empty click handler makes the panel clickable, so taps on it are consumed by the
            // panel instead of reaching views behind it.
            LytPreHeatingNotification.Click += delegate { };

            // Activity-wide touch events drive the collapse-on-outside-tap behaviour, but only
            // when the host is a HomeActivity.
            if (Activity is HomeActivity activity) activity.TouchEvent += HomeZoneFragment_TouchEvent;
            // The first global layout applies the stored sheet status once LytMain has been
            // measured.
            if (LytMain != null) LytMain.ViewTreeObserver.GlobalLayout += ViewTreeObserver_GlobalLayout;
        }

        /// <summary>
        /// Mirrors the fireplace flag on the button: activated state, active or idle icon, and an
        /// on/off label.
        /// </summary>
        private void _IsFireplaceActive(bool val)
        {
            LytFireplace.Activated = val;
            ImgFireplace.SetImageResource(val ? Resource.Drawable.fireplace_active_20 : Resource.Drawable.fireplace_20);
            TxtFireplaceState.Text = BooleanHelper.ToOnOff(val);
        }

        /// <summary>
        /// Listening resumes before RefreshUI. The refresh runs while m_BottomSheetFilterEnabled is
        /// still false, so _ManageNotification re-applies the current notification even if its type
        /// is unchanged, and the filter is enabled only afterwards.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            m_stopped = false;
            m_viewModel.StartListeningDbEvents();
            m_bindingList.RefreshUI();
            m_BottomSheetFilterEnabled = true;
        }

        /// <summary>
        /// Clears the proposed-override guard so a proposal can open its dialog again after
        /// restart. It also stops database listening and disables the notification-type filter.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();
            m_stopped = true;
            m_handlingProposedDeroga = false;
            m_viewModel.StopListeningDbEvents();
            m_BottomSheetFilterEnabled = false;
        }

        /// <summary>
        /// Builds "&lt;temperature&gt; &lt;until text&gt;". The values 1 and 0 are shown as on/off
        /// labels instead of degrees. Any other value is formatted with one decimal and the current
        /// unit label.
        /// </summary>
        protected string _PostponeUntilText(DateTime expiresOn, decimal temperature)
        {
            string temperatureText;
            if (temperature == 1 || temperature == 0)
            {
                temperatureText = temperature == 1 ? Resources.GetText(Resource.String.home_zone_next_program_next_temp_on) : Resources.GetText(Resource.String.home_zone_next_program_next_temp_off);
            }
            else
            {
                temperatureText = TemperatureFormatter.FormatTemperature(temperature, 1, m_viewModel.UnitLabel, false);
            }
            
            // Drops the year only when the short date pattern contains "/yyyy": "dd/MM/yyyy"
            // becomes "dd/MM", while a pattern such as "yyyy-MM-dd" stays unchanged. The weekday,
            // date and time are then inserted into the localized until string.
            var cultureinfoShortPattern = SystemCulture.Current.DateTimeFormat.ShortDatePattern.Replace("/yyyy", "");
            var weekDay = expiresOn.Date.ToString("dddd", SystemCulture.Current);
            var expiresOnDate = expiresOn.Date.ToString(cultureinfoShortPattern);
            var expiresOnTime = expiresOn.TimeOfDay.ToShortTimeString();
            return temperatureText + " " + Resources.GetString(Resource.String.home_zone_next_program_until).FormatMe(weekDay, expiresOnDate, expiresOnTime);
        }

        /// <summary>
        /// Returns an unshown confirmation dialog for a mode change; the caller shows it and
        /// handles the answer. Manual has no title, Off and Antifreeze use the same texts, and any
        /// other mode throws ArgumentOutOfRangeException.
        /// </summary>
        protected ConfirmDialogFragment _CreateChangeModeConfirmDialog(eZoneMode mode)
        {
            string message;
            string title;

            switch (mode)
            {
                case eZoneMode.Program:
                    message = Resources.GetString(Resource.String.confirm_restore_plant_program_message);
                    title = Resources.GetString(Resource.String.confirm_restore_plant_program);
                    break;
                case eZoneMode.Manual:
                    message = Resources.GetString(Resource.String.dialogManuallyModeConfirm);
                    title = null;
                    break;
                case eZoneMode.Off:
                    message = Resources.GetString(Resource.String.confirm_active_plant_permanently_off_message);
                    title = Resources.GetString(Resource.String.confirm_active_plant_permanently_off);
                    break;
                case eZoneMode.Antifreeze:
                    message = Resources.GetString(Resource.String.confirm_active_plant_permanently_off_message);
                    title = Resources.GetString(Resource.String.confirm_active_plant_permanently_off);
                    break;
                case eZoneMode.Holiday:
                    message = Resources.GetString(Resource.String.plant_holiday_activate_now);
                    title = Resources.GetString(Resource.String.confirm_active_plant_holiday);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }

            return ConfirmDialogFragment.NewIstance(message, title, Resources.GetString(Resource.String.confirm_button),
                Resources.GetString(Resource.String.settings_cancel));
        }
       
        /// <summary>
        /// Edits the end time of an active fireplace. The assertion requires FireplaceUntil to have
        /// a value. Database listening is paused so incoming events do not change the UI while the
        /// dialog is open.
        /// </summary>
        private void _Handle_LytFireplaceTexts_Click(object sender, EventArgs e)
        {
            Check.That<Assertion>().WithId("200826143635").IsNotNull(m_viewModel.FireplaceUntil.Value);
            m_viewModel.StopListeningDbEvents();
            var activeDateTime = m_viewModel.FireplaceUntil.Value.ValueOrDefault();

            var title = Resources.GetString(Resource.String.fireplace_update_active_until_title);
            var message = Resources.GetString(Resource.String.fireplace_update_active_until);
            var fragment = DerogaDialogFragment.NewIstance(title, message, activeDateTime);
            fragment.Show(base.FragmentManager, "deroga_fragment");
            // The dialog leaves its result in its arguments as minutes, so 90 becomes a 1:30
            // TimeSpan. After SetFireplace runs, listening resumes and the UI refreshes 200 ms
            // later.
            fragment.OnSave += async (o, args) =>
                {
                    var expiresOn = TimeSpan.FromMinutes(fragment.Arguments.GetInt(DerogaDialogFragment.BundleKeys.ExpiresOnResult));
                    m_viewModel.SetFireplace.Execute(expiresOn);
                    await Task.Delay(200);
                    m_viewModel.StartListeningDbEvents();
                    m_bindingList.RefreshUI();
                };
            // On cancel nothing is sent. Listening and refresh resume only if the fragment has not
            // been stopped meanwhile.
            fragment.Cancel += delegate
            {
                if (m_stopped)
                {
                    return;
                }
                m_viewModel.StartListeningDbEvents();
                m_bindingList.RefreshUI();
            };
        }

        /// <summary>
        /// Clicks are ignored during a UI refresh or while the dialog is already open. An active
        /// fireplace is switched off directly without a dialog. Otherwise a dialog starting at
        /// FireplaceStarTime asks for the duration.
        /// </summary>
        private void _Handle_LytFireplace_Click(object sender, EventArgs e)
        {
            if (m_bindingList.RefreshingUI)
            {
                return;
            }
            if (m_handlingFireplace)
            {
                return;
            }
            if (m_viewModel.IsZoneFireplace.Value)
            {
                m_viewModel.DeleteFireplace.Execute();
                return;
            }
            // The guard is cleared in both dialog callbacks, so a dismissed dialog lets the next
            // click open a new one.
            m_handlingFireplace = true;
            m_viewModel.StopListeningDbEvents();
            var title = Resources.GetString(Resource.String.fireplace_update_active_until_title);
            var message = Resources.GetString(Resource.String.fireplace_update_active_until);
            var fragment = DerogaDialogFragment.NewIstance(title, message, m_viewModel.FireplaceStarTime);
            fragment.Show(base.FragmentManager, "deroga_fragment");
            fragment.OnSave += async (o, args) =>
            {
                m_handlingFireplace = false;
                var expiresOn = TimeSpan.FromMinutes(fragment.Arguments.GetInt(DerogaDialogFragment.BundleKeys.ExpiresOnResult));
                m_viewModel.SetFireplace.Execute(expiresOn);
                await Task.Delay(200);
                m_viewModel.StartListeningDbEvents();
                m_bindingList.RefreshUI();
            };
            fragment.Cancel += delegate
            {
                m_handlingFireplace = false;
                if (m_stopped)
                {
                    return;
                }
                m_viewModel.StartListeningDbEvents();
                m_bindingList.RefreshUI();
            };
        }

        /// <summary>
        /// The host activity must implement IRemoteControlRequestManager, otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        private void _Handle_BtnShowShowRemoteControlRequest_Click(object sender, EventArgs e)
        {
            ((IRemoteControlRequestManager)Activity).ShowRequestDetails();
        }

        /// <summary>
        /// Opens the time program editor for the view model's first zone, using its name or the
        /// generic zone title.
        /// </summary>
        private void _Handle_BtnCheckTempProg_Click(object sender, EventArgs e)
        {
            string defaultZoneTitle = GetString(Resource.String.title_zone);
            TimeProgActivity.StartMeWithDrawer(Activity, m_viewModel.FirstZone.Value.ZoneNumber, ZoneHelper.NameOrDefault(m_viewModel.FirstZone.Value, defaultZoneTitle), TimeProgActivity.eProgType.Zone);
        }

        /// <summary>
        /// Stores the never-show preference for the virtual zone disclaimer, then refreshes the
        /// bindings so the view model state is re-evaluated.
        /// </summary>
        private void BtnVirtZoneNoTempDontShow_Click(object sender, EventArgs e)
        {
            var pref = Database.Value.Preferences.GetDefault();
            pref.NeverShowVirtZonesDisclaimer = true;
            Database.Value.Preferences.AddOrUpdate(pref);
            m_bindingList.RefreshUI();
        }

        /// <summary>
        /// Opens the plant management web page built from the app options and the current gateway
        /// id.
        /// </summary>
        private void BtnVirtZoneNoTempLearnMore_Click(object sender, EventArgs e)
        {
            var servicePortalLink = AppSettings.Value.ManagePlantUrl(AppState.Value.AppOptions, AppState.Value.CurrentGatewayId);
            WebViewActivity.StartMe(base.Context, servicePortalLink);
        }

        /// <summary>
        /// Shows the remaining remote-control time with the same hours/minutes formatting as the
        /// binding. The two delegates call NeverShowRemoteControlRequests and RejectRequest on the
        /// host activity.
        /// </summary>
        private void _Handle_BtnViewRemoteControlRequest_Click(object sender, EventArgs e)
        {
            var remainingHours = m_viewModel.RemoteControlRemainingTime.Value.TotalHours;
            var remainingMinutes = m_viewModel.RemoteControlRemainingTime.Value.Minutes;
            var message = base.Resources.GetString(Resource.String.home_zone_access_control_time_left_value).FormatMe((int)remainingHours, remainingMinutes);
            IRemoteControlRequestManager cmanager = (IRemoteControlRequestManager)Activity;
            MessageBox.Value.ShowDisclaimer(
                base.Activity,
                base.Resources.GetString(Resource.String.dlg_remote_control_request_title),
                message,
                base.Resources.GetString(Resource.String.btn_delete_crm_installer),
                base.Resources.GetString(Resource.String.btn_hide_request),
                delegate { cmanager.NeverShowRemoteControlRequests(); },
                delegate { cmanager.RejectRequest(); }
            );
        }

        private void _Handle_ImgWeather_Click(object sender, EventArgs e)
        {
           StartActivity(new Intent(Activity, typeof(WeatherProviderInfoActivity)));
        }

        private void _Handle_Look_LastMonthConsumption(object sender, EventArgs e)
        {
            StartActivity(new Intent(Activity, typeof(ConsumptionActivity)));
        }

        /// <summary>
        /// Opens the error screen only when a non-blocking error is present; otherwise the click
        /// does nothing.
        /// </summary>
        private void _Handle_BtnErrorDetails_Click(object sender, EventArgs e)
        {
            var error = m_viewModel.NotBlockingError.Value;
            if (error != null)
            {
                ErrorActivity.StartMe(Activity, AppState.Value.CurrentGatewayId, ErrorActivity.eErrorType.NonBlocking, error.FaultCode, error.ErrorDescription, null);
            }
        }

        private void _Handle_BtnPressurePredictionSelfService_Click(object sender, EventArgs e)
        {
            PressurePredictionWizardActivity.StartMe(Activity);
        }

        private void _Handle_BtnContactAssistance_Click(object sender, EventArgs e)
        {
            StartActivity(new Intent(Activity, typeof(AssistanceActivity)));
        }

        /// <summary>
        /// A null end time is passed through ValueOrDefault instead of hiding the text.
        /// </summary>
        private void _UpdateFireplaceUntilText(DateTime? dateTime)
        {
            TxtFireplaceUntil.Text = _PostponeText(dateTime.ValueOrDefault());
        }

        /// <summary>
        /// Same date formatting as _PostponeUntilText, without the temperature prefix.
        /// </summary>
        private string _PostponeText(DateTime expiresOn)
        {
            var cultureinfoShortPattern = SystemCulture.Current.DateTimeFormat.ShortDatePattern.Replace("/yyyy", "");
            var weekDay = expiresOn.Date.ToString("dddd", SystemCulture.Current);
            var expiresOnDate = expiresOn.Date.ToString(cultureinfoShortPattern);
            var expiresOnTime = expiresOn.TimeOfDay.ToShortTimeString();
            return Resources.GetString(Resource.String.home_zone_next_program_until).FormatMe(weekDay, expiresOnDate, expiresOnTime);
        }

        /// <summary>
        /// Hides the "until" line when the current slice has no end time. The smart check runs
        /// first and the plain-program check second, so when both flags are true the plain-program
        /// label wins. When neither is true the label keeps its previous text.
        /// </summary>
        private void _UpdateProgramTexts()
        {
            DateTime? until = m_viewModel.CurrentTimeProgSliceUntil.Value;
            if (until != null)
            {
                TxtActiveProgramUntil.Text = _PostponeUntilText(until.Value, m_viewModel.CurrentTimeProgSliceTemperature);
                TxtActiveProgramUntil.Visibility = ViewStates.Visible;
            }
            else
            {
                TxtActiveProgramUntil.Visibility = ViewStates.Gone;
            }

            if (m_viewModel.IsZoneProgramSmart)
            {
                TxtActiveProgram.Text = Resources.GetText(Resource.String.zone_plant_mode_heatingsmart);
            }
            if (m_viewModel.IsZoneProgram)
            {
                TxtActiveProgram.Text = m_viewModel.ZigbeeActive ? Resources.GetText(Resource.String.zone_plant_mode_active_zigbee): Resources.GetText(Resource.String.zone_plant_mode_heating);
            }
        }

        /// <summary>
        /// Delegates the loading overlay to LoadingActivity, passing the binding list along.
        /// </summary>
        private void _IsLoading(bool value)
        {
            LoadingActivity.ShowOrHide(Activity, value, m_bindingList);
        }

        /// <summary>
        /// A null temperature leaves the previous texts unchanged. Otherwise the value is formatted
        /// with no decimals and joined to the unit with a space, after a leading space.
        /// </summary>
        private void _OutsideTemperature(double? value)
        {
            const string format = "{0} {1}";
            if (value == null) return;

            TxtOutsideTemperatureCaption.Text = base.Resources.GetString(Resource.String.home_outdoor_temperature);
            TxtOutsideTemperature.Text = " " + format.FormatMe(
                TemperatureFormatter.FormatTemperature(value.Value,0),
                m_viewModel.UnitLabel.Value
            );
        }

        /// <summary>
        /// Starts from a fixed resource id that Clear, Clean and any value not listed keep. Each
        /// other weather value maps to its icon.
        /// </summary>
        private void _SetWeatherIcon(eWeather weater)
        {
            int id = 17301567;
            switch (weater)
            {
                case eWeather.Undercast:
                    id = Resource.Drawable.ic_weather_760_sunni_cloud;
                    break;
                case eWeather.Overcast:
                    id = Resource.Drawable.ic_weather_2170_cloudy;
                    break;
                case eWeather.AlternatingCloudsAndSun:
                case eWeather.MostlyCloudy:
                case eWeather.PartlySunnyCloudy:
                case eWeather.MostlySunnyCloudy:
                    id = Resource.Drawable.ic_weather_670_partly_sunny;
                    break;
                case eWeather.PartlyCloudy:
                case eWeather.PartCloudy:
                    id = Resource.Drawable.ic_weather_730_partly_sunny_rain;
                    break;
                case eWeather.Rain:
                case eWeather.MostlyCloudRain:
                    id = Resource.Drawable.ic_weather_810_rainy;
                    break;
                case eWeather.Sun:
                case eWeather.MostlySunnyClouds:
                    id = Resource.Drawable.ic_weather_380_sunny;
                    break;
                case eWeather.ThickClouds:
                case eWeather.MostlyClear:
                    id = Resource.Drawable.ic_weather_2530_very_cloudy;
                   break;
                case eWeather.PartlySunny:
                case eWeather.PartCloudNight:
                    id = Resource.Drawable.ic_weather_890_partly_cloudy;
                    break;
                case eWeather.Clear:
                case eWeather.Clean:
                    break;
            }
            ImgWeather.SetImageResource(id);
        }

        /// <summary>
        /// Shows a dialog for a proposed override unless a UI refresh is running, a dialog is
        /// already open, or the proposal is null. Database listening is paused while the dialog is
        /// open.
        /// </summary>
        private void _OnProposedZoneDerogaChanged()
        {
            if (m_bindingList.RefreshingUI)
            {
                return;
            }
            if (m_handlingProposedDeroga)
            {
                return;
            }

            var message = m_viewModel.ProposedZoneDeroga.Value;
            if (message == null) return;
            m_handlingProposedDeroga = true;
            m_viewModel.StopListeningDbEvents();
            var title = Resources.GetString(Resource.String.home_deroga_proposed_title);
            var body = Resources.GetString(Resource.String.home_deroga_proposed_body);
            var fragment = DerogaDialogFragment.NewIstance(title, body, m_viewModel.ProposedZoneDeroga.Value.ExpiresOn);
            fragment.Show(base.FragmentManager, "deroga_fragment");
            // On save the proposed temperature becomes the desired temperature, and SetDeroga runs
            // with the chosen minutes. The proposal is cleared 200 ms later; that null value
            // re-enters this method and returns at the null check.
            fragment.OnSave += async (o, args) =>
            {
                m_handlingProposedDeroga = false;
                var expiresOn = TimeSpan.FromMinutes(fragment.Arguments.GetInt(DerogaDialogFragment.BundleKeys.ExpiresOnResult));
                m_viewModel.DesiredTemp.Value = m_viewModel.ProposedZoneDeroga.Value.Temperature;
                m_viewModel.SetDeroga.Execute(expiresOn);
                await Task.Delay(200);
                m_viewModel.ProposedZoneDeroga.Value = null;
                m_viewModel.StartListeningDbEvents();
                m_bindingList.RefreshUI();
            };
            // The proposal is cleared while the guard is still set, so the resulting binding
            // callback returns early. Listening resumes only if the fragment is still started.
            fragment.Cancel += delegate
            {
                m_viewModel.ProposedZoneDeroga.Value = null;
                m_handlingProposedDeroga = false;
                if (m_stopped)
                {
                    return;
                }
                m_viewModel.StartListeningDbEvents();
                m_bindingList.RefreshUI();
            };
        }

     /// <summary>
     /// Shows the panel for the given type. Outside OnStart–OnStop, or when the type differs from
     /// the previous one, every panel is hidden and the active sheet is cleared before the new one
     /// is chosen.
     /// </summary>
     private void _ManageNotification(HomeViewModel.eNotificationType notificationType)
        {
            if (m_BottomSheetFilterEnabled && m_PrevBottomSheetType == notificationType)  return;

            m_PrevBottomSheetType = notificationType;

            m_notificationViews.ForEach(x =>  x.Visibility  = ViewStates.Gone);
            m_BottomSheetLytActive = null;

            // Plant preferences for the current gateway decide the starting height of each
            // bottom-sheet panel.
            var plantPreference = Database.Value.PlantPreferences.Get(AppState.Value.CurrentGatewayId);

            switch (notificationType)
            {
                // The sheet starts collapsed when the stored timestamp equals the current
                // low-pressure prediction's timestamp, and half-expanded for a new or unrecorded
                // prediction. It is made visible first because ChangeViewGroupHeight skips hidden
                // views.
                case HomeViewModel.eNotificationType.PressurePrediction:
                    LytPressurePredictionNotification.Visible(true);
                    m_BottomSheetLytActive = LytPressurePredictionNotification;
                    {
                        var ts = AppState.Value.HasLowPressurePrediction.Timestamp;
                        if (plantPreference.LastHasLowPressurePrediction.HasValue && ts == plantPreference.LastHasLowPressurePrediction)
                        {
                            ChangeViewGroupHeight(LytPressurePredictionNotification, NotificationStatus.Collapsed);
                        }
                        else
                        {
                            ChangeViewGroupHeight(LytPressurePredictionNotification, NotificationStatus.HalfExpanded);
                        }
                    }
                    break; 
                // The sheet starts collapsed when the stored pre-heating time equals
                // NextComfortTime, otherwise half-expanded.
                case HomeViewModel.eNotificationType.PreHeating:
                    LytPreHeatingNotification.Visible(true);
                    m_BottomSheetLytActive = LytPreHeatingNotification;
                    {
                        var nextComfortTime = m_viewModel.NextComfortTime.Value;
                        if (plantPreference.LastPreHeating.HasValue && nextComfortTime == plantPreference.LastPreHeating.Value)
                        {
                            ChangeViewGroupHeight(LytPreHeatingNotification, NotificationStatus.Collapsed);
                        }
                        else
                        {
                            ChangeViewGroupHeight(LytPreHeatingNotification, NotificationStatus.HalfExpanded);
                        }
                    }
                    break;
                // The body text is cleared, and the sheet opens half-expanded only when the
                // VirtZoneNoTempHalfExpanded preference is set, otherwise collapsed.
                case HomeViewModel.eNotificationType.VirtZoneNoTemp:
                    TxtVirtZoneNoTempNotificationBody.Text = string.Empty;
                    LytVirtZoneNoTempNotification.Visible(true);
                    m_BottomSheetLytActive = LytVirtZoneNoTempNotification;
                    ChangeViewGroupHeight(LytVirtZoneNoTempNotification, plantPreference.VirtZoneNoTempHalfExpanded? NotificationStatus.HalfExpanded : NotificationStatus.Collapsed);
                    break;
                case HomeViewModel.eNotificationType.ZoneOff:
                    LytZoneOffNotifications.Visibility = ViewStates.Visible;
                    break;

                // With Zigbee active the panel shows the communication name, and the activate
                // button and description are hidden. Otherwise the plant-program name, description
                // and button are shown.
                case HomeViewModel.eNotificationType.TurnOnProgram:
                    LytTurnOnProgramNotifications.Visible(true);
                    if (m_viewModel.ZigbeeActive)
                    {
                        BtnActivateProgram.VisibleOrGone(false);
                        View.FindViewById<TextView>(Resource.Id.TxtProgramNotificationName).Text =
                            GetString(Resource.String.home_thermo_comunication_active_name);
                        View.FindViewById<TextView>(Resource.Id.TxtProgramNotificationDescription).VisibleOrGone(false);
                    }
                    else
                    {
                        BtnActivateProgram.VisibleOrGone(true);
                        View.FindViewById<TextView>(Resource.Id.TxtProgramNotificationName).Text = GetString(Resource.String.home_turn_on_plant_pName);
                        View.FindViewById<TextView>(Resource.Id.TxtProgramNotificationDescription).VisibleOrGone(true);
                        View.FindViewById<TextView>(Resource.Id.TxtProgramNotificationDescription).Text = GetString(Resource.String.zone_plant_turn_on_program_description);
                    }
                    break;

                // Both program kinds share one panel, and the edit button appears only without
                // Zigbee.
                case HomeViewModel.eNotificationType.Program:
                case HomeViewModel.eNotificationType.ProgramSmart:
                    LytProgramNotifications.Visible(true);
                    BtnEditProgram.VisibleOrGone(!m_viewModel.ZigbeeActive);
                    break;

                case HomeViewModel.eNotificationType.Deroga:
                    LytDerogaNotifications.Visibility = ViewStates.Visible;
                    break;
                case HomeViewModel.eNotificationType.Holiday:
                    LytHolidayNotifications.Visibility = ViewStates.Visible;
                    break;
                // Shows "<fault code> - <description>". Without an error no panel becomes visible,
                // and the container ends up invisible.
                case HomeViewModel.eNotificationType.Error:
                    var error = m_viewModel.NotBlockingError.Value;
                    if (error == null) break;
                    var message = "{0} - {1}".FormatMe(error.FaultCode, error.ErrorDescription);
                    TxtErrorDescription.Text = message;
                    LytErrorNotifications.Visibility = ViewStates.Visible;
                    break;
                case HomeViewModel.eNotificationType.Off:
                    TxtTurnOnPlantTitle.Text = Resources.GetString(Resource.String.zone_plant_turn_off_description);
                    TxtTurnOnPlant.Text = Resources.GetString(Resource.String.zone_plant_turn_on_description);
                    LytTurnOnNotifications.Visibility = ViewStates.Visible;
                    break;
                case HomeViewModel.eNotificationType.Summer:
                    TxtTurnOnPlantTitle.Text = Resources.GetString(Resource.String.zone_plant_turn_off_description_manual);
                    TxtTurnOnPlant.Text = Resources.GetString(Resource.String.zone_plant_turn_on_description);
                    LytTurnOnNotifications.Visibility = ViewStates.Visible;
                    break;
                case HomeViewModel.eNotificationType.FirstOfMonthReport:
                    TxtLookMonthConsumptionDescription.Text = Resources.GetString(Resource.String.home_look_monthly_report_message).FormatMe(m_viewModel.MonthReport.Value);
                    LytFirstMonthConsumptionNotification.Visibility = ViewStates.Visible;
                    break;
                case HomeViewModel.eNotificationType.NoRoomSensor:
                    LytNoRoomSensorNotification.Visibility = ViewStates.Visible;
                    break;
                case HomeViewModel.eNotificationType.RemoteControlActive:
                    LytRemoteControlActive.Visible(true);
                    break;
                case HomeViewModel.eNotificationType.RemoteControlPending:
                    LytRemoteControlPending.Visible(true);
                    break;
                case HomeViewModel.eNotificationType.FireplaceActive:
                    LytFireplaceNotifications.Visible(true);
                    break;
                case HomeViewModel.eNotificationType.ReducedControlCapability:
                    LytReducedControlCapability.Visible(true);
                    break;
                // None shows no panel. Any other unlisted value throws
                // ArgumentOutOfRangeException.
                case HomeViewModel.eNotificationType.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
            }

            // The container becomes Invisible, which keeps its layout space, unless at least one
            // panel ended up visible.
            LytNotificationsConteiner.Visibility = ViewStates.Invisible;

            m_notificationViews.ForEach(x =>
            {
                if (x.Visibility == ViewStates.Visible)
                    LytNotificationsConteiner.Visibility = ViewStates.Visible;
            });
        }

     /// <summary>
     /// Shows the time left until the next comfort time in plant-local time. On the same day of
     /// year it is the plain difference: 06:15 to 08:00 gives 01:45. On another day it adds the
     /// time left until midnight to the target time of day: 22:30 to 06:15 gives 1:30 + 6:15 =
     /// 07:45.
     /// </summary>
     private void _ChangeConfortTime(DateTime nextComfortTime)
     {
            var plantLocalTime = m_viewModel.PlantLocalTime();

            var timeSpan = new TimeSpan();
            if (plantLocalTime.DayOfYear == nextComfortTime.DayOfYear)
            {
                timeSpan = nextComfortTime.TimeOfDay.Subtract(plantLocalTime.TimeOfDay);
            }
            else
            {
                // Today + next program time
                var timeRemaining = new TimeSpan(24, 0, 0);
                timeRemaining = timeRemaining.Subtract(plantLocalTime.TimeOfDay);
                timeSpan = timeRemaining.Add(nextComfortTime.TimeOfDay);
            }

            // The "hh\:mm" format prints only the hours and minutes components of the span.
            TxtPreHeatingSubtitle.Text = Resources.GetString(Resource.String.zone_plant_turn_on_program_description_retro_time).FormatMe(timeSpan.ToString("hh\\:mm"));
        }

        /// <summary>
        /// Model changes may arrive off the UI thread and are forwarded to the bindings on it. If
        /// the fragment has no activity the change is dropped.
        /// </summary>
        public void OnPropertyChanged(VwModel sender, string propertyName)
     {
            base.Activity?.RunOnUiThreadIfRequired(() => { m_bindingList.PropagateModelChangesToUI(sender, propertyName); });
      }

        /// <summary>
        /// If the view model does not exist yet, only the request is remembered in
        /// m_delayedActivation.
        /// </summary>
        void ITabContent.Activate()
        {
            if (m_viewModel == null)
            {
                m_delayedActivation = true;
                return;
            }
            m_viewModel.IsActive.Value = true;
        }

        /// <summary>
        /// Clears a remembered activation if the view model does not exist yet, otherwise marks the
        /// view model inactive.
        /// </summary>
        void ITabContent.Deactivate()
        {
            if (m_viewModel == null)
            {
                m_delayedActivation = false;
                return;
            }
            m_viewModel.IsActive.Value = false;
        }

        /// <summary>
        /// Returns screen points for the tutorial overlay, keyed by ePoi as the tutorial expects.
        /// </summary>
        public Dictionary<ePoi, Coords> Pois()
        {
            var pois = new Dictionary<ePoi, Coords>();

            //Tap zone tutorial
            int imageResId = Resource.Id.ImgThermostat;
            // The point lies three quarters down the thermostat image, using its Height despite
            // the variable name: a top of 300 and a height of 200 give y 450.
            var heatingPower = View.FindViewById<ImageView>(imageResId);
            var xy = new int[2];
            heatingPower.GetLocationOnScreen(xy);
            var width = heatingPower.Height;
            pois.Add(ePoi.VALVE, new Coords(0, xy[1] + (int)(width * 0.75)));

            //Select plant mode
            var xZoneMode = ((View.Width / 2.0) - _State.MaxRadAvaible);
            pois.Add(ePoi.RETURN, new Coords((int)xZoneMode, 0));

            //Tap to add extra boiler program 
            var y = (View.Height / 2) ;
            var x = View.Width / 2;
            pois.Add(ePoi.SOLAR, new Coords(x, y));

            //Your first floor
            LytFireplace.GetLocationOnScreen(xy);
            var firePlaceBtnCoords = new Coords(xy[0], xy[1] + LytFireplace.Height);
            pois.Add(ePoi.MODULE, firePlaceBtnCoords);

            return pois;
        }

        public void EnterTutorialMode()
        {
            m_viewModel.EnterTutorialMode();
        }

        public void ExitTutorialMode()
        {
            m_viewModel.ExitTutorialMode();
        }

        /// <summary>
        /// Records the status, then applies the matching height only when both reference heights
        /// are measured and the panel is visible. With a 1000 px fragment and a 120 px empty
        /// notification, Collapsed, HalfExpanded and Expanded give 120, 400 and 1000 px.
        /// </summary>
        protected void ChangeViewGroupHeight(ViewGroup viewGroup, NotificationStatus notificationStatus)
        {
            if (m_fragmentHeight == 0)
            {
                m_fragmentHeight = LytMain.MeasuredHeight;
            }

            if (m_notificationHeight == 0)
            {
                m_notificationHeight = LytEmptyNotification.MeasuredHeight;
            }

            // The status is stored before the early returns, so a status chosen before layout can
            // be applied later by GlobalLayout.
            m_notification_mode_status[viewGroup.Id] = notificationStatus;

            if (m_notificationHeight == 0 || m_fragmentHeight == 0)
            {
                return;
            }

            if (viewGroup.Visibility != ViewStates.Visible)
            {
                return;
            }


            var height = m_notificationHeight;
            switch (notificationStatus)
            {
                case NotificationStatus.HalfExpanded:
                    height = (int)(m_fragmentHeight / HALF_EXPANDED_FRACTION);

                    break;
                case NotificationStatus.Expanded:
                    height = (int)m_fragmentHeight;
                    break;
            }
            var layoutParams = viewGroup.LayoutParameters;
            layoutParams.Height = height;
            viewGroup.LayoutParameters = layoutParams;
            // Updates the panel's inner views for the new status. It then requests layout and
            // starts an AutoTransition on LytMain, so the next layout pass animates the size
            // change.
            ViewGroupHeightChanged(viewGroup.Id,notificationStatus);
            LytMain.RequestLayout();
            var autoTransition = new AutoTransition();
            TransitionManager.BeginDelayedTransition(LytMain, autoTransition);
        }

        /// <summary>
        /// Shows more of a sheet's content as it grows: subtitle from half-expanded, and image,
        /// body and buttons only when expanded. The virtual-zone body stays hidden in every state.
        /// Subclasses may override this.
        /// </summary>
        protected virtual void ViewGroupHeightChanged(int id, NotificationStatus notificationStatus)
        {
            if (id == LytPreHeatingNotification.Id)
            {
                switch (notificationStatus)
                {
                    case NotificationStatus.Collapsed:
                        TxtOptimusStartNotificationSubtile.Visibility = ViewStates.Gone;
                        TxtPreHeatingBody.Visibility = ViewStates.Gone;
                        ImgOptimumStartNotification.Visibility = ViewStates.Gone;
                        BtnCheckTempProg.Visibility = ViewStates.Gone;
                        break;
                    case NotificationStatus.HalfExpanded:
                        TxtOptimusStartNotificationSubtile.Visibility = ViewStates.Visible;
                        TxtPreHeatingBody.Visibility = ViewStates.Gone;
                        ImgOptimumStartNotification.Visibility = ViewStates.Gone;
                        BtnCheckTempProg.Visibility = ViewStates.Gone;
                        break;
                    case NotificationStatus.Expanded:
                        TxtOptimusStartNotificationSubtile.Visibility = ViewStates.Visible;
                        ImgOptimumStartNotification.Visibility = ViewStates.Visible;
                        BtnCheckTempProg.Visibility = ViewStates.Visible;
                        TxtPreHeatingBody.Visibility = ViewStates.Visible;
                        break;
                }
            }

            if (id == LytPressurePredictionNotification.Id)
            {
                switch (notificationStatus)
                {
                    case NotificationStatus.Collapsed:
                        ImgPressurePrediction.VisibleOrGone(false);
                        TxtPressurePredictionSubtile.VisibleOrGone(false);
                        TxtPressurePredictionBody.VisibleOrGone(false);
                        LytPressurePoweredByAI.VisibleOrGone(false);
                        BtnPressurePredictionSelfService.VisibleOrGone(false);
                        BtnContactAssistance.VisibleOrGone(false);
                        break;
                    case NotificationStatus.HalfExpanded:
                        ImgPressurePrediction.VisibleOrGone(true);
                        TxtPressurePredictionSubtile.VisibleOrGone(true);
                        TxtPressurePredictionBody.VisibleOrGone(false);
                        LytPressurePoweredByAI.VisibleOrGone(false);
                        BtnPressurePredictionSelfService.VisibleOrGone(false);
                        BtnContactAssistance.VisibleOrGone(false);
                        break;
                    case NotificationStatus.Expanded:
                        ImgPressurePrediction.VisibleOrGone(true);
                        TxtPressurePredictionSubtile.VisibleOrGone(true);
                        TxtPressurePredictionBody.VisibleOrGone(true);
                        LytPressurePoweredByAI.VisibleOrGone(true);
                        BtnPressurePredictionSelfService.VisibleOrGone(true);
                        BtnContactAssistance.VisibleOrGone(true);
                        break;
                }
            }

            if (id == LytVirtZoneNoTempNotification.Id)
            {
                switch (notificationStatus)
                {
                    case NotificationStatus.Collapsed:
                        TxtVirtZoneNoTempNotificationSubtitle.Visibility = ViewStates.Gone;
                        TxtVirtZoneNoTempNotificationBody.Visibility = ViewStates.Gone;
                        ImgVirtZoneNoTempNotification.Visibility = ViewStates.Gone;
                        BtnVirtZoneNoTempLearnMore.Visibility = ViewStates.Gone;
                        BtnVirtZoneNoTempDontShow.Visibility = ViewStates.Gone;
                        break;
                    case NotificationStatus.HalfExpanded:
                        TxtVirtZoneNoTempNotificationSubtitle.Visibility = ViewStates.Visible;
                        TxtVirtZoneNoTempNotificationBody.Visibility = ViewStates.Gone;
                        ImgVirtZoneNoTempNotification.Visibility = ViewStates.Gone;
                        BtnVirtZoneNoTempLearnMore.Visibility = ViewStates.Gone;
                        BtnVirtZoneNoTempDontShow.Visibility = ViewStates.Gone;
                        break;
                    case NotificationStatus.Expanded:
                        TxtVirtZoneNoTempNotificationSubtitle.Visibility = ViewStates.Visible;
                        TxtVirtZoneNoTempNotificationBody.Visibility = ViewStates.Gone;
                        ImgVirtZoneNoTempNotification.Visibility = ViewStates.Visible;
                        BtnVirtZoneNoTempLearnMore.Visibility = ViewStates.Visible;
                        BtnVirtZoneNoTempDontShow.Visibility = ViewStates.Visible;
                        break;
                }
            }
        }

        /// <summary>
        /// Any motion event from HomeActivity outside the notification container's visible
        /// rectangle collapses the active sheet. Before collapsing it records in plant preferences
        /// what the user has seen.
        /// </summary>
        private void HomeZoneFragment_TouchEvent(object sender, MotionEvent e)
        {
            if (m_BottomSheetLytActive != null && LytNotificationsConteiner != null)
            {
                var bounds = new Rect();
                LytNotificationsConteiner.GetGlobalVisibleRect(bounds);
                if (!bounds.Contains((int)e.GetX(), (int)e.GetY()))
                {
                    var plantPreference = Database.Value.PlantPreferences.Get(AppState.Value.CurrentGatewayId);
                    if (m_BottomSheetLytActive.Id == LytPreHeatingNotification.Id)
                    {
                        // Storing the current NextComfortTime makes this pre-heating notice start
                        // collapsed the next time _ManageNotification shows it.
                        plantPreference.LastPreHeating = m_viewModel.NextComfortTime.Value;
                        Database.Value.PlantPreferences.AddOrUpdate(plantPreference);
                    }
                    if (m_BottomSheetLytActive.Id == LytPressurePredictionNotification.Id)
                    {
                        // The prediction timestamp is stored only when a prediction object exists.
                        if(AppState.Value.HasLowPressurePrediction != null)
                        { 
                            plantPreference.LastPressurePrediction = AppState.Value.HasLowPressurePrediction.Timestamp;
                            Database.Value.PlantPreferences.AddOrUpdate(plantPreference);
                        }
                    }

                    if (m_BottomSheetLytActive.Id == LytVirtZoneNoTempNotification.Id)
                    {
                        // After the user has dismissed it once, the virtual-zone sheet opens
                        // half-expanded on later displays.
                        plantPreference.VirtZoneNoTempHalfExpanded = true;
                        Database.Value.PlantPreferences.AddOrUpdate(plantPreference);
                    }
                    ChangeViewGroupHeight(m_BottomSheetLytActive, NotificationStatus.Collapsed);
                }
            }
        }

        /// <summary>
        /// Runs on the first global layout only, guarded by the lock and m_init, and then
        /// unsubscribes itself. If the active sheet is the first visible panel, its stored status
        /// is re-applied now that heights can be measured.
        /// </summary>
        private void ViewTreeObserver_GlobalLayout(object sender, EventArgs e)
        {
            lock (ViewTreeObserverLocker)
            {
                if (m_init)
                {
                    return;
                }

                m_init = true;
                LytMain.ViewTreeObserver.GlobalLayout -= ViewTreeObserver_GlobalLayout;
            }

            if (m_BottomSheetLytActive == null)
            {
                return;
            }

            var notificationActive = m_notificationViews.FirstOrDefault(x => x.Visibility == ViewStates.Visible);
            if (notificationActive == null)
            {
                return;
            }

            if (notificationActive.Id != m_BottomSheetLytActive.Id)
            {
                return;
            }

            ChangeViewGroupHeight(notificationActive, m_notification_mode_status[notificationActive.Id]);
        }

        /// <summary>
        /// Drag handling for the sheet bars. It returns true to consume each event. With no active
        /// sheet the event is consumed without any effect.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            var view = m_BottomSheetLytActive;
            if (view == null)
            {
                return true;
            }

            switch (e.Action)
            {
                case MotionEventActions.Down:

                    deltaY = e.RawY;
                    break;
                // The sheet height follows the finger's distance from the bottom of the window,
                // clamped between the collapsed and full heights. A 2000 px window with RawY 1400
                // gives 600 px, while RawY 500 gives 1500, clamped to a 1000 px fragment.
                case MotionEventActions.Move:
                    if (m_fragmentHeight == 0)
                    {
                        m_fragmentHeight = LytMain.MeasuredHeight;
                    }

                    if (m_notificationHeight == 0)
                    {
                        m_notificationHeight = LytEmptyNotification.MeasuredHeight;
                    }

                    // Until the collapsed height is known, Move events are not consumed and the
                    // sheet keeps its size.
                    if (m_notificationHeight == 0)
                    {
                        return false;
                    }
                        
                    var screenHeight = Activity.Window.DecorView.MeasuredHeight;
                    var reverseEventRawY = screenHeight - e.RawY;
                    var _desiredHeight = (int)(Math.Min(m_fragmentHeight, reverseEventRawY));
                    _desiredHeight = Math.Max(m_notificationHeight, _desiredHeight);
                    var layoutParams = view.LayoutParameters;
                    layoutParams.Height = _desiredHeight;
                    view.LayoutParameters = layoutParams;
                    // A zero-duration animation applies the new size immediately.
                    view.Animate().SetDuration(0).SetInterpolator(new AccelerateInterpolator()).Start();
                    break;
                case MotionEventActions.Up:
                 
                    // On release the sheet snaps to a state. halfFraction is always 0.4, the
                    // current height is a fraction of the fragment height, and a larger RawY than
                    // at Down counts as a downward swipe.
                    var swipeDown = (e.RawY - deltaY) > 0;
                    var currentHeigth = view.LayoutParameters.Height / m_fragmentHeight;
                    var halfFraction = (m_fragmentHeight / HALF_EXPANDED_FRACTION) / m_fragmentHeight;

                    // Swiping down below 0.8 snaps to half-expanded above 0.3 and to collapsed at
                    // 0.3 or less. At 0.8 or more the stored status is restored: 0.5 gives
                    // HalfExpanded and 0.25 gives Collapsed.
                    if (swipeDown)
                    {
                        if (currentHeigth < 0.8 && currentHeigth > halfFraction - 0.1)
                        {
                            ChangeViewGroupHeight(view, NotificationStatus.HalfExpanded);
                        }
                        else if (currentHeigth < 0.8 && currentHeigth <= halfFraction - 0.1)
                        {
                            ChangeViewGroupHeight(view, NotificationStatus.Collapsed);
                        }
                        else
                        {  
                            ChangeViewGroupHeight(view, m_notification_mode_status[view.Id]);
                        }
                    }
                    else
                    {
                        if (currentHeigth > 0.2 && currentHeigth < halfFraction + 0.2)
                        {
                            ChangeViewGroupHeight(view, NotificationStatus.HalfExpanded);
                        }
                        else if(currentHeigth > 0.2 && currentHeigth > halfFraction + 0.2)
                        {
                            ChangeViewGroupHeight(view, NotificationStatus.Expanded);
                        }
                        else
                        {
                            ChangeViewGroupHeight(view, m_notification_mode_status[view.Id]);
                        }
                    }
                    break;
            }

            return true;
        }
    }
}
