/*
 * Runs the home screen of the current gateway, with one pager tab for each visible zone and a
 * fragment type picked from the plant's features. In OnCreate it builds a deferred zone query and
 * the pager adapter. Each OnStart then decides which single dialog or popup to show: the
 * remote-control request, a non-blocking bus fault, planned maintenance or the custom-log expiry
 * notice. Only when none of the fault, maintenance or custom-log popups appeared does it follow a
 * deep link passed in the intent extras. While started, database add, change and remove events go
 * through a shared suppressor, and its Survived callback dismisses dialogs whose cause has gone.
 * OnStop detaches those handlers again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using AndroidX.Fragment.App;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Infrastructure;
using Xamarin.Essentials;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using NotBlockingErrorDialogFragment = BrineNex.Mobile.NotBlockingErrorDialogFragment;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities.Dtos;
using Google.Android.Material.Tabs;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Annotation;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/DatePickerTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class HomeActivity :
        ActivityWithDrawerBase<HomeActivity.MyState>,
        ITutorialSubject,
        ITutorialLifeCycle,
        NotBlockingErrorDialogFragment.IErrorViewer,
        IRemoteControlRequestManager,
        ITouchEvent
    {
        /// <summary>
        /// Looked up through FindViewById on every access, so it is only valid after SetContentView
        /// has run in OnCreate.
        /// </summary>
        public ViewPager HomePager => FindViewById<ViewPager>(Resource.Id.homePager);
        public TabLayout HomeTabLayout => FindViewById<TabLayout>(Resource.Id.homeTabLayout);
        /// <summary>
        /// Set once in OnCreate and used by OnStart, page selection, the tutorial members and the
        /// zone-name refresh, which all assume OnCreate has already run.
        /// </summary>
        private IHomeZonePageAdapter m_adapter;
        public readonly Injectable<IAppPaths> AppPaths = new Injectable<IAppPaths>();
        private Injectable<IZoneService> ZoneService = new Injectable<IZoneService>();
        /// <summary>
        /// Deferred LINQ query, not a list: each enumeration (Count, ElementAt, or the adapter
        /// reading it) reruns the data-item lookups and the Zones.AddOrUpdate writes.
        /// </summary>
        private IEnumerable<IZone> m_zones;
        /// <summary>
        /// Pending action that _ShowRemoteControlRequestDialog stores and _OnMessageReceived takes
        /// when the delayed message arrives.
        /// </summary>
        private Action m_showRemoteControlAction;
        /// <summary>
        /// Resolved on the first read of RemoteAccessControlManager, which only the accept and
        /// reject handlers do.
        /// </summary>
        private readonly LazyInjectable<RemoteAccessControlManager> RmoteAccessControlManagerLazy = new LazyInjectable<RemoteAccessControlManager>();

        public RemoteAccessControlManager RemoteAccessControlManager => RmoteAccessControlManagerLazy.Value;

        public override string ScreenName => ScreenClassName.Value.Home;

        /// <summary>
        /// Turns off the base blocking-error check on start while a specified remote-control
        /// request for the current gateway is pending or active and the user has not opted out of
        /// such requests, so that the request can be shown instead.
        /// </summary>
        protected override bool _CheckBlockingErrorsOnStart
        {
            get
            {
                var result = base._CheckBlockingErrorsOnStart;
                if (result)
                {
                    var remoteControl = Database.Value.RemoteControls.TryGet(AppState.Value.CurrentGatewayId);
                    if (
                        remoteControl != null
                        && remoteControl.IsSpecified
                        && remoteControl.IsPendingOrActive(Clock.Value)
                        && !Database.Value.Preferences.GetDefault().NeverShowRemoteControlRequests
                    )
                    {
                        result = false;
                    }
                }
                return result;
            }
        }

        public readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();
        public bool UnavailableForReview => this._State.UnavailableForReview;

        /// <summary>
        /// Asks the plant service about the stored plant of the current gateway, with a 20-second
        /// timeout; any exception, the timeout included, is ignored and the result is not used
        /// here.
        /// </summary>
        async Task CheckIfPlantExists()
        {
            try
            {
                var plant = Database.Value.Plants.TryGet(AppState.Value.CurrentGatewayId);
                await PlantService.Value.MyPlants(
                    AppState.Value.AuthToken,
                    plant,
                    new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token
                );
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Starts the plant check on the thread pool without awaiting it, so resuming is never
        /// delayed by the network call.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            Log.Debug("SYVONO_NET", "OnResume");

            //Verifica la Plant
            Task.Run(async () => {
                await CheckIfPlantExists();
            });
        }

        /// <summary>
        /// Builds the zone query, then picks the fragment factory and tab label for the adapter. A
        /// BSB plant uses BsbHomeZoneFragment with the home label. Otherwise virtual zones or an
        /// active BMS select the no-room-sensor fragment with the zone label, and any other plant
        /// gets HomeZoneFragment.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ra_v2_activity_home);
            _SetToolbarWithDrawer();

            // Delayed messages such as the re-show of the remote-control dialog arrive in
            // _OnMessageReceived through this handler.
            m_pauseHandler = new PauseHandlerDelegate(_OnMessageReceived);

            var plant = Database.Value.Plants.Get(AppState.Value.CurrentGatewayId);
            var features = Database.Value.PlantFeatures.GetOrDefault(AppState.Value.CurrentGatewayId);

            // Hidden zones are dropped only when the plant has virtual zones; without them every
            // zone is kept, hidden or not.
            m_zones = Database.Value.Zones.Where(AppState.Value.CurrentGatewayId)
                .Where(x => !features.HasVirtualZones || !x.IsHidden)
                .Select(x =>
                {
                    try
                    {
                        // Zone names come from the zone's name-index data item. For example a
                        // value of 3 sets the name to OptionTexts[3]. A missing item or a value of
                        // 0 sets an empty name, and in both cases the zone is saved back before
                        // being wrapped.
                        if (features.HasZoneNames)
                        {
                            var value = Database.Value.DataItems.TryGet(AppState.Value.CurrentGatewayId, x.ZoneNumber, eDataItemId.WFeZoneNamesIdx);
                            if (value != null && value.Value > 0)
                            {
                                x.Name = value.OptionTexts[(int)value.Value];
                                Database.Value.Zones.AddOrUpdate(x);
                                return ZoneInfo.NewInstance(x);
                            }
                            x.Name = string.Empty;
                            Database.Value.Zones.AddOrUpdate(x);
                            return ZoneInfo.NewInstance(x);
                        }

                        return ZoneInfo.NewInstance(x);

                    }
                    catch (Exception)
                    {
                        return ZoneInfo.NewInstance(x);
                    }
                });

            // Fetches name options in the background only when the zone service has no names yet;
            // UpdateZoneNames then pushes refreshed zones to the adapter.
            if (features.HasZoneNames && (ZoneService.Value.ZoneNames == null || ZoneService.Value.ZoneNames.Count == 0))
            {
                Task.Run(async () => { return UpdateZoneNames(); });
            }


            if (plant.IsBsb)
            {
                m_adapter = new HomeZonePagerAdapter(SupportFragmentManager, m_zones, BsbHomeZoneFragment.NewIstance, this.GetString(Resource.String.TAB_HOME));
            }
            else
            {
                if (features.HasVirtualZones || (features.BmsActive ?? false))
                {
                    m_adapter = new HomeZonePagerAdapter(SupportFragmentManager, m_zones, HomeZoneNoRoomSensorFragment.NewIstance, this.GetString(Resource.String.TAB_ZONE));
                }
                else
                {
                    m_adapter = new HomeZonePagerAdapter(SupportFragmentManager, m_zones, HomeZoneFragment.NewIstance, this.GetString(Resource.String.TAB_HOME));
                }

                // The Zigbee disclaimer is only considered for non-BSB plants, and its callback
                // records the never-show-again choice in the default preferences.
                if (features.ZigbeeActive)
                {
                    if (!Database.Value.Preferences.GetDefault().NeverShowZigbeeActiveDisclaimer)
                    {
                        MessageBox.Value.ShowDisclaimer(
                            this,
                            this.GetString(Resource.String.home_ZigbeeActive_DisclaimerTitle),
                            this.GetString(Resource.String.home_ZigbeeActive_DisclaimerMessage),
                            this.GetString(Resource.String.btnOk), this.GetString(Resource.String.chk_never_show_again),
                            () =>
                            {
                                var pref = Database.Value.Preferences.GetDefault();
                                pref.NeverShowZigbeeActiveDisclaimer = true;
                                Database.Value.Preferences.AddOrUpdate(pref);
                            });
                    }
                }
            }

            // The handler is attached before the adapter is set, so page selections from then on
            // update ActiveTabIndex and the tab activation.
            HomePager.PageSelected += (_, args) => _Handle_HomePager_PageSelected(args.Position);
            HomePager.Adapter = m_adapter as PagerAdapter;
            HomeTabLayout.TabMode = TabLayout.ModeScrollable;

        }

        /// <summary>
        /// Returns true only for the current-maintenance state, and then even if the popup is
        /// skipped because this planned date was already acknowledged; the other states and a
        /// missing status return false. The true result keeps OnStart from following a deep link.
        /// </summary>
        private bool MaintenancePopup(string gatewayId)
        {
            if (AppState.Value.HasPlannedMaintenance?.CurrentStatus != null)
            {
                switch (AppState.Value.HasPlannedMaintenance?.CurrentStatus)
                {
                    case ePlannedMaintenance.ANotPresent:
                        break;
                    case ePlannedMaintenance.BPastMaintenance:
                        break;
                    case ePlannedMaintenance.CExistInFuture:
                        break;
                    case ePlannedMaintenance.DActual:
                        var preference = Database.Value.PlantPreferences.Get(AppState.Value.CurrentGatewayId);
                        var lastScheduledMaintenance = preference.LastScheduledMaintenance;

                        var now = Database.Value.Plants.Get(gatewayId);
                        var date = AppState.Value.HasPlannedMaintenance.PlannedDate.Value.ToLocalTime();

                        // Shows the popup once per planned date: confirming it stores that date,
                        // and the comparison then matches on later starts.
                        if (lastScheduledMaintenance != AppState.Value.HasPlannedMaintenance.PlannedDate)
                        {
                            MessageBox.Value.ShowInfoWithImage(
                                                        this,
                                                        this.GetString(Resource.String.mantainm_planned_title),
                                                        Resource.Drawable.ra_mtmp_plumber,
                                                        string.Format(this.GetString(Resource.String.mantainm_planned_subtitle_cfx), date.ToMonthDay(), date.ToTime()),
                                                        this.GetString(Resource.String.btnOk),
                                                        () =>
                                                        {
                                                            preference.LastScheduledMaintenance = AppState.Value.HasPlannedMaintenance.PlannedDate;
                                                            Database.Value.PlantPreferences.AddOrUpdate(preference);
                                                        });
                        }
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Shows the expiry notice whenever the plant preference flag is set and returns true,
        /// which also holds back the deep link in OnStart. The message reads
        /// plant.CustomLogExpiresOn.Value, so the flag must only be set for a plant that has an
        /// expiry date. Confirming stores that date as LastHomeCustomLog.
        /// </summary>
        private bool CustomLogPopup(string gatewayId)
        {
            var plant = Database.Value.Plants.TryGet(gatewayId);
            var preference = Database.Value.PlantPreferences.Get(gatewayId);
            if (preference.ShowHomeCustomLogDisclamer)
            {
                MessageBox.Value.ShowInfoWithImage(
                                                this,
                                                this.GetString(Resource.String.customLogPopupTitleExpiringSoon),
                                                Resource.Drawable.ra_mtmp_plumber,
                                                string.Format(this.GetString(Resource.String.customLogPopupMessageExpiringSoon), plant.CustomLogExpiresOn.Value.ToShortDateString()),
                                                this.GetString(Resource.String.btnOk),
                                                () =>
                                                {
                                                    preference.LastHomeCustomLog = plant.CustomLogExpiresOn;
                                                    Database.Value.PlantPreferences.AddOrUpdate(preference);
                                                });
                return true;
            }
            return false;
        }

        /// <summary>
        /// Downloads zone name options for the system culture, rebuilds the zone query with the
        /// same rules as OnCreate but with no catch around the name lookup, and hands the new query
        /// to the adapter on the UI thread.
        /// </summary>
        private async Task UpdateZoneNames()
        {
            await ZoneService.Value.NameOptions(AppState.Value.AuthToken, AppState.Value.CurrentGatewayId, AppEnvironment.Value.SystemCulture, CancellationToken.None);
            var features = Database.Value.PlantFeatures.GetOrDefault(AppState.Value.CurrentGatewayId);
            m_zones = Database.Value.Zones.Where(AppState.Value.CurrentGatewayId)
                .Where(x => !features.HasVirtualZones || !x.IsHidden)
                .Select(x =>
                {
                    if (features.HasZoneNames)
                    {
                        var value = Database.Value.DataItems.TryGet(AppState.Value.CurrentGatewayId, x.ZoneNumber, eDataItemId.WFeZoneNamesIdx);
                        if (value != null && value.Value > 0)
                        {
                            x.Name = value.OptionTexts[(int)value.Value];
                            Database.Value.Zones.AddOrUpdate(x);
                            return ZoneInfo.NewInstance(x);
                        }
                        x.Name = string.Empty;
                        Database.Value.Zones.AddOrUpdate(x);
                        return ZoneInfo.NewInstance(x);
                    }
                    return ZoneInfo.NewInstance(x);
                });

            this.RunOnUiThread(() =>
            {
                m_adapter.SetZones(m_zones);
            });
        }

        #region message handling

        /// <summary>
        /// Message codes handled by _OnMessageReceived; only the delayed remote-control re-show
        /// exists.
        /// </summary>
        private enum eMessageWhat
        {
            ShowRemoteControlRequest = 1
        }

        /// <summary>
        /// Intent extra keys, each equal to its own constant name through nameof.
        /// </summary>
        public static class IntentKeys
        {
            public const string RemoteControlPushNotificationReceived = nameof(RemoteControlPushNotificationReceived);
            public const string HasPredictionPressureActive = nameof(HasPredictionPressureActive);
        }
        
        /// <summary>
        /// Clears the stored action before invoking it, so the action runs once for the message
        /// that scheduled it.
        /// </summary>
        private void _OnMessageReceived(Message obj)
        {
            if (obj.What == (int)eMessageWhat.ShowRemoteControlRequest)
            {
                var action = m_showRemoteControlAction;
                m_showRemoteControlAction = null;
                action();
            }
        }

        #endregion

        /// <summary>
        /// Does nothing without a current gateway. The first start only writes the performance dump
        /// when enabled and stops collecting. Later starts rebuild the zone query and move back to
        /// the first tab when the saved tab no longer exists.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            if (AppState.Value.HasCurrentGateway)
            {
                var features = Database.Value.PlantFeatures.GetOrDefault(AppState.Value.CurrentGatewayId);
                if (!this._State.RunOnce)
                {
                    this._State.RunOnce = true;
                    if (PerfEvents.Enabled)
                    {
                        File.WriteAllText(AppPaths.Value.PerfEventsFilePath("main"), PerfEvents.Dump(CultureInfo.GetCultureInfo("it-IT")));
                    }
                    PerfEvents.Stop();
                }
                else
                {
                    m_zones = Database.Value.Zones.Where(AppState.Value.CurrentGatewayId)
                        .Where(x => !features.HasVirtualZones || !x.IsHidden)
                        .Select(x =>
                        {
                            if (features.HasZoneNames)
                            {
                                var value = Database.Value.DataItems.TryGet(AppState.Value.CurrentGatewayId, x.ZoneNumber, eDataItemId.WFeZoneNamesIdx);
                                if (value != null && value.Value > 0)
                                {
                                    x.Name = value.OptionTexts[(int)value.Value];
                                    Database.Value.Zones.AddOrUpdate(x);
                                    return ZoneInfo.NewInstance(x);
                                }
                                x.Name = string.Empty;
                                Database.Value.Zones.AddOrUpdate(x);
                                return ZoneInfo.NewInstance(x);
                            }

                            return ZoneInfo.NewInstance(x);
                        });
                    this.RunOnUiThread(() =>
                    {
                        // Example: with 3 zones the last valid index is 2, so a saved
                        // ActiveTabIndex of 3 or more resets the pager to tab 0 before the adapter
                        // gets the new zones.
                        if (_State.ActiveTabIndex > m_zones.Count() - 1)
                        {
                            _Handle_HomePager_PageSelected(0);
                            HomeTabLayout.GetTabAt(0).Select();
                        }

                        m_adapter.SetZones(m_zones);
                    });
                }

                var showNotificationError = false;
                // The remote-control dialog is shown at most once per state and only for a pending
                // request; showing it suppresses the non-blocking fault dialog on this start.
                if (!_State.RemoteControlRequestShown)
                {
                    var remoteControl = Database.Value.RemoteControls.TryGet(AppState.Value.CurrentGatewayId);
                    if (remoteControl != null && remoteControl.IsPending())
                    {
                        RemoteControlDialogFragment.NewIstance().Show(SupportFragmentManager, "RemoteControlDialogFragment");
                        _State.RemoteControlRequestShown = true;
                        showNotificationError = true;
                    }
                }
                var notBlockingErrorBusFaultShown = false;
                if (!showNotificationError)
                {
                    // The flag is set before the checks, so this branch runs once even when no
                    // fault is found. The one-shot OnItemCreated handler is attached here so the
                    // first created tab fragment gets activated.
                    if (!_State.NotBlockingErrorShown)
                    {
                        _State.NotBlockingErrorShown = true;
                        m_adapter.OnItemCreated += _AdapterOnOnItemCreated;
                        var busErrors = Database.Value.BusErrors.Where(AppState.Value.CurrentGatewayId);
                        // A non-blocking fault is shown only when the gateway has no blocking
                        // fault at all, and then only the first non-blocking one.
                        if (!busErrors.Any(x => x.IsBlocking))
                        {
                            var busError = busErrors.FirstOrDefault(x => !x.IsBlocking);
                            if (busError != null)
                            {
                                notBlockingErrorBusFaultShown = true;
                                NotBlockingErrorDialogFragment.NewIstance(busError.FaultCode, busError.ErrorDescription).Show(SupportFragmentManager, "NotBlockingErrorDialogFragment");
                            }
                        }
                    }
                }

                // An active BMS hides both the zone tabs and the tutorial icon; a null flag counts
                // as inactive.
                HomeTabLayout.VisibleOrGone(!(features.BmsActive ?? false));
                IcoTutorial.VisibleOrGone(!(features.BmsActive ?? false));

                bool hasPresentPlannedMaintenance = MaintenancePopup(AppState.Value.CurrentGatewayId);
                bool hasCustomLogPopup = CustomLogPopup(AppState.Value.CurrentGatewayId);

                // These four subscriptions are removed in OnStop; each start and stop must stay
                // paired or the handlers would be attached more than once.
                m_dbRepeatedEventSuppressor.Survived += _Handle_Event_Survived;

                Database.Value.EntityRemoved += _Handle_Database_EntityRemoved;
                Database.Value.EntityAdded += _Handle_Database_EntityAdded_OrUpdate;
                Database.Value.EntityChanged += _Handle_Database_EntityAdded_OrUpdate;
                Log.Debug("SYVONO_NET", "OnStart");

                // Deep links are followed only when none of the fault, maintenance or custom-log
                // popups took the screen; a remote-control dialog shown on this start does not
                // prevent it.
                if (!hasCustomLogPopup && !hasPresentPlannedMaintenance && !notBlockingErrorBusFaultShown )
                {
                    Log.Debug("SYVONO_NET", "OnStart with no error");
                    var launchLanding = this.Intent.GetStringExtra("landing");
                    var launchGatewayId = this.Intent.GetStringExtra("gatewayId");
                    var launchUrl = this.Intent.GetStringExtra("url");
                    // The extras are cleared before routing, so a later OnStart does not follow
                    // the same landing again.
                    this.Intent.ReplaceExtras(new Bundle());
                    if (launchLanding.IsNotNull())
                    {
                        Log.Debug("SYVONO_NET", "OnStart landing " + launchLanding);
                        var route = DroidRouterMapping.GoTo(this, this.AppState.Value, AppSettings.Value, Database.Value, launchLanding, launchGatewayId, launchUrl);
                        // The router returns the action to run and whether the landing was
                        // handled; only a handled landing hides the loading screen and runs the
                        // action on the UI thread.
                        if (route.Item2)
                        {
                            Log.Debug("SYVONO_NET", "isHandled");
                            LoadingActivity.ShowOrHide(this, false);
                            this.RunOnUiThread(() => { route.Item1(); });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the handlers added in OnStart and marks the state as unavailable for review.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            m_dbRepeatedEventSuppressor.Survived -= _Handle_Event_Survived;
            Database.Value.EntityRemoved -= _Handle_Database_EntityRemoved;
            Database.Value.EntityAdded -= _Handle_Database_EntityAdded_OrUpdate;
            Database.Value.EntityChanged -= _Handle_Database_EntityAdded_OrUpdate;
            this._State.UnavailableForReview = true;
        }

        protected override bool _HideKeyboardWhenTappingOutOfEditableViews
        {
            get { return false; }
        }

        public override bool ReallyHasDrawer => true;

        /// <summary>
        /// Checks the arguments and starts the activity without extras, so OnStart finds no landing
        /// to follow.
        /// </summary>
        public static async void StartMe(Activity context, string gatewayId)
        {
            Check.That<PreCondition>().WithId("191010103229").IsNotNull(context).WithId("191010103246").IsNotNullOrEmpty(gatewayId);

            var myIntent = new Intent(context, typeof(HomeActivity));
            context.StartActivity(myIntent);
        }
        /// <summary>
        /// Puts the gateway, landing and url into the extras that OnStart reads and clears for
        /// deep-link routing.
        /// </summary>
        public static async void StartMe(Activity context, string gatewayId, string landing, string url)
        {
            Check.That<PreCondition>().WithId("191010103229").IsNotNull(context).WithId("191010103246").IsNotNullOrEmpty(gatewayId);

            var myIntent = new Intent(context, typeof(HomeActivity));
            myIntent.PutExtra("gatewayId", gatewayId);
            myIntent.PutExtra("landing", landing);
            myIntent.PutExtra("url", url);
            context.StartActivity(myIntent);
        }

        /// <summary>
        /// ClearTop with SingleTop brings an existing HomeActivity to the front, finishing the
        /// activities above it, instead of creating a new one.
        /// </summary>
        public static void BackToMe(Activity context)
        {
            Check.That<PreCondition>().WithId("200324081458").IsNotNull(context);

            var intent = new Intent(context, typeof(HomeActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.AddFlags(ActivityFlags.SingleTop);
            context.StartActivity(intent);
        }


        /// <summary>
        /// Shared by the database event handlers, which call NotifyEvent, and OnStart and OnStop,
        /// which attach and detach its Survived handler that re-checks the dialogs.
        /// </summary>
        private readonly RepeatedEventSuppressor<Null, EventArgs> m_dbRepeatedEventSuppressor = new RepeatedEventSuppressor<Null, EventArgs>(500);


        /// <summary>
        /// Collects tutorial points for the tab strip and the notification icon, then merges the
        /// points of the active tab's fragment. Dictionary.Add throws on a repeated key, so that
        /// fragment must not return any key already added here.
        /// </summary>
        Dictionary<ePoi, Coords> ITutorialSubject.Pois()
        {
            var result = new Dictionary<ePoi, Coords>();

            //Tabs
            var tabLayout = FindViewById<TabLayout>(Resource.Id.homeTabLayout);
            var locationOnScreen = new int[2];
            // ElementAt reruns the deferred zone query and throws if ActiveTabIndex is past its
            // end.
            var tabIndex = m_zones.ElementAt(_State.ActiveTabIndex).ZoneNumber;
            result.Add(ePoi.CHO, new Coords(tabIndex, tabIndex));
            tabLayout.GetLocationOnScreen(locationOnScreen);
            result.Add(ePoi.TIMEPROG, new Coords(0, locationOnScreen[1]));

            //Notifications
            var icoNotification = FindViewById<ImageView>(Resource.Id.iconNotifications);
            icoNotification.GetLocationOnScreen(locationOnScreen);
            result.Add(ePoi.FLOORHEATER, new Coords(locationOnScreen[0] + icoNotification.Width / 2, locationOnScreen[0] + icoNotification.Width));

            //Active tab
            if (m_adapter.GetFragmentAt(_State.ActiveTabIndex) is ITutorialSubject tutorialSubject)
            {
                foreach (var poi in tutorialSubject.Pois())
                {
                    result.Add(poi.Key, poi.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Forwards to the active tab's fragment only when it implements ITutorialSubject;
        /// otherwise nothing happens.
        /// </summary>
        public void EnterTutorialMode()
        {
            ((m_adapter.GetFragmentAt(_State.ActiveTabIndex) as ITutorialSubject))?.EnterTutorialMode();
        }
        public void ExitTutorialMode()
        {
            ((m_adapter.GetFragmentAt(_State.ActiveTabIndex) as ITutorialSubject))?.ExitTutorialMode();
        }

        /// <summary>
        /// Per-activity flags and the active tab index that persist across OnStart and OnStop
        /// calls.
        /// </summary>
        public class MyState
        {
            /// <summary>
            /// False only until the first OnStart with a gateway, which dumps performance data
            /// instead of rebuilding zones.
            /// </summary>
            public bool RunOnce { get; set; }
            public bool UnavailableForReview { get; set; }
            /// <summary>
            /// Updated on page selection and used by the tutorial members and the tab-range check
            /// in OnStart.
            /// </summary>
            public int ActiveTabIndex { get; set; }
            public bool RemoteControlRequestShown { get; set; }
            public bool NotBlockingErrorShown { get; set; }
        }

        /// <summary>
        /// Notifies the suppressor only when a non-blocking bus fault of the current gateway is
        /// removed while the fault dialog is present.
        /// </summary>
        private void _Handle_Database_EntityRemoved(object sender, UtilsLite.EventArgs<SQLite.Repos.IEntity> e)
        {
            var fragment = this.SupportFragmentManager.FindFragmentByTag("NotBlockingErrorDialogFragment");
            if (e.Value is BusError busError)
            {
                if (!busError.IsBlocking)
                {
                    if (fragment != null && busError.GatewayId == AppState.Value.CurrentGatewayId)
                    {
                        m_dbRepeatedEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Any add or change of a remote-control entity for the current gateway notifies the
        /// suppressor, so the request dialog can be re-checked.
        /// </summary>
        private void _Handle_Database_EntityAdded_OrUpdate(object sender, UtilsLite.EventArgs<SQLite.Repos.IEntity> e)
        {
            if (e.Value is RemoteControl remoteControl)
            {
                if (remoteControl.GatewayId == AppState.Value.CurrentGatewayId)
                {
                    m_dbRepeatedEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Skips the check when no gateway is selected, then re-checks both dialogs on the UI
        /// thread.
        /// </summary>
        private void _Handle_Event_Survived(object sender, UtilsLite.SurvivedEventArgs<Null, EventArgs> e)
        {
            if (AppState.Value.CurrentGatewayId.IsNullOrBlank())
            {
                return;
            }

            this.RunOnUiThreadIfRequired(() =>
            {
                _HideIfRequiredNotBlockingErrorNotification();
                _HideIfRequiredRemoteControlNotification();
            });
        }

        /// <summary>
        /// Walks every created fragment: the selected one is activated and its position stored, and
        /// every other one is deactivated. Fragments not implementing ITabContent are skipped.
        /// </summary>
        private void _Handle_HomePager_PageSelected(int position)
        {
            foreach (var fragmentPair in m_adapter.GetAllFragments())
            {
                if (fragmentPair.Position == position)
                {
                    _State.ActiveTabIndex = position;
                    (fragmentPair.Fragment as ITabContent)?.Activate();
                }
                else
                {
                    (fragmentPair.Fragment as ITabContent)?.Deactivate();
                }
            }
        }

        /// <summary>
        /// Raises TouchEvent only for the initial Down action, so one gesture gives one
        /// notification, and then dispatches normally and returns the base result.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Down)
            {
                TouchEvent?.Invoke(this, ev);
            }
            return base.DispatchTouchEvent(ev);
        }
        public event EventHandler<MotionEvent> TouchEvent;

        /// <summary>
        /// Keeps the fault dialog while any non-blocking fault of the current gateway still has the
        /// dialog's fault code; otherwise it removes the dialog through a fragment transaction.
        /// </summary>
        private void _HideIfRequiredNotBlockingErrorNotification()
        {
            var busErrors = Database.Value.BusErrors.Where(AppState.Value.CurrentGatewayId);
            var dialogFragment = (NotBlockingErrorDialogFragment)this.SupportFragmentManager.FindFragmentByTag("NotBlockingErrorDialogFragment");

            if (dialogFragment != null)
            {
                if (busErrors.Where(x => !x.IsBlocking && x.FaultCode == dialogFragment.FaultCode()).Any())
                {
                    // error persists, keeping notification
                    return;
                }
                else
                {
                    // error not found anymore, need to dismiss notification
                    var fragmentTransaction = this.SupportFragmentManager.BeginTransaction();
                    fragmentTransaction.Remove(dialogFragment);
                    fragmentTransaction.Commit();
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Removes the remote-control dialog when the request is gone or no longer pending; a
        /// pending request leaves it open.
        /// </summary>
        private void _HideIfRequiredRemoteControlNotification()
        {
            var remoteControl = Database.Value.RemoteControls.TryGet(AppState.Value.CurrentGatewayId);
            var dialogFragment = (RemoteControlDialogFragment)this.SupportFragmentManager.FindFragmentByTag("RemoteControlDialogFragment");

            if (remoteControl == null || !remoteControl.IsPending())
            {
                if (dialogFragment != null)
                {
                    // request not pending anymore, need to dismiss notification
                    var fragmentTransaction = this.SupportFragmentManager.BeginTransaction();
                    fragmentTransaction.Remove(dialogFragment);
                    fragmentTransaction.Commit();
                }
                else
                {
                    return;
                }
            }
        }


        /// <summary>
        /// Opens the error screen for the non-blocking fault with the current gateway.
        /// </summary>
        void NotBlockingErrorDialogFragment.IErrorViewer.ShowError(string faultCode, string errorDescription)
        {
            ErrorActivity.StartMe(this, AppState.Value.CurrentGatewayId, ErrorActivity.eErrorType.NonBlocking, faultCode, errorDescription, null);
        }

        /// <summary>
        /// One-shot handler: activates the first fragment the adapter creates and then
        /// unsubscribes. The cast requires that fragment to implement ITabContent.
        /// </summary>
        private void _AdapterOnOnItemCreated(object sender, HomeZonePagerAdapter.OnItemCreatedEventArgs args)
        {
            ((ITabContent)args.Fragment).Activate();
            m_adapter.OnItemCreated -= _AdapterOnOnItemCreated;
        }

        /// <summary>
        /// Returns success without calling the manager when there is no pending request; a failed
        /// accept shows an error message and still returns the failed result.
        /// </summary>
        async Task<IResultInfo<Null>> IRemoteControlRequestManager.AcceptRequest()
        {
            var remoteControlRequest = Database.Value.RemoteControls.TryGet(AppState.Value.CurrentGatewayId);
            if (remoteControlRequest == null || !remoteControlRequest.IsPending())
            {
                return ResultInfo.Success();
            }

            var result = await RemoteAccessControlManager._Accept(this, remoteControlRequest);
            if (!result.Success)
            {
                MessageBox.Value.ShowInfo(this,
                    this.GetString(Resource.String.ERR_ACCEPTING_REMOTE_CONTROL_REQUEST), null);
            }

            return result;
        }

        /// <summary>
        /// Unlike accept, an active session can also be rejected, since the check uses
        /// IsPendingOrActive. On success the blocking-error notification is re-evaluated.
        /// </summary>
        async Task<IResultInfo<Null>> IRemoteControlRequestManager.RejectRequest()
        {
            var remoteControlRequest = Database.Value.RemoteControls.TryGet(AppState.Value.CurrentGatewayId);
            if (remoteControlRequest == null || !remoteControlRequest.IsPendingOrActive(Clock.Value))
            {
                return ResultInfo.Success();
            }

            var result = await RemoteAccessControlManager._Reject(this, remoteControlRequest);

            if (result.Success)
            {
                _ShowOrHideBlockingErrorNotification();
            }
            else
            {
                MessageBox.Value.ShowInfo(this,
                    this.GetString(Resource.String.ERR_REJECTING_REMOTE_CONTROL_REQUEST), null);
            }

            return result;
        }

        /// <summary>
        /// Stores the opt-out, which also makes _CheckBlockingErrorsOnStart fall back to the base
        /// check, then re-evaluates the blocking-error notification.
        /// </summary>
        void IRemoteControlRequestManager.NeverShowRemoteControlRequests()
        {
            var preference = Database.Value.Preferences.GetDefault();
            preference.NeverShowRemoteControlRequests = true;
            Database.Value.Preferences.AddOrUpdate(preference);
            _ShowOrHideBlockingErrorNotification();
        }

        void IRemoteControlRequestManager.ShowRequestDetails()
        {
            _ShowRemoteControlRequestDialog();
        }

        /// <summary>
        /// If the dialog is already open, it is dismissed and the new one is shown after a delay
        /// through the pause handler; otherwise it is shown at once. Failures to dismiss or show
        /// are passed to the exception manager.
        /// </summary>
        private void _ShowRemoteControlRequestDialog()
        {
            var dialogFragment = (RemoteControlDialogFragment)this.SupportFragmentManager.FindFragmentByTag("RemoteControlDialogFragment");
            var action = new Action(() =>
            {
                try
                {
                    RemoteControlDialogFragment.NewIstance().Show(SupportFragmentManager, "RemoteControlDialogFragment");
                }
                catch (Exception ex)
                {
                    ExceptionManager.Manage(ex);
                }
            });

            if (dialogFragment != null)
            {
                try
                {
                    dialogFragment.Dismiss();
                }
                catch (Exception ex)
                {
                    ExceptionManager.Manage(ex);
                }
                m_showRemoteControlAction = action;
                m_pauseHandler.SendMessageDelayed((int)eMessageWhat.ShowRemoteControlRequest, 500); // avoids opening the dialog twice
            }
            else
            {
                action();
            }
        }

        private UtilsLite.Droid.PauseHandlerDelegate m_pauseHandler;

        /// <summary>
        /// Runs the pressure-prediction check and the hidden-zone fetch at the same time under one
        /// shared 30-second token; WhenAll completes when both finish and rethrows their failures.
        /// </summary>
        public static async Task PreInitialize(string gatewayId)
        {
            var tokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            var appState = new Injectable<AppState>();

            var tasks = new List<Task>()
            {
                CheckPressurePredictionAsync(appState, gatewayId, tokenSource.Token),
                new Injectable<IZoneService>().Value.GetIsHidden(appState.Value.AuthToken, gatewayId,tokenSource.Token),
            };

            await Task.WhenAll(tasks);
        }

        /// <summary>
        /// Stores the prediction result in the app state, then clears its low-pressure flag when
        /// the result's timestamp equals the one saved in the plant preferences, so the same
        /// prediction does not count as active again.
        /// </summary>
        private static async Task CheckPressurePredictionAsync(Injectable<AppState> appState, string gatewayId,
            CancellationToken cancellationToken)
        {
            var predictionMaintenanceService = new Injectable<IPredictionMaintenanceService>();
            var Database = new Injectable<IDatabase>();

            var predictionResult = await predictionMaintenanceService.Value.HasLowPressurePredictionAsync(
                appState.Value.AuthToken,
                gatewayId,
                cancellationToken);

            var preference = Database.Value.PlantPreferences.Get(appState.Value.CurrentGatewayId);
            appState.Value.HasLowPressurePrediction = predictionResult.Result;
            if (
            preference.LastHasLowPressurePrediction ==
                predictionResult.Result.Timestamp)
            {
                appState.Value.HasLowPressurePrediction.IsLowPressurePrediction = false;
            }
        }
    }
}
