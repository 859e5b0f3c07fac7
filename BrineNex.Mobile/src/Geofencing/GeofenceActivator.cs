/*
 * Drives geofence activation for one zone of the current gateway. TryActivate either takes a
 * permission answer from outside, asks the user with a dialog, or goes straight to _Activate. Each
 * answer and each runtime-permission result is stored as a Geofence event row. Once fine location
 * is granted and GeoLocationActivator succeeds, RequestGeofences checks that the plant has GPS
 * coordinates and a valid radius, opening EditGmapsLocationActivity through ConfigureGeofences
 * when they are missing. When the activator was created from TimeProgActivity, RequestGeofences
 * also enables the zone's geofence deroga on the server. Finally the gateway is added to
 * PlantsWithGeofencing in the preferences and a registration broadcast is sent to
 * BootBroadcastReceiver.
 */
using Android.App;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Core;
using UtilsLite.Patterns;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Core.Infrastructure;
using UtilsLite.Droid.RuntimePermissions;
using System.Linq;
using Android.Content;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.TimeProgramming;
using UtilsLite;
using UtilsLite.Threading;
using BrineNex.Mobile.Core.Services;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using Android.Util;
using UtilsLite.Droid;

namespace BrineNex.Mobile.Geofencing
{
    public class GeofenceActivator : InjectableBase
    {
        /// <summary>
        /// Injected services, each reached through its `_` member at the time of use.
        /// </summary>
        public readonly Injectable<IClock> Clock = new Injectable<IClock>();
        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
        public readonly Injectable<ICoreObjMapper> ObjMapper = new Injectable<ICoreObjMapper>();
        public readonly Injectable<IMessageBox> MessageBox = new Injectable<IMessageBox>();
        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();
        public readonly Injectable<IZoneService> ZoneService = new Injectable<IZoneService>();

        /// <summary>
        /// The activity hosts the dialogs, the permission request and the location editor;
        /// m_zoneNumber is the zone used for state snapshots and the server call.
        /// </summary>
        private Activity m_activity;
        private int m_zoneNumber;
        /// <summary>
        /// m_isConfiguringGeofence stays true from launching the location editor until its result
        /// returns, so repeated permission callbacks do not open the editor twice.
        /// </summary>
        private bool m_createdByTimeProg, m_createdBySmartFunction, m_isConfiguringGeofence;

        public GeofenceActivator(Activity activity, int zoneNumber)
        {
            // Both preconditions fail with their own id: a null activity, or a zone number of zero
            // or below.
            Check.That<PreCondition>()
                .WithId("180227104157")
                    .IsNotNull(activity)
                .WithId("201125101530")
                    .IsTrue(zoneNumber > 0);

            // The kind of host activity is fixed at construction and later decides whether the
            // server call runs and whether RequestGeofences goes on after opening the editor.
            m_createdByTimeProg = activity is TimeProgActivity;
            m_createdBySmartFunction = activity is GeofencingSmartFunctionActivity;

            m_activity = activity;
            m_zoneNumber = zoneNumber;
        }

