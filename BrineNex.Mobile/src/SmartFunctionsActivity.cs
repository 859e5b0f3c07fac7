/*
 * Drives the smart-functions dashboard for the lowest-numbered zone of the current gateway. A
 * SmartFunctionsViewModel holds the state, and a binding list maps each of its properties to an
 * update method that sets card visibility, state text, colours or popups. The view model reports
 * changes through OnPropertyChanged, which reapplies the matching bindings on the UI thread.
 * Database listening runs only between OnStart and OnStop, and OnStart also refreshes every
 * binding so the screen shows current values. The cards open a shared settings activity, each with
 * its own function type.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Core.Content;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Dtos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

using UIActLite = UtilsLite.Droid.ActivityHelper;
using UIView    = UtilsLite.Droid.ViewHelper;
using UIAction  = System.Action;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SmartFunctionsActivity : ActivityWithDrawerBase, IPropertyChangedListener
    {
        /// <summary>
        /// The smallest zone number of the current gateway; it is used both to build the view model
        /// and to look up the zone for the geofencing state.
        /// </summary>
        private       int                         zoneNumber;
        private       SmartFunctionsViewModel     m_viewModel;
        /// <summary>
        /// Maps view-model properties to UI actions; RefreshUI and PropagateModelChangesToUI invoke
        /// those actions.
        /// </summary>
        protected     UIBindingList<SmartFunctionsViewModel> m_bindingList;

        /// <summary>
        /// Resolved once in _Initialize. CardScheduled backs the pre-heating panel when the zone
        /// mode is Off, and BodyActive colours any state shown as Active.
        /// </summary>
        private       Android.Graphics.Color      CardScheduled;
        private       Android.Graphics.Color      CardNotScheduled;
        private       Android.Graphics.Color      BodyActive;
        private       Android.Graphics.Color      BodyColor;

        private CardView                          cardPreHeating;
        private CardView                          cardOptimumStart;
        private CardView                          cardSmartScheduling;
        private CardView                          cardGeofencing;

        private LinearLayout                      lytMain;
        private LinearLayout                      lytPreHeatingMode;
        private LinearLayout                      lytPreHeatingInfo;
        private LinearLayout                      lytOptimumStart;
        private LinearLayout                      lytSmartScheduling;
        private LinearLayout                      lytGeofencing;
        private LinearLayout                      lytBlackOverlay;

        private TextView                          txtPreHeatingModeTitle;
        private TextView                          txtPreHeatingMode;
        private TextView                          txtPreHeatingModeSubtitle;
        private TextView                          txtPreHeatingModeDesc1;
        private TextView                          txtPreHeatingModeDesc2;
        private TextView                          txtPreHeatingModeDesc3;
        private TextView                          txtPreHeatingState;
        private TextView                          txtSmartSchedulingState;
        private TextView                          txtGeofencingState;

        private Button                            btnShowHidePreHeatingInfo;

        public override string   ScreenName                 { get { return ScreenClassName._.SmartFunctions; } }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The layout must be set before _Initialize, because _Initialize looks up every view
            // by id.
            SetContentView(Resource.Layout.SmartFunctionsActivity);
            _SetToolbarWithDrawer();
            _SetAndShowToolbarTitle(Application.Context.Resources.GetString(Resource.String.menu_smart_function_title));
            _Initialize();
        }

        public static async void StartMe(Activity context, string gatewayId)
        {
            // Each failed check reports its own id; the gatewayId argument is validated but is not
            // passed on to the activity.
            Check.That<PreCondition>().WithId("191010103229").IsNotNull(context)
                 .WithId("191010103246").IsNotNullOrEmpty(gatewayId);

            var intent = new Intent(context, typeof(SmartFunctionsActivity));
            context.StartActivity(intent);
        }

        protected override void OnStart()
        {
            // Resets the pre-heating info panel to collapsed every time the screen becomes visible
            // again.
            btnShowHidePreHeatingInfo.Text = "+";
            lytPreHeatingInfo.Visibility   = ViewStates.Gone;
            base.OnStart();

            // Listening starts before the refresh, so later database changes reach the UI after
            // the current values have been pushed.
            m_viewModel.StartListeningDbEvents();

            // Runs every binding action with the current view-model values, including those that
            // changed while the screen was stopped.
            m_bindingList.RefreshUI();
        }

        protected override void OnStop()
        {
            base.OnStop();

            // Stops database events while the screen is not visible; OnStart restarts them.
            m_viewModel.StopListeningDbEvents();
        }


        private void _Initialize()
        {
            var _gatewayId = AppState._.CurrentGatewayId;
            // Takes the minimum zone number of the current gateway; for example, zones 3, 1 and 2
            // give 1.
            zoneNumber     = Database._.Zones.Where(_gatewayId).Select(x => x.ZoneNumber).Min();

            m_viewModel    = new SmartFunctionsViewModel(zoneNumber);
            // The binding list reports back to this activity, which acts as the
            // IPropertyChangedListener.
            m_bindingList  = m_viewModel.BindingList(this);
                            
            CardScheduled         = new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.colorAccent));
            CardNotScheduled      = new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.colorLightBackground));
            BodyActive            = new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.colorPrimaryDark));
            BodyColor             = new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.colorBodyBackground));

            cardPreHeating        = FindViewById<CardView>(Resource.Id.cardPreHeating);
            cardOptimumStart      = FindViewById<CardView>(Resource.Id.cardOptimumStart);
            cardSmartScheduling   = FindViewById<CardView>(Resource.Id.cardSmartScheduling);
            cardGeofencing        = FindViewById<CardView>(Resource.Id.cardGeofencing);

            lytMain               = FindViewById<LinearLayout>(Resource.Id.lytMain);
            lytPreHeatingMode     = FindViewById<LinearLayout>(Resource.Id.lytPreHeatingMode);
            lytPreHeatingInfo     = FindViewById<LinearLayout>(Resource.Id.lytPreHeatingInfo);
            lytOptimumStart       = FindViewById<LinearLayout>(Resource.Id.lytOptimumStart);
            lytSmartScheduling    = FindViewById<LinearLayout>(Resource.Id.lytSmartScheduling);
            lytGeofencing         = FindViewById<LinearLayout>(Resource.Id.lytGeofencing);
            lytBlackOverlay       = FindViewById<LinearLayout>(Resource.Id.lytBlackOverlay);

            lytOptimumStart.Click    += LytOptimumStart_Click;
            lytSmartScheduling.Click += LytSmartScheduling_Click;
            lytGeofencing.Click      += LytGeofencing_Click;
            // The empty handler makes the overlay clickable, so taps landing on it are consumed
            // instead of falling through to the views behind it.
            lytBlackOverlay.Click    += (s, e) => { };

            txtPreHeatingModeTitle    = FindViewById<TextView>(Resource.Id.txtPreHeatingModeTitle);
            txtPreHeatingMode         = FindViewById<TextView>(Resource.Id.txtPreHeatingMode);
            txtPreHeatingModeSubtitle = FindViewById<TextView>(Resource.Id.txtPreHeatingModeSubtitle);
            txtPreHeatingModeDesc1    = FindViewById<TextView>(Resource.Id.txtPreHeatingModeDesc1);
            txtPreHeatingModeDesc2    = FindViewById<TextView>(Resource.Id.txtPreHeatingModeDesc2);
            txtPreHeatingModeDesc3    = FindViewById<TextView>(Resource.Id.txtPreHeatingModeDesc3);
            txtPreHeatingState        = FindViewById<TextView>(Resource.Id.txtPreHeatingState);
            txtSmartSchedulingState   = FindViewById<TextView>(Resource.Id.txtSmartSchedulingState);
            txtGeofencingState        = FindViewById<TextView>(Resource.Id.txtGeofencingState);

            txtPreHeatingModeTitle.Text = GetString(Resource.String.PreHeatingActive) + ": ";

            btnShowHidePreHeatingInfo        = FindViewById<Button>(Resource.Id.btnShowHidePreHeatingInfo);
            btnShowHidePreHeatingInfo.Click += BtnShowHidePreHeatingInfo_Click;

            // Each binding pairs a view-model property with the method that applies its value to
            // the views.
            m_bindingList.Binding(x => x.ZoneMode)
                         .ToUIElement(action: _UpdateZoneMode)
                         .Add();

            m_bindingList.Binding(x => x.OptimumStartVisible)
                         .ToUIElement(action: _UpdateOptimumStartVisible)
                         .Add();

            m_bindingList.Binding(x => x.PreHeatingState)
                         .ToUIElement(action: _UpdatePreHeatingState)
                         .Add();

            m_bindingList.Binding(x => x.SmartSchedulingVisible)
                         .ToUIElement(action: _UpdateSmartSchedulingVisible)
                         .Add();

            m_bindingList.Binding(x => x.SmartSchedulingState)
                         .ToUIElement(action: _UpdateSmartSchedulingState)
                         .Add();

            m_bindingList.Binding(x => x.ShowBlackOverlay)
                         .ToUIElement(action: v => lytBlackOverlay.VisibleOrGone(v))
                         .Add();

            // Local flag captured by the closure below. It keeps repeated true values of
            // ShowExpCustomLog from stacking more popups while one is already open.
            var ShowingExpCustomLog = false;

            m_bindingList.Binding(x => x.ShowExpCustomLog)
                         .ToUIElement(action: v =>
            {
                if (v && !ShowingExpCustomLog)
                {
                    ShowingExpCustomLog = true;
                    MessageBox._.ShowInfo(this, GetString(Resource.String.popup_Info), GetString(Resource.String.new_end_date_custom_smartFunction_popup), GetString(Resource.String.OkCaption), () =>
                    {
                        // Confirming the popup notifies the view model and then clears the flag,
                        // so a later expiration can show the popup again.
                        m_viewModel.CustomLogExpirationClosed.Execute();
                        ShowingExpCustomLog = false;
                    });
                }
            }).Add();
        }

        /// <summary>
        /// Maps the pre-heating state to its label. Only Active uses the highlight colour, and any
        /// unlisted value leaves the text unchanged.
        /// </summary>
        private void _UpdatePreHeatingState(SmartFunctionsViewModel.eSmartFunctionState obj)
        {
            switch (obj)
            {
                case SmartFunctionsViewModel.eSmartFunctionState.Disabled:
                    txtPreHeatingState.Text = GetString(Resource.String.SmartFunction_Off);
                    txtPreHeatingState.SetTextColor(BodyColor);
                    break;
                case SmartFunctionsViewModel.eSmartFunctionState.Enabled:
                    txtPreHeatingState.Text = GetString(Resource.String.SmartFunction_On);
                    txtPreHeatingState.SetTextColor(BodyColor);
                    break;
                case SmartFunctionsViewModel.eSmartFunctionState.Active:
                    txtPreHeatingState.Text = GetString(Resource.String.SmartFunction_Active);
                    txtPreHeatingState.SetTextColor(BodyActive);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the pre-heating panel from the zone mode and also recomputes the geofencing label,
        /// which has no binding of its own and is refreshed only when ZoneMode is applied.
        /// </summary>
        private void _UpdateZoneMode(eZoneMode _zoneMode)
        {
            // Any mode other than Off or Manual counts as "not scheduled" and shows the subtitle.
            if (_zoneMode != eZoneMode.Off && _zoneMode != eZoneMode.Manual)
            {
                lytPreHeatingMode.SetBackgroundColor(CardNotScheduled);
                txtPreHeatingMode.Text = GetString(Resource.String.smart_function_pre_heating_not_scheduled);
                txtPreHeatingModeSubtitle.Visibility = ViewStates.Visible;
            }
            else if (_zoneMode == eZoneMode.Manual)
            {
                lytPreHeatingMode.SetBackgroundColor(CardNotScheduled);
                txtPreHeatingMode.Text = GetString(Resource.String.offline_mode_disconnected);
                txtPreHeatingModeSubtitle.Visibility = ViewStates.Visible;
            }
            else if (_zoneMode == eZoneMode.Off)
            {
                // Off is the only mode that uses the scheduled card colour, and the only one that
                // hides the subtitle.
                lytPreHeatingMode.SetBackgroundColor(CardScheduled);
                txtPreHeatingMode.Text = GetString(Resource.String.smart_function_pre_heating_OFF_scheduled);
                txtPreHeatingModeSubtitle.Visibility = ViewStates.Gone;
            }

            // The geofencing label is computed only when the smart-scheduling and geofencing cards
            // are shown.
            if (m_viewModel.SmartSchedulingVisible)
            {
                var zone         = Database._.Zones.Get(AppState._.CurrentGatewayId, zoneNumber);
                var geoEnabled   = zone.GeofenceDerogaEnabled;
                // Geofencing is on for the gateway when its id is in the preferences'
                // PlantsWithGeofencing list.
                var gatewayGeoOn = Database._.Preferences.GetDefault().PlantsWithGeofencing.Contains(AppState._.CurrentGatewayId);

                // Active requires all three conditions: zone mode Off, geofence derogation enabled
                // on the zone, and geofencing turned on for the gateway.
                if (_zoneMode == eZoneMode.Off && geoEnabled && gatewayGeoOn)
                {
                    txtGeofencingState.Text = GetString(Resource.String.SmartFunction_Active);
                    txtGeofencingState.SetTextColor(BodyActive);
                }
                else if (geoEnabled || (_zoneMode != eZoneMode.Off && geoEnabled))
                {
                    txtGeofencingState.Text = GetString(Resource.String.SmartFunction_On);
                    txtGeofencingState.SetTextColor(BodyColor);
                }
                else
                {
                    txtGeofencingState.Text = GetString(Resource.String.SmartFunction_Off);
                    txtGeofencingState.SetTextColor(BodyColor);
                }
            }
        }

        private void _UpdateOptimumStartVisible(bool visible)
        {
            cardOptimumStart.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// A single view-model flag shows or hides both the smart-scheduling card and the
        /// geofencing card.
        /// </summary>
        private void _UpdateSmartSchedulingVisible(bool visible)
        {
            cardSmartScheduling.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            cardGeofencing.Visibility      = visible ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Same mapping as _UpdatePreHeatingState, applied to the smart-scheduling label.
        /// </summary>
        private void _UpdateSmartSchedulingState(SmartFunctionsViewModel.eSmartFunctionState obj)
        {
            switch (obj)
            {
                case SmartFunctionsViewModel.eSmartFunctionState.Disabled:
                    txtSmartSchedulingState.Text = GetString(Resource.String.SmartFunction_Off);
                    txtSmartSchedulingState.SetTextColor(BodyColor);
                    break;
                case SmartFunctionsViewModel.eSmartFunctionState.Enabled:
                    txtSmartSchedulingState.Text = GetString(Resource.String.SmartFunction_On);
                    txtSmartSchedulingState.SetTextColor(BodyColor);
                    break;
                case SmartFunctionsViewModel.eSmartFunctionState.Active:
                    txtSmartSchedulingState.Text = GetString(Resource.String.SmartFunction_Active);
                    txtSmartSchedulingState.SetTextColor(BodyActive);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each card click opens the shared settings activity with the matching smart-function
        /// type.
        /// </summary>
        private void LytOptimumStart_Click(object sender, EventArgs e)
        {
            SmartFunctionBaseSettingActivity.StartMe(this,SmartFunctionBaseSettingActivity.eSmartFunctionType.OptimumStart);
        }

        private void LytSmartScheduling_Click(object sender, EventArgs e)
        {
            SmartFunctionBaseSettingActivity.StartMe(this, SmartFunctionBaseSettingActivity.eSmartFunctionType.SmartScheduling);
        }

        private void LytGeofencing_Click(object sender, EventArgs e)
        {
            SmartFunctionBaseSettingActivity.StartMe(this, SmartFunctionBaseSettingActivity.eSmartFunctionType.Geofencing);
        }

        /// <summary>
        /// Toggles the info panel, with the button text showing "+" when collapsed and "-" when
        /// expanded.
        /// </summary>
        private void BtnShowHidePreHeatingInfo_Click(object sender, EventArgs e)
        {
            if (lytPreHeatingInfo.Visibility == ViewStates.Visible)
            {
                btnShowHidePreHeatingInfo.Text = "+";
                lytPreHeatingInfo.Visibility   = ViewStates.Gone;
            }
            else
            {
                btnShowHidePreHeatingInfo.Text = "-";
                lytPreHeatingInfo.Visibility   = ViewStates.Visible;
            }
            // Animates the resulting layout change of lytMain over 250 ms.
            var transition = new Android.Transitions.AutoTransition();
            transition.SetDuration(250);
            Android.Transitions.TransitionManager.BeginDelayedTransition(lytMain, transition);
        }

        /// <summary>
        /// Called by the view model for each changed property. The binding update touches views, so
        /// it is run on the UI thread.
        /// </summary>
        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            var thisActivity = this;
            if (thisActivity != null)
            {
                thisActivity.RunOnUiThreadIfRequired(() =>
                {
                    m_bindingList.PropagateModelChangesToUI(sender, propertyName);
                });
            }
        }

        #region Injections
        /// <summary>
        /// Resolved through the Injectable wrapper; it is not referenced elsewhere in this class.
        /// </summary>
        private readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();
        #endregion
    }
}
