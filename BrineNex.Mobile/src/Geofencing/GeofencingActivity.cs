/*
 * Shows and edits the geofencing settings for one zone of the current plant. OnCreate reads the
 * zone number and the enabled flag from the intent. It colors the learning level of the active
 * heating program, adds the deroga fragment and sets up the geofencing switch and button. Fetching
 * tracked devices and refreshing their count both go through a pause-aware message handler. That
 * way server results and Preference changes update the count only through _HandleMessage. The
 * switch subscribes or unsubscribes the current plant. The fragment's deroga toggle calls back
 * into OnCheckChange, which sends the change to the server.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using Utils=BrineNex.Mobile.Infrastructure.DroidResourcesHelper;
using System.Collections.Generic;
using BrineNex.Common.Communications.Models;
using System.Threading.Tasks;
using AndroidX.Fragment.App;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Geofencing
{
    /// <summary>
    /// Locked to portrait. The zone number and the enabled flag come from the intent extras written
    /// by StartMe.
    /// </summary>
    [global::Android.App.Activity(Theme = "@style/AppThemeCaret", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class GeofencingActivity : FragmentActivityBase<GeofencingActivity.MyState>, IDerogaGeofencingCheckedChanged
    {
        /// <summary>
        /// Replaced with a new instance on every switch-on or button click, so only the latest
        /// activator stays referenced.
        /// </summary>
        GeofenceActivator m_geofenceActivator;
        
        /// <summary>
        /// Routes the ObtainDevices and DevicesObatined messages to _HandleMessage. It is paused
        /// and resumed with the activity.
        /// </summary>
        UtilsLite.Droid.PauseHandlerDelegate m_pauseHandler;
        
        /// <summary>
        /// Remembers the level last passed to _ColorLearningLevel.
        /// </summary>
        ePilotLearningLevel m_learningLevel;

        public override string ScreenName
        {
            get { return ScreenClassName.@_.Geofencing; }
        }

        /// <summary>
        /// Each of these view properties calls FindViewById on every access instead of caching the
        /// view.
        /// </summary>
        public TextView TxtNumberOfDevices
        {
            get { return FindViewById<TextView>(Resource.Id.geofencing_txt_numOfDevices); }
        }

        public TextView TxtLowLevel
        {
            get { return FindViewById<TextView>(Resource.Id.geofencing_txt_low); }
        }

        public TextView TxtMediumLevel
        {
            get { return FindViewById<TextView>(Resource.Id.geofencing_txt_medium); }
        }

        public TextView TxtHighLevel
        {
            get { return FindViewById<TextView>(Resource.Id.geofencing_txt_high); }
        }

        public TextView TxtLevelDescription
        {
            get { return FindViewById<TextView>(Resource.Id.txtLevelDescription); }
        }
        public TextView TxtUsePositionOn
        {
            get { return FindViewById<TextView>(Resource.Id.geofencing_txt_position); }
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            // Starts empty so _UpdateNumOfTrackedDevices can read the keys before the server
            // replies.
            _State.TrackedMobileDevices = new Dictionary<string, MobileDeviceInfoDTO>();

            m_pauseHandler = new UtilsLite.Droid.PauseHandlerDelegate(_HandleMessage);

            SetContentView(Resource.Layout.Geofencing);
            
            _SetToolbarAsActionBar();
            _SetActionBarTitle(Resources.GetString(Resource.String.GeofencingTitle));

            var defaultColor = Utils.GetColor(Resource.Color.ZoneDefault, Theme);

            TxtLowLevel.SetBackgroundColor(defaultColor);
            TxtMediumLevel.SetBackgroundColor(defaultColor);
            TxtHighLevel.SetBackgroundColor(defaultColor);

            // All three level cells start in the default color and the count starts at zero, which
            // is what the screen shows when the early return below is taken.
            TxtNumberOfDevices.Text = "0";

            var snapshot = AppState.@_.TakeSnapshot(ZoneNumber);

            // With no current plant the screen stays in its default state: no fragment, no switch
            // handler, no click handler and no device fetch.
            if(snapshot.CurrentGatewayId.IsNullOrBlank(true))
                return;

            // The plant mode decides which time program is active for this zone. That program's
            // learning level is what gets highlighted.
            var progId = PlantModeHelper.ActiveTimeProgForZone(Database.@_.PlantData.Get(snapshot.CurrentGatewayId).PlantMode.Value, ZoneNumber);

            var timeProg = Database.@_.TimeProgs.GetOrDefault(snapshot.CurrentGatewayId, progId);

            // Only a heating program in an enabled view colors a level. Otherwise all three cells
            // keep the default color.
            if (timeProg != null && timeProg.ProgId.IsHeatingProg() && EnabledView)
                _ColorLearningLevel(timeProg.LearningLevel);

            var ft = SupportFragmentManager.BeginTransaction();

            var zone = Database.@_.Zones.Get(snapshot.CurrentGatewayId, ZoneNumber);

            string text = Resources.GetText(Resource.String.geofencing_deroga_text);
            // The fragment starts checked only if the zone has geofence deroga enabled and the
            // view is editable. Its tag includes the zone number, so each zone has its own tag.
            var fragment = DerogaGeofencingFragment.NewInstance(zone.GeofenceDerogaEnabled && EnabledView, zone.ZoneNumber, EnabledView, text);

            _SafeAddFragment(fragment, "DerogaGeofencingFragment|{0}".FormatMe(zone.ZoneNumber), ft, Resource.Id.deroga_geofencing_fragment_container);

            ft.Commit();

            var geofencingButton = FindViewById<Button>(Resource.Id.geofencing_btn_setGeofences);

            var switchButton = FindViewById<SwitchCompat>(Resource.Id.geofencing_sw_geofencing);

            TxtUsePositionOn.Text = Resources.GetText(Resource.String.geofencing_using_home_position);

            // A read-only view hides the configure button and disables the switch, so neither
            // handler below can be triggered by the user.
            if (!EnabledView)
            {
                ViewHelper.Visible(geofencingButton, false);

                switchButton.Enabled = false;
            }


            // Checked is set before the CheckedChange handler is attached, so showing the saved
            // state does not start an activation. The count shows 1 for this device until the
            // server list arrives.
            if (Database.@_.Preferences.GetDefault().PlantsWithGeofencing.Contains(snapshot.CurrentGatewayId) && EnabledView)
            {
                TxtUsePositionOn.Text = Resources.GetText(Resource.String.geofencing_using_mobile_position);
                switchButton.Checked = true;
                TxtNumberOfDevices.Text = 1.ToString();
            }


            switchButton.CheckedChange += _Handle_ChkGeofencing_Enabled;

            geofencingButton.Click += (s, e) =>
                                {
                                    m_geofenceActivator = new GeofenceActivator(this, ZoneNumber);

                                    m_geofenceActivator.ConfigureGeofences();
                                };


            // Devices are fetched only online: not in demo mode, with an authenticated token and
            // an editable view.
            if (!AppState.@_.DemoMode && snapshot.AuthToken.Authenticated && EnabledView)
            {
                Message message = m_pauseHandler.ObtainMessage((int)eGeofencingActivityMessage.ObtainDevices);
                m_pauseHandler.SendMessage(message);
            }
        }

        void _ColorLearningLevel(ePilotLearningLevel learningLevel)
        {
            m_learningLevel = learningLevel;

            // Fixed and Manual share the low cell, Comfort uses the medium cell and Economy the
            // high cell. Any other level throws.
            switch (m_learningLevel)
            {
                case ePilotLearningLevel.Fixed:
                case ePilotLearningLevel.Manual:
                    var firstBtnColor = Utils.GetColor(Resource.Color.geofencing_green, Theme);
                    TxtLowLevel.SetBackgroundColor(firstBtnColor);
                    TxtLowLevel.SetTextColor(Color.White);
                    TxtLevelDescription.Text = Resources.GetText(Resource.String.geofenceLowLevelDescription);
                    // Tapping the highlighted cell shows or hides the level description. Only that
                    // one cell gets a handler.
                    TxtLowLevel.Click += (s, e) =>
                                    {
                                        TxtLevelDescription.Visibility = TxtLevelDescription.Visibility == ViewStates.Visible
                                                                       ? TxtLevelDescription.Visibility = ViewStates.Gone
                                                                       : TxtLevelDescription.Visibility = ViewStates.Visible;
                                    };
                    break;
                case ePilotLearningLevel.Comfort:
                    var secondBtnColor = Utils.GetColor(Resource.Color.geofence_midLevel, Theme);
                    TxtMediumLevel.SetBackgroundColor(secondBtnColor);
                    TxtMediumLevel.SetTextColor(Color.White);
                    TxtLevelDescription.Text = Resources.GetText(Resource.String.geofenceMediumLevelDescription);
                    TxtMediumLevel.Click += (s, e) =>
                                    {
                                        TxtLevelDescription.Visibility = TxtLevelDescription.Visibility == ViewStates.Visible
                                                                       ? TxtLevelDescription.Visibility = ViewStates.Gone
                                                                       : TxtLevelDescription.Visibility = ViewStates.Visible;
                                    };
                    break;
                case ePilotLearningLevel.Economy:
                    var thirdBtnColor = Utils.GetColor(Resource.Color.geofence_high, Theme);
                    TxtHighLevel.SetBackgroundColor(thirdBtnColor);
                    TxtHighLevel.SetTextColor(Color.White);
                    TxtLevelDescription.Text = Resources.GetText(Resource.String.geofenceHighLevelDescription);
                    TxtHighLevel.Click += (s, e) =>
                                    {
                                        TxtLevelDescription.Visibility = TxtLevelDescription.Visibility == ViewStates.Visible
                                                                       ? TxtLevelDescription.Visibility = ViewStates.Gone
                                                                       : TxtLevelDescription.Visibility = ViewStates.Visible;
                                    };
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        protected override void OnPause()
        {
            base.OnPause();

            // While paused, the handler does not run _HandleMessage directly. Resume lets it
            // continue.
            m_pauseHandler.Pause();

            // Removed here and added again in OnResume, so there is exactly one subscription while
            // the activity is in the foreground and none while it is paused.
            Database.@_.EntityAdded -= _Handle_Database_EntityAddedOrChanged;
            Database.@_.EntityChanged -= _Handle_Database_EntityAddedOrChanged;
        }

        protected override void OnResume()
        {
            base.OnResume();

            m_pauseHandler.Resume();

            Database.@_.EntityAdded += _Handle_Database_EntityAddedOrChanged;
            Database.@_.EntityChanged += _Handle_Database_EntityAddedOrChanged;
        }

        /// <summary>
        /// Declared async void, so the outer catch is what stops an unhandled exception from
        /// escaping to the process.
        /// </summary>
        async void _HandleMessage(Message obj)
        {
            try
            {
                var id = (eGeofencingActivityMessage)obj.What;
                
                switch (id)
                {
                    case eGeofencingActivityMessage.ObtainDevices:
                        {
                            var snapshot = AppState.@_.TakeSnapshot(ZoneNumber);

                            try
                            {
                                var proxyResult = await GeofencingService.@_.TrackedMobileDevices(snapshot.AuthToken, snapshot.CurrentGatewayId, CancellationToken.None);

                                // A failed result keeps the previous dictionary, but the count is
                                // still refreshed from it.
                                if (proxyResult.Success)
                                {
                                    _State.TrackedMobileDevices = proxyResult.Result;
                                }

                                // The count is updated through a second message rather than
                                // directly, so the UI change also goes through the pause handler.
                                Message message = m_pauseHandler.ObtainMessage((int)eGeofencingActivityMessage.DevicesObatined);
                                m_pauseHandler.SendMessage(message);
                            }
                            catch (InternetUnreachableException)
                            {
                                // With no connectivity, an info box is shown and the count is not
                                // refreshed.
                                MessageBox.@_.ShowInfo(this, Resources.GetString(Resource.String.SmsError), null);
                            }
                            catch (Exception e)
                            {
                                ExceptionManager.Manage(e);
                            }
                        }
                        break;
                    case eGeofencingActivityMessage.DevicesObatined:
                        _UpdateNumOfTrackedDevices();
                        break;
                }
            }
            catch (Exception e)
            {
                ExceptionManager.Manage(e);
            }
        }

        void _UpdateNumOfTrackedDevices()
        {
            var preference = Database.@_.Preferences.GetDefault();

            // The set ignores case. Example: the server returns "abc" and "DEF" and this device id
            // is "def". If the plant is geofenced, adding "def" matches "DEF" and the count is 2.
            // If it is not, removing "def" drops "DEF" and the count is 1.
            var devices = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

            _State.TrackedMobileDevices.Keys.Each(x => devices.Add(x));

            // This device counts only while the current plant is in its geofencing list, whatever
            // the server reported for it.
            if (preference.PlantsWithGeofencing.Contains(AppState.@_.CurrentGatewayId))
            {
                devices.Add(Settings.@_.UniqueDeviceId);
            }
            else
            {
                devices.Remove(Settings.@_.UniqueDeviceId);
            }

            TxtNumberOfDevices.Text = devices.Count.ToString();
        }

        void _Handle_Database_EntityAddedOrChanged(object sender, UtilsLite.EventArgs<SQLite.Repos.IEntity> e)
        {
            // Any added or changed Preference triggers a recount, because the geofencing list is
            // stored in the default preference.
            if(e.Value is Preference)
            {
                var message = m_pauseHandler.ObtainMessage((int)eGeofencingActivityMessage.DevicesObatined);
                m_pauseHandler.SendMessage(message);
            }
        }

        void _Handle_ChkGeofencing_Enabled(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Turning the switch on starts activation through a new GeofenceActivator. The label
            // changes at once, without waiting for the activation result.
            if (e.IsChecked)
            {
                m_geofenceActivator = new GeofenceActivator(this, ZoneNumber);
                m_geofenceActivator.TryActivate(ZoneNumber);
                TxtUsePositionOn.Text = Resources.GetText(Resource.String.geofencing_using_mobile_position);
                return;
            }
                        
            var currentPlant = AppState.@_.CurrentGatewayId;

            // Turning the switch off unsubscribes the current plant and restores the home-position
            // label. With no current plant nothing happens.
            if (!currentPlant.IsNullOrBlank(true))
            {
                GeofencingService.@_.Unsubscribe(currentPlant);
                TxtUsePositionOn.Text = Resources.GetText(Resource.String.geofencing_using_home_position);
            }
        }

        /// <summary>
        /// The fragment uses the returned bool: true when the server accepted the change, false on
        /// any reported failure. The snapshot uses this activity's zone, while the request uses the
        /// zone passed in.
        /// </summary>
        async Task<bool> IDerogaGeofencingCheckedChanged.OnCheckChange(int zoneNumber, bool isChecked)
        {
            var tokenSource = new CancellationTokenSource();

            var appState = AppState.@_.TakeSnapshot(ZoneNumber);

            if (appState.CurrentGatewayId.IsNullOrBlank(true))
                return false;

            // The wait box is tied to the token source and is dismissed when the using block ends,
            // on every return path.
            using (MessageBox.@_.ShowWait(this, tokenSource))
            {
                try
                {
                    var result = await ZoneService.@_.EnableOrDisableGeofenceDeroga(appState.AuthToken, appState.CurrentGatewayId, zoneNumber, isChecked, tokenSource.Token);
                    if (result.Success)
                    {
                        var switchButton = FindViewById<SwitchCompat>(Resource.Id.geofencing_sw_geofencing);

                        // Checked is set to false, which raises CheckedChange only if the switch
                        // was on. That runs the unsubscribe branch of
                        // _Handle_ChkGeofencing_Enabled.
                        if (!Database.@_.Preferences.GetDefault().PlantsWithGeofencing.Contains(appState.CurrentGatewayId))
                        {
                            switchButton.Checked = false;
                        }
                        return true;
                    }
                    else
                    {
                        MessageBox.@_.ShowError(this, Resources.GetString(Resource.String.MsgSetDerogaFailed));
                        return false;
                    }
                }
                catch (TaskCanceledException)
                {
                    MessageBox.@_.ShowInfo(this, Resources.GetString(Resource.String.RequestTimedOut));
                    return false;
                }
                catch (InternetUnreachableException)
                {
                    MessageBox.@_.ShowInfo(this, Resources.GetString(Resource.String.SmsError));
                    return false;
                }
            }
        }

        /// <summary>
        /// Held as the activity's _State. It is a data contract, so the device dictionary is
        /// serialized under the name "mobileDevices".
        /// </summary>
        [DataContract]
        public class MyState
        {
            [DataMember(Name = "mobileDevices")]
            public Dictionary<string, MobileDeviceInfoDTO> TrackedMobileDevices { get; set; }
        }

        /// <summary>
        /// Injectable dependencies. Settings supplies the UniqueDeviceId compared in
        /// _UpdateNumOfTrackedDevices.
        /// </summary>
        public readonly Injectable<IGeofencingService> GeofencingService = new Injectable<IGeofencingService>();

        public readonly Injectable<IZoneService> ZoneService = new Injectable<IZoneService>();

        public readonly Injectable<Core.Operations.IGeofenceSyncronizationExecutorSettings> Settings = new Injectable<Core.Operations.IGeofenceSyncronizationExecutorSettings>();
        
        /// <summary>
        /// The only way shown to open this screen with both extras set. enabledView false makes the
        /// whole screen read-only.
        /// </summary>
        public static void StartMe(global::Android.App.Activity context, int zoneNumber, bool enabledView)
        {
            Intent intent = new Intent(context, typeof(GeofencingActivity));
            intent.PutExtra(IntentKeys.ZoneNumber, zoneNumber);
            intent.PutExtra(IntentKeys.EnabledView, enabledView);
            context.StartActivity(intent);
        }

        public static class IntentKeys
        {
            public const string ZoneNumber = "ZoneNumber";

            public static string EnabledView = "EnabledView";
        }

        public int ZoneNumber
        {
            // Returns 0 when the extra is missing.
            get { return Intent.GetIntExtra(IntentKeys.ZoneNumber, default(int)); }
        }

        public bool EnabledView
        {
            // Returns false when the extra is missing, which gives the read-only layout.
            get { return Intent.GetBooleanExtra(IntentKeys.EnabledView, default(bool)); }
        }
    }
}