        public void RequestGeofences()
        {
            // With no current gateway nothing is requested or stored.
            var appState = AppState._.TakeSnapshot(m_zoneNumber);
            if (appState.CurrentGatewayId.IsNullOrBlank())
            {
                return;
            }

            var plant = Database._.Plants.Get(appState.CurrentGatewayId);
            // A plant without coordinates or with an invalid radius first goes to the location
            // editor. Only a smart-function host carries on in the same call; other hosts finish
            // the registration in _OnEditGeofenceConfigCompleted.
            if (!LocationHelper.IsGpsCoordsDefined(plant.Location) || !LocationHelper.IsRadiusValid(plant.Location))
            {
                ConfigureGeofences();
                if (!m_createdBySmartFunction)
                    return;
            }

            if (m_createdByTimeProg)
            {
                var session = WorkerPool.Default.BeginSession<IResultInfo<Null>>(false);
                session.RunFunc(async () =>
                {
                    try
                    {
                        // Passing true enables the deroga. Each caught exception shows its own
                        // message and falls through to the failure result below.
                        return await ZoneService._.EnableOrDisableGeofenceDeroga(appState.AuthToken, appState.CurrentGatewayId, m_zoneNumber, true, default);
                    }
                    catch (TaskCanceledException)
                    {
                        MessageBox._.ShowInfo(m_activity, Application.Context.Resources.GetText(Resource.String.msg_EnergyOpsNotProcessed));
                    }
                    catch (InternetUnreachableException)
                    {
                        MessageBox._.ShowInfo(m_activity, Application.Context.Resources.GetString(Resource.String.msg_InternetUnreachable));
                    }
                    catch (Exception)
                    {
                        MessageBox._.ShowInfo(m_activity, Application.Context.Resources.GetText(Resource.String.msg_CannotSetZone));
                    }

                    return ResultInfo.Failure();
                });

                // The call waits up to 3000 for the session. A missing result or a failed one
                // stops here, so the plant is not recorded and no registration is broadcast.
                session.WaitForCompletion(3000);

                if (session.Result == null || !session.Result.Success)
                    return;
            }

            var prefs = Database._.Preferences.GetDefault();
            // Add reports whether the trimmed id was new, so preferences are written only when the
            // set changed; the broadcast below is sent either way.
            if (prefs.PlantsWithGeofencing.Add(appState.CurrentGatewayId.Trim()))
                Database._.Preferences.AddOrUpdate(prefs);

            _RequestGeofences();
        }

        public void ConfigureGeofences()
        {
            // Runs as the permission callback; deniedPerms is not examined here, so the editor
            // opens whatever the outcome of the request.
            void onLocAccepted(IEnumerable<string> deniedPerms)
            {
                //manage multiple calls on Activities with RequestPermissions instead real calls...
                if (m_isConfiguringGeofence)
                    return;

                string gateway = AppState._.CurrentGatewayId;
                if (gateway.IsNullOrBlank())
                    return;

                m_isConfiguringGeofence = true;

                Intent intent = new Intent(m_activity, typeof(EditGmapsLocationActivity));
                intent.PutExtra("GatewayId", gateway);
                intent.PutExtra("UseForGeofencing", true);
                // The editor receives the gateway, a geofencing-mode flag and whether the host is
                // the time-program screen.
                intent.PutExtra("CreatedByTimeProg", m_createdByTimeProg);

                intent.AddFlags(ActivityFlags.SingleTop);
                // The editor's result comes back to _OnEditGeofenceConfigCompleted.
                UtilsLite.Droid.ActivityHelper.MyStartActivityForResult(m_activity, intent, _OnEditGeofenceConfigCompleted);
            }

            RuntimePermissionsService.RequestPermissions("android.permission.ACCESS_FINE_LOCATION".Enumerate(), onLocAccepted);
        }

        /// <summary>
        /// The zone is looked up with the zoneNumber argument, while later steps use the number
        /// given to the constructor.
        /// </summary>
        public void TryActivate(int zoneNumber, bool? externalPermission = null)
        {
            Zone zone = Database._.Zones.TryGet(AppState._.CurrentGatewayId, zoneNumber);
            Preference prefs = Database._.Preferences.GetDefault();

            // An answer supplied by the caller skips both the stored-state check and the dialog.
            if (externalPermission != null)
            {
                _AcceptAndActivate(externalPermission.Value);
                return;
            }
            // If the zone's deroga is off or the gateway is not yet in PlantsWithGeofencing, the
            // user is asked first; otherwise activation proceeds at once.
            if (!zone.GeofenceDerogaEnabled ||
                !prefs.PlantsWithGeofencing.Contains(AppState._.CurrentGatewayId))
            {
                _AskLocalizationPermissions();
                return;
            }

            _Activate();
        }

