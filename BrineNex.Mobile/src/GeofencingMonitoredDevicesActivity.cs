/*
 * Shows whether this phone is enlisted for geofence tracking of the current plant, and how many
 * mobile devices are tracked for that plant. OnCreate takes the lowest zone number of the current
 * gateway, wires the switch and the change-location button, and queues an InitInfoSync message on
 * a pause handler. That message fetches the tracked-device map from the geofencing service and
 * then queues TrackedDevicesUpdated, which recounts the devices into the label. OnResume sets the
 * switch from local preferences, resumes the handler and subscribes to database events, while
 * OnPause pauses the handler and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Android.Widget;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Analitics;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Communications.Proxies;
using UtilsLite.Droid;
using BrineNex.Mobile.Core.Operations;
using SQLite.Repos;
using BrineNex.Mobile.Entities;
using UtilsLite.Patterns;
using System.Threading;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Geofencing;
using UtilsLite;
using UtilsLite.Extensions;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;

namespace BrineNex.Mobile {
    [Activity( ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppThemeCaret" )]
    public class GeofencingMonitoredDevicesActivity : FragmentActivityBase 
    {
        private readonly Injectable<IGeofencingService> GeofencingService = new Injectable<IGeofencingService>();
        private readonly Injectable<IGeofenceSyncronizationExecutorSettings> Settings = new Injectable<IGeofenceSyncronizationExecutorSettings>();
        public readonly Injectable<IZoneService> ZoneService = new Injectable<IZoneService>();

        private TextView txtSwitch;
        private SwitchCompat btnSwitch;
        private TextView txtNumbOfDevices;
        private Button btnChangePlantLocation;

        private GeofenceActivator m_geofenceActivator;

        private int _zoneNumber;

        public override string ScreenName => ScreenClassName.Value.GeofencingMonitoredDevices;

        /// <summary>
        /// Server list keyed by device id. It is empty until the first successful fetch, is
        /// replaced as a whole on success, and is left unchanged when a fetch fails.
        /// </summary>
        private Dictionary<string, MobileDeviceInfoDTO> _TrackedMobileDevices = new Dictionary<string, MobileDeviceInfoDTO>();

        private PauseHandlerDelegate m_pauseHandler;

        protected override void OnCreate( Bundle savedInstanceState ) {
            base.OnCreate( savedInstanceState );
            

            // Min on an empty sequence throws, so the current gateway must have at least one zone
            // before this screen opens.
            _zoneNumber = Database.Value.Zones.Where( AppState.Value.CurrentGatewayId ).Select( x => x.ZoneNumber ).Min();
            
            this.SetContentView( Resource.Layout.geofwncingmonitoreddevicesactivity );

            _SetToolbarAsActionBar(true);
            _SetActionBarTitle( Resources.GetString( Resource.String.geofenceMonitoredDevicesTitle ) );
            txtSwitch = FindViewById<TextView>( Resource.Id.txtSwitch );
            btnSwitch = FindViewById<SwitchCompat>( Resource.Id.btnSwitch );
            txtNumbOfDevices = FindViewById<TextView>( Resource.Id.txtNumbOfDevices );
            btnChangePlantLocation = FindViewById<Button>( Resource.Id.btnChangePlantLocation );

            btnSwitch.ContentDescription = "switch-monitored-devices-geofencing";

            // Each click builds a new activator and replaces the one held in m_geofenceActivator.
            btnChangePlantLocation.Click += ( s, e ) => {
                m_geofenceActivator = new GeofenceActivator( this, _zoneNumber );
                m_geofenceActivator.ConfigureGeofences();
            };

            // Click fires only on user taps, so assigning Checked in OnResume does not run
            // _SwitchChanged.
            btnSwitch.Click += ( s, e ) => {
                _SwitchChanged();
            };

            // The first sync goes through the pause handler like every later message, so both the
            // fetch and the label update follow its pause and resume gating.
            m_pauseHandler = new PauseHandlerDelegate( _PauseHandleMessage );
            Message message = m_pauseHandler.ObtainMessage( (int)_PauseHandlerMessage.InitInfoSync );
            m_pauseHandler.SendMessage( message );
        }

        protected override void OnResume() {
            base.OnResume();

            // The switch state comes from the local PlantsWithGeofencing preference, not from the
            // server device list.
            if ( Database.Value.Preferences.GetDefault().PlantsWithGeofencing.Contains( AppState.Value.CurrentGatewayId ) ) {
                txtSwitch.Text = GetString( Resource.String.setDeviceToTrackOn );
                btnSwitch.Checked = true;
            } else {
                txtSwitch.Text = GetString( Resource.String.setDeviceToTrackOff );
                btnSwitch.Checked = false;
            }

            // update tracked devices count
            _UpdateNumOfTrackedDevices();

            // sync with backend
            m_pauseHandler.Resume();

            // These subscriptions are undone in OnPause. The pair must stay balanced, or the
            // handler runs once for each extra subscription.
            Database.Value.EntityAdded += _Handle_Database_EntityAddedOrChanged;
            Database.Value.EntityChanged += _Handle_Database_EntityAddedOrChanged;
        }

        protected override void OnPause() {
            base.OnPause();
            m_pauseHandler.Pause();
            Database.Value.EntityAdded -= _Handle_Database_EntityAddedOrChanged;
            Database.Value.EntityChanged -= _Handle_Database_EntityAddedOrChanged;
        }

        private void _Handle_Database_EntityAddedOrChanged( object sender, UtilsLite.EventArgs<IEntity> e ) {

            // Only Preference entities matter, because the count reads PlantsWithGeofencing. This
            // triggers a local recount, not a new server fetch.
            if ( ( e.Value is Preference ) ) {
                Message m = m_pauseHandler.ObtainMessage( (int)_PauseHandlerMessage.TrackedDevicesUpdated );
                m_pauseHandler.SendMessage( m );
            }
        }

        /// <summary>
        /// Because this is async void, exceptions cannot reach a caller. The outer catch covers
        /// failures outside the inner try, such as TakeSnapshot.
        /// </summary>
        private async void _PauseHandleMessage( Message obj ) {
            try {

                switch ( obj.What ) {
                    case (int)_PauseHandlerMessage.InitInfoSync:
                        // The snapshot supplies the auth token and gateway id for the request.
                        var snapshot = AppState.Value.TakeSnapshot( _zoneNumber );

                        try {

                            ProxyResult<Dictionary<string, MobileDeviceInfoDTO>> result = await GeofencingService.Value.TrackedMobileDevices(
                                                                                                snapshot.AuthToken,
                                                                                                snapshot.CurrentGatewayId,
                                                                                                CancellationToken.None );
                            // When the request fails, the previous map is kept, but the recount is
                            // still queued so the label reflects the local switch state.
                            if ( result.Success ) {
                                _TrackedMobileDevices = result.Result;
                            }

                            Message m = m_pauseHandler.ObtainMessage( (int)_PauseHandlerMessage.TrackedDevicesUpdated );
                            m_pauseHandler.SendMessage( m );

                        }
                        catch ( InternetUnreachableException ) {
                            // When offline, only an info box is shown and no recount is queued.
                            MessageBox.Value.ShowInfo( this, this.Resources.GetString( Resource.String.ActionNotAvailableOffline ), null );
                        }
                        catch ( Exception e ) {
                            ExceptionManager.Manage( e );
                        }

                        break;
                    case (int)_PauseHandlerMessage.TrackedDevicesUpdated:
                        _UpdateNumOfTrackedDevices();
                        break;

                }


            }
            catch ( Exception e ) {

                ExceptionManager.Manage( e );
            }
        }

        /// <summary>
        /// Counts the union of server device ids and this phone's id, ignoring case. For example,
        /// if the server returns "A1" and "b2", and the local id is "a1" with the plant enabled,
        /// the set is {A1, b2} and the label shows 2. With the plant disabled, "a1" removes "A1"
        /// and the label shows 1.
        /// </summary>
        private void _UpdateNumOfTrackedDevices() {

            var preference = Database.Value.Preferences.GetDefault();

            // count devices inside server collection AND local collection
            var hashset = new HashSet<string>( System.StringComparer.OrdinalIgnoreCase );

            _TrackedMobileDevices.Keys.Each( x => hashset.Add( x ) );

            if ( preference.PlantsWithGeofencing.Contains( AppState.Value.CurrentGatewayId ) ) {
                hashset.Add( Settings.Value.UniqueDeviceId );
            } else {
                // Removing the local id keeps this phone out of the count even if the server still
                // lists it, so the number follows the local switch.
                hashset.Remove( Settings.Value.UniqueDeviceId );
            }

            txtNumbOfDevices.Text = hashset.Count.ToString();
        }

        /// <summary>
        /// Checked is read after the tap has already toggled it, so true means the user just turned
        /// tracking on.
        /// </summary>
        private async void _SwitchChanged() {
            if ( btnSwitch.Checked ) {
                MessageBox.Value.ShowConfirm(
                    this,
                    this.GetString(Resource.String.geofence_switch_willchange),
                    () => {
                        m_geofenceActivator = new GeofenceActivator(this, _zoneNumber);
                        // Activation runs only from the confirm callback; the cancel callback does
                        // nothing.
                        m_geofenceActivator.TryActivate(_zoneNumber, true);

                        txtSwitch.Text = this.Resources.GetText(Resource.String.setDeviceToTrackOn);
                        AnalyticsService.Current.LogEvent("set_geofencing_device_on");
                    },
                    () => {
                        // do nothing
                    },
                    okText: this.GetString(Resource.String.geofence_monitoredDevices_track),
                    title: this.GetString(Resource.String.dialog_geofence_removeplant_title),
                    cancelText: this.GetString(Resource.String.dialog_geofence_removeplant_confirm)
                );

            } else {

                var plant = AppState.Value.CurrentGatewayId;

                // If the gateway id is blank, no unsubscribe is issued and the label text is left
                // as it was.
                if ( !plant.IsNullOrBlank() ) {

                    GeofencingService.Value
                                .Unsubscribe( plant );

                    txtSwitch.Text = this.Resources.GetText( Resource.String.setDeviceToTrackOff );

                }
            }

            // A resync is queued in both branches right after the dialog is shown or the
            // unsubscribe is issued. Later Preference changes trigger further recounts through the
            // database event.
            Message m = m_pauseHandler.ObtainMessage( (int)_PauseHandlerMessage.InitInfoSync );
            m_pauseHandler.SendMessage( m );
        }

        /// <summary>
        /// The messages of the pause handler: sync the tracking info, show the tracked devices.
        /// </summary>
        private enum _PauseHandlerMessage
        {
            /// <summary>
            /// These values are the Message.What codes, cast in when sending and compared when
            /// handling, so they must stay distinct.
            /// </summary>
            InitInfoSync = 1,
            TrackedDevicesUpdated = 2,
        }
    }
}
