/*
 * Shows four saving options as cards, each with a collapsible description and an on/off switch,
 * and keeps them in step with a view model. In OnCreate each card's visibility and switch state is
 * bound to the model's state properties; the model forwards its changes through OnPropertyChanged,
 * and it listens for database events only between OnStart and OnStop. A switch click asks the
 * model for the change, either straight away or after a temperature popup when eco temperature or
 * hot water is turned off, and then refreshes the UI behind a wait dialog. Geofencing instead goes
 * through a zone service call and a device-side activator.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Transitions;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Geofencing;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Consumptions;
using BrineNex.Mobile.Core.Analitics;
using BrineNex.Mobile.Presentation;
using System.Collections.Generic;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Reports
{
    /// <summary>
    /// The screen is locked to portrait; the theme comes from the app resources.
    /// </summary>
    [Activity(Theme = "@style/AppThemeCaret", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ConsumptionProactiveSavingActivity : FragmentActivityBase, IPropertyChangedListener
    {
        /// <summary>
        /// The view model lives as long as the activity; its binding list is created in OnCreate
        /// with this activity passed in, and the activity's OnPropertyChanged is the path by which
        /// model changes reach the bindings.
        /// </summary>
        private readonly ConsumptionProactiveSavingViewModel m_model = new ConsumptionProactiveSavingViewModel();
        private UIBindingList<ConsumptionProactiveSavingViewModel> m_bindingList;

        /// <summary>
        /// Used only by _TryChangeGeofencingState to switch geofencing on or off on the server.
        /// </summary>
        public Injectable<IZoneService> ZoneService = new Injectable<IZoneService>();
        /// <summary>
        /// Created the first time geofencing is switched on successfully, then reused for later
        /// activations on this screen.
        /// </summary>
        private GeofenceActivator m_geofenceActivator;

        /// <summary>
        /// Returning false keeps the base class's data synchronization switched off for this
        /// screen.
        /// </summary>
        protected override bool _DataSynchronizationEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// These view properties look up their view by id on every access rather than caching it,
        /// so they only resolve after SetContentView in OnCreate.
        /// </summary>
        private CardView CardEcoTemp { get { return FindViewById<CardView>(Resource.Id.cardEcoTemp); } }
        private TextView LblEcoTempTitle { get { return FindViewById<TextView>(Resource.Id.lblEcoTempTitle); } }
        private TextView LblEcoTempBody { get { return FindViewById<TextView>(Resource.Id.lblEcoTempBody); } }
        private TextView LblEcoTempExp { get { return FindViewById<TextView>(Resource.Id.lblEcoTempExp); } }
        private LinearLayout BtnEcoTempExp { get { return FindViewById<LinearLayout>(Resource.Id.btnEcoTempExp); } }
        private ImageView ImgEcoTempExp { get { return FindViewById<ImageView>(Resource.Id.imgEcoTempExp); } }
        private SwitchCompat SwitchEcoTemp { get { return FindViewById<SwitchCompat>(Resource.Id.switchEcoTemp); } }
        private CardView CardProg { get { return FindViewById<CardView>(Resource.Id.cardProg); } }
        private TextView LblProgTitle { get { return FindViewById<TextView>(Resource.Id.lblProgTitle); } }
        private TextView LblProgBody { get { return FindViewById<TextView>(Resource.Id.lblProgBody); } }
        private TextView LblProgExp { get { return FindViewById<TextView>(Resource.Id.lblProgExp); } }
        private LinearLayout BtnProgExp { get { return FindViewById<LinearLayout>(Resource.Id.btnProgExp); } }
        private ImageView ImgProgExp { get { return FindViewById<ImageView>(Resource.Id.imgProgExp); } }
        private SwitchCompat SwitchProg { get { return FindViewById<SwitchCompat>(Resource.Id.switchProg); } }
        private CardView CardGeo { get { return FindViewById<CardView>(Resource.Id.cardGeo); } }
        private TextView LblGeoTitle { get { return FindViewById<TextView>(Resource.Id.lblGeoTitle); } }
        private TextView LblGeoBody { get { return FindViewById<TextView>(Resource.Id.lblGeoBody); } }
        private TextView LblGeoExp { get { return FindViewById<TextView>(Resource.Id.lblGeoExp); } }
        private LinearLayout BtnGeoExp { get { return FindViewById<LinearLayout>(Resource.Id.btnGeoExp); } }
        private ImageView ImgGeoExp { get { return FindViewById<ImageView>(Resource.Id.imgGeoExp); } }
        private SwitchCompat SwitchGeo { get { return FindViewById<SwitchCompat>(Resource.Id.switchGeo); } }
        private CardView CardDhw { get { return FindViewById<CardView>(Resource.Id.cardDhw); } }
        private TextView LblDhwTitle { get { return FindViewById<TextView>(Resource.Id.lblDhwTitle); } }
        private TextView LblDhwBody { get { return FindViewById<TextView>(Resource.Id.lblDhwBody); } }
        private TextView LblDhwExp { get { return FindViewById<TextView>(Resource.Id.lblDhwExp); } }
        private LinearLayout BtnDhwExp { get { return FindViewById<LinearLayout>(Resource.Id.btnDhwExp); } }
        private ImageView ImgDhwExp { get { return FindViewById<ImageView>(Resource.Id.imgDhwExp); } }
        private SwitchCompat SwitchDhw { get { return FindViewById<SwitchCompat>(Resource.Id.switchDhw); } }

        /// <summary>
        /// ClearTop means that if this activity is already in the task, the activities above it are
        /// cleared instead of stacking another copy on top.
        /// </summary>
        public static void StartMe(Context context)
        {
            var intent = new Intent(context, typeof(ConsumptionProactiveSavingActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            context.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.consumption_proactive_saving);

            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(GetString(Resource.String.consumption_proactive_saving_toolbar_title));

            // If no features are stored for the current gateway, the scheduling description keeps
            // the text from the layout.
            var plantFeatures = Database.Value.PlantFeatures.TryGet(AppState.Value.CurrentGatewayId);
            if (plantFeatures != null)
            {
                LblProgBody.Text = plantFeatures.HasExtendedTimeProg ? 
                    GetString(Resource.String.proactive_saving_prog_body_plus) :
                    GetString(Resource.String.proactive_saving_prog_body);
            }

            // All descriptions start collapsed. _OpenCloseDescription treats Gone as collapsed,
            // which is why the expander labels below are set to the expand text.
            ViewHelper.VisibleOrGone(LblEcoTempBody, false);
            ViewHelper.VisibleOrGone(LblProgBody, false);
            ViewHelper.VisibleOrGone(LblGeoBody, false);
            ViewHelper.VisibleOrGone(LblDhwBody, false);

            LblEcoTempExp.Text = GetString(Resource.String.proactive_saving_expander);
            LblProgExp.Text = GetString(Resource.String.proactive_saving_expander);
            LblGeoExp.Text = GetString(Resource.String.proactive_saving_expander);
            LblDhwExp.Text = GetString(Resource.String.proactive_saving_expander);

            // Each expander button toggles only its own card's description, label and arrow.
            BtnEcoTempExp.Click += (s, e) =>
            {
                _OpenCloseDescription(CardEcoTemp, LblEcoTempBody, LblEcoTempExp, ImgEcoTempExp);
            };

            BtnProgExp.Click += (s, e) =>
            {
                _OpenCloseDescription(CardProg, LblProgBody, LblProgExp, ImgProgExp);
            };

            BtnGeoExp.Click += (s, e) =>
            {
                _OpenCloseDescription(CardGeo, LblGeoBody, LblGeoExp, ImgGeoExp);
            };

            BtnDhwExp.Click += (s, e) =>
            {
                _OpenCloseDescription(CardDhw, LblDhwBody, LblDhwExp, ImgDhwExp);
            };

            // Bindings are registered before any switch handler, so RefreshUI in OnStart can set
            // visibility and checked state on the first display. A card whose state is not visible
            // is removed from the layout entirely.
            m_bindingList = m_model.BindingList(this);
            m_bindingList.Binding(x => x.EcoTempState.IsVisible).ToUIElement
            (
                (v) => ViewHelper.VisibleOrGone(CardEcoTemp, v)
            ).Add();

            m_bindingList.Binding(x => x.ProgState.IsVisible).ToUIElement
            (
                (v) => ViewHelper.VisibleOrGone(CardProg, v)
            ).Add();

            m_bindingList.Binding(x => x.GeoState.IsVisible).ToUIElement
            (
                (v) => ViewHelper.VisibleOrGone(CardGeo, v)
            ).Add();

            m_bindingList.Binding(x => x.DhwState.IsVisible).ToUIElement
            (
                (v) => ViewHelper.VisibleOrGone(CardDhw, v)
            ).Add();

            // The state object is assigned directly to Checked, so the switch mirrors the model
            // value whenever the bindings refresh.
            m_bindingList.Binding(x => x.EcoTempState).ToUIElement
            (
                (s) => SwitchEcoTemp.Checked = s
            ).Add();

            m_bindingList.Binding(x => x.ProgState).ToUIElement
            (
                (s) => SwitchProg.Checked = s
            ).Add();

            m_bindingList.Binding(x => x.GeoState).ToUIElement
            (
                (s) => SwitchGeo.Checked = s
            ).Add();

            m_bindingList.Binding(x => x.DhwState).ToUIElement
            (
                (s) => SwitchDhw.Checked = s
            ).Add();

            // The hot water text is filled with three values: the recommended temperature, that
            // temperature plus the model's Celsius10 value, and the recommended temperature again,
            // each followed by the unit suffix.
            m_bindingList.Binding(x => x.DhwRecommendedTemp).ToUIElement
            (
                (t) => LblDhwBody.Text = GetString(Resource.String.proactive_saving_dhw_body)
                .FormatMe(t + m_model.CorF, (t + m_model.Celsius10) + m_model.CorF, t + m_model.CorF)
            ).Add();

            // By the time Click fires the switch has already toggled, so Checked holds the new
            // value. Turning eco temperature on passes no temperatures; turning it off first asks
            // for them in a popup.
            SwitchEcoTemp.Click += (s, e) =>
            {
                LogSwitch("proactive_switch_heating", SwitchEcoTemp.Checked);
                if (SwitchEcoTemp.Checked)
                {
                    _SwitchClick(m_model.ChangeEcoTemp(null, null));
                }
                else
                {
                    _TurnOffEcoTemp();                    
                }
            };

            // Scheduling calls the same model method whichever way the switch moved; the model
            // decides the direction.
            SwitchProg.Click += (s, e) =>
            {
                LogSwitch("proactive_switch_scheduling", SwitchProg.Checked);
                _SwitchClick(m_model.ChangeProg());
            };

            // Geofencing takes its direction from the model's current state rather than from the
            // switch, and _SwichGeofencing resets the switch when the change fails.
            SwitchGeo.Click += (s, e) =>
            {
                LogSwitch("proactive_switch_geofencing", SwitchGeo.Checked);
                _SwichGeofencing();
            };

            SwitchDhw.Click += (s, e) =>
            {
                LogSwitch("proactive_switch_hot_water", SwitchDhw.Checked);
                if (SwitchDhw.Checked)
                {
                    _SwitchClick(m_model.ChangeDhw(null, null, null));
                }
                else
                {
                    _TurnOffDhw();
                }
            };
        }

        /// <summary>
        /// Listening starts before the refresh so that database changes arriving after it still
        /// reach the UI. The eco description is rebuilt on each start with the model's current unit
        /// suffix.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            m_model.StartListeningDbEvents();
            m_bindingList.RefreshUI();

            LblEcoTempBody.Text = GetString(Resource.String.proactive_saving_heating_info).FormatMe($"{m_model.Celsius20}{m_model.CorF}", $"{m_model.Celsius18}{m_model.CorF}");
        }

        /// <summary>
        /// The analytics event records "on" or "off" together with the current gateway id. It is
        /// logged on a background task that the switch handlers do not await, so a click is never
        /// held up by logging.
        /// </summary>
        private async Task LogSwitch(string contentType, bool check)
        {
            var task = TaskEx.Run(() =>
            {
                var data = new Dictionary<string, string>();
                data.Add("event", check ? "on" : "off");
                data.Add("client_id", AppState.Value.CurrentGatewayId);
                AnalyticsService.Current.LogEvent(contentType, data, true);
            });
        }

        /// <summary>
        /// Stops the database listening that OnStart began; the two calls stay paired across each
        /// visible period.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            
            m_model.StopListeningDbEvents();
        }

        /// <summary>
        /// The open or closed state is read from the description's visibility. For a collapsed card
        /// (Gone), the arrow turns to 180 degrees, the label shows the collapse text and the
        /// description appears. The delayed transition then animates the resulting layout change of
        /// the scroll content over 250 ms.
        /// </summary>
        private void _OpenCloseDescription(CardView card, TextView description, TextView expander, ImageView arrow)
        {
            var expand = description.Visibility == ViewStates.Gone;
            var expanderText = expand ? GetString(Resource.String.proactive_saving_collapser) : GetString(Resource.String.proactive_saving_expander);
            arrow.Rotation = expand ? 180 : 0;

            description.Visibility = expand ? ViewStates.Visible : ViewStates.Gone;
            expander.Text = expanderText;
            var transition = new AutoTransition();
            transition.SetDuration(250);
            var root = FindViewById<LinearLayout>(Resource.Id.scrollViewLayout);
            TransitionManager.BeginDelayedTransition(root, transition);
        }

        /// <summary>
        /// The popup is prefilled with the first zone's comfort and economy temperatures and the
        /// model's unit. Confirming sends the chosen pair to the model. Cancelling flips the switch
        /// back, because the click had already unchecked it.
        /// </summary>
        private void _TurnOffEcoTemp()
        {
            var popup = new ChooseTemperaturePopup(m_model.FirstZone.Value.ComfortTemp, m_model.FirstZone.Value.EconomyTemp, m_model.UnitOfMeasure.Value, false);
            popup.ShowPopup
            (
                this,
                (comfort, economy) => _SwitchClick(m_model.ChangeEcoTemp(comfort, economy)),
                () => SwitchEcoTemp.Checked = !SwitchEcoTemp.Checked
            );
        }

        /// <summary>
        /// When hot water scheduling is supported, the popup asks for a comfort and economy pair.
        /// Otherwise it asks for a single temperature and ignores the callback's second argument.
        /// In both cases cancelling reverts the already toggled switch.
        /// </summary>
        private void _TurnOffDhw()
        {
            if (m_model.IsDhwProgSupported)
            {
                var popup = new ChooseTemperaturePopup(m_model.DhwComfortTemp.Value, m_model.DhwEconomyTemp, m_model.UnitOfMeasure.Value, true);
                popup.ShowPopup
                (
                    this,
                    (comfort, economy) => _SwitchClick(m_model.ChangeDhw(null, comfort, economy)),
                    () => SwitchDhw.Checked = !SwitchDhw.Checked
                );
            }
            else
            {
                var popup = new ChooseTemperaturePopup(m_model.DhwTemp.Value, m_model.UnitOfMeasure.Value);
                popup.ShowPopup
                (
                    this,
                    (temp, empty) => _SwitchClick(m_model.ChangeDhw(temp, null, null)),
                    () => SwitchDhw.Checked = !SwitchDhw.Checked
                );
            }
        }

        /// <summary>
        /// The task is already running when it arrives here. The wait dialog is shown with a
        /// cancellation source that expires after 10 seconds, and the UI is refreshed from the
        /// model once the task finishes, so the switches show the model's state rather than the
        /// user's click.
        /// </summary>
        private async void _SwitchClick(Task task)
        {
            using (MessageBox.Value.ShowWait(this, new CancellationTokenSource(10000)))
            {
                await task;
                m_bindingList.RefreshUI();
            }
        }

        /// <summary>
        /// When the model says geofencing is on, it is disabled, and a failure refreshes the UI to
        /// restore the switch. Otherwise it is enabled, and only on success is the device-side
        /// activator started for the first zone.
        /// </summary>
        private async void _SwichGeofencing()
        {
            if (m_model.GeoState.Value)
            {
                if (!await _TryChangeGeofencingState(false))
                {
                    m_bindingList.RefreshUI();
                }
            }
            else if (await _TryChangeGeofencingState(true))
            {
                m_geofenceActivator = m_geofenceActivator ?? new GeofenceActivator(this, m_model.FirstZone.Value.ZoneNumber);
                m_geofenceActivator.TryActivate(m_model.FirstZone.Value.ZoneNumber, true);
                AnalyticsService.Current.LogEvent("set_geofencing_device_on");
            }
            else
            {
                m_bindingList.RefreshUI();
            }
        }

        /// <summary>
        /// Returns true only when the server reports success. A snapshot without a gateway id
        /// returns false without a server call. A server failure, a cancelled wait or no internet
        /// each show a message and also return false; other exceptions propagate to the caller. The
        /// cancellation source has no timeout, so the only cancellation comes through the wait
        /// dialog.
        /// </summary>
        private async Task<bool> _TryChangeGeofencingState(bool enable)
        {
            var cancellation = new CancellationTokenSource();
            var snapshot = AppState.Value.TakeSnapshot(m_model.FirstZone.Value.ZoneNumber);
            if (snapshot.CurrentGatewayId.IsNullOrBlank())
            {
                return false;
            }
            try
            {
                bool successfully = false;

                using (MessageBox.Value.ShowWait(this, cancellation))
                {
                    successfully = (await ZoneService.Value.EnableOrDisableGeofenceDeroga(snapshot.AuthToken, snapshot.CurrentGatewayId, m_model.FirstZone.Value.ZoneNumber, enable, cancellation.Token)).Success;
                }
                if (successfully)
                {
                    if (enable)
                    {
                        AnalyticsService.Current.LogEvent("set_geofencing_on");
                    }
                    else
                    {
                        AnalyticsService.Current.LogEvent("set_geofencing_off");
                    }

                    return true;
                }
                else
                {
                    MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.setOn_off_timer_operation_error_SERVERERROR));
                }
            }
            catch (TaskCanceledException)
            {
                MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.cancellation_ok));
            }
            catch (InternetUnreachableException)
            {
                MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.InternetUnreachable));
            }
            return false;
        }

        /// <summary>
        /// Model notifications may arrive off the UI thread, so the named property is pushed into
        /// the bindings on the UI thread.
        /// </summary>
        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            this.RunOnUiThreadIfRequired(() => m_bindingList.PropagateModelChangesToUI(sender, propertyName));
        }
    }
}