        /// <summary>
        /// Sends an explicit intent with the register action, so it reaches BootBroadcastReceiver
        /// and follows the same path as the boot broadcast.
        /// </summary>
        private static void _RequestGeofences()
        {
            Intent intent = new Intent(Application.Context, typeof(BootBroadcastReceiver));
            intent.SetAction(BootBroadcastReceiver.INTENT_ACTION_REGISTER);
            Application.Context.SendBroadcast(intent);
        }

        private void _OnEditGeofenceConfigCompleted(Result result, Intent output, Activity receiver)
        {
            // The guard is cleared before the result check, so a cancelled edit still lets
            // ConfigureGeofences open the editor again.
            m_isConfiguringGeofence = false;
            if (result != Result.Ok)
                return;

            string gateway = AppState._.TakeSnapshot(m_zoneNumber).CurrentGatewayId;
            if (gateway.IsNullOrBlank())
                return;

            var prefs = Database._.Preferences.GetDefault();

            if (prefs.PlantsWithGeofencing.Add(AppState._.CurrentGatewayId.Trim()))
                Database._.Preferences.AddOrUpdate(prefs);
            _RequestGeofences();
        }

        private void _AskLocalizationPermissions()
        {
            #region BranchingLogic

            // The positive button maps to true and the negative to false; both lead to
            // _AcceptAndActivate.
            Action<bool> setupLoc = (bool accepted) =>
            {
                _AcceptAndActivate(accepted);
            };
            string positive = m_activity.Resources.GetText(Resource.String.query_AcceptLocalization);
            string negative = m_activity.Resources.GetText(Resource.String.query_DeclineLocalization);

            string neutral = m_activity.GetText(Resource.String.btn_Cancel);

            string msg = m_activity.Resources.GetText(Resource.String.msg_EnableLocalization);

            // Only the positive and negative actions are passed; no callback is given for the
            // neutral cancel label.
            MessageBox._.ShowConfirm(m_activity, msg, () => setupLoc(true), () => setupLoc(false), 
                                     positive, negative, neutral, stackButtonsVertically: false);
            #endregion
        }

        private void _AcceptAndActivate(bool accepted)
        {
            // Every answer, accepted or refused, is stored with the current gateway and UTC time.
            Database._.Geofences.AddOrUpdate(new Geofence()
            {
                Event = accepted ? eGeofenceEvent.Accepted : eGeofenceEvent.Refused,
                GatewayId = AppState._.CurrentGatewayId,
                Timestamp = Clock._.UtcNow
            });

            // On Android versions without runtime permissions, fine location is granted at
            // install, so an accepted answer also records AppPermissionAccepted. The one-second
            // offset gives that entry a later timestamp than the Accepted row.
            if (accepted && DroidVersion.IsAndroidLollipopOrBelow())
                Database._.Geofences.AddOrUpdate(new Geofence()
                {
                    GatewayId = AppState._.CurrentGatewayId,
                    Timestamp = Clock._.UtcNow.AddSeconds(1),
                    Event = eGeofenceEvent.AppPermissionAccepted,
                });

            if (accepted)
                _Activate();
        }

        private void _Activate()
        {
            void onLocAccepted(IEnumerable<string> deniedPerms)
            {
                var appState = AppState._.TakeSnapshot(m_zoneNumber);
                if (appState.CurrentGatewayId.IsNullOrBlank())
                    return;

                // The permission counts as granted only when no requested permission was denied;
                // the result is stored either way.
                bool accepted = deniedPerms.IsEmpty();
                Database._.Geofences.AddOrUpdate(new Geofence()
                {
                    GatewayId = appState.CurrentGatewayId,
                    Timestamp = Clock._.UtcNow,
                    Event = accepted ? eGeofenceEvent.AppPermissionAccepted : eGeofenceEvent.AppPermissionRefused
                });

                // RequestGeofences runs only when the permission is granted and
                // GeoLocationActivator.Activate returns true.
                if (accepted && new GeoLocationActivator(m_activity, m_zoneNumber).Activate())
                    RequestGeofences();
            }

            RuntimePermissionsService.RequestPermissions("android.permission.ACCESS_FINE_LOCATION".Enumerate(), onLocAccepted);
        }
    }
}
