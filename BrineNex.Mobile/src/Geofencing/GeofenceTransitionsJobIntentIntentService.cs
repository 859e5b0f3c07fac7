/*
 * Turns geofence broadcasts into stored Enter/Exit records and keeps this device's geofence
 * registrations current. OnHandleWork treats boot, register and alarm intents as requests to
 * rebuild the registrations. It reads every other intent as a geofencing event. For each plant
 * that is still geofenced, it writes a Geofence entity and then pushes the queue to the server.
 * _AddGeofences builds one circular geofence per whitelisted plant and registers them with Play
 * services. OnComplete receives the result of that registration, and on failure it sets an alarm
 * whose broadcast carries the action that leads back into the registration path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Extensions;
using Android.Gms.Location;
using Android.Gms.Tasks;
using AndroidX.Core.App;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using Geofence = Android.Gms.Location.Geofence;

namespace BrineNex.Mobile.Geofencing
{
    /// <summary>
    /// The system job scheduler binds with BIND_JOB_SERVICE, so the service must require that
    /// permission. Work is then delivered through the JobIntentService base.
    /// </summary>
    [Service(Permission = "android.permission.BIND_JOB_SERVICE", Enabled = true, Exported = true)]
    public class GeofenceTransitionsJobIntentIntentService : JobIntentServiceBase, IOnCompleteListener
    {
        /// <summary>
        /// Assigned anew on every registration attempt in _AddGeofences.
        /// </summary>
        Android.Gms.Location.GeofencingClient m_geofencingClient;
        /// <summary>
        /// Given as milliseconds: 60 * 1000 = 60,000 ms, so transitions may be reported up to one
        /// minute late.
        /// </summary>
        private const int k_notificationResponsivenessMs = 60 * 1000;
        /// <summary>
        /// 10 * 60 * 1000 = 600,000 ms, so a dwell transition needs ten minutes inside a region.
        /// </summary>
        private const int k_loiteringDelayMs = 10 * 60 * 1000;


        /// <summary>
        /// Every caller queues work under the same job id, so intents for this service are handled
        /// one at a time by OnHandleWork.
        /// </summary>
        public static void EnqueueWork(Context context, Intent intent)
        {
            JobIntentService.EnqueueWork(context, Java.Lang.Class.FromType(typeof(GeofenceTransitionsJobIntentIntentService)), GeofenceTransitionsJobIntentIntentServiceId, intent);
        }
        

        protected override void OnHandleWork(Intent intent)
        {
            // Registered geofences do not survive a reboot, so a boot, an explicit register
            // request or the retry alarm all rebuild the whole set instead of handling an event.
            if (intent.Action == Intent.ActionBootCompleted || intent.Action == BootBroadcastReceiver.INTENT_ACTION_REGISTER || intent.Action == BootBroadcastReceiver.INTENT_ACTION_ALARM)
            {
                _AddGeofences();
                return;
            }

            var geofencingEvent = GeofencingEvent.FromIntent(intent);

            // Only GeofenceNotAvailable causes a new registration, because geofences are dropped
            // when the service becomes unavailable. Any other error is logged and the intent is
            // discarded.
            if (geofencingEvent.HasError)
            {
                Logger.WriteWarning("+++Detected geofence error {0}+++".FormatMe(geofencingEvent.ErrorCode));
                
                if(geofencingEvent.ErrorCode == GeofenceStatusCodes.GeofenceNotAvailable)
                    _AddGeofences();
                return;
            }

            var transition = geofencingEvent.GeofenceTransition;

            // Dwell transitions are registered in _CreateAndroidGeofenceList, but they fall
            // outside this branch, so they store nothing and push nothing.
            if (transition == Geofence.GeofenceTransitionEnter || transition == Geofence.GeofenceTransitionExit)
            {
                // Find out what plant were entering/exiting...
                eGeofenceEvent geofenceEvent = EnumHelper<eGeofenceEvent>.Invalid;

                if (transition == Geofence.GeofenceTransitionEnter || transition == Geofence.GeofenceTransitionExit)
                {
                    geofenceEvent = transition == Geofence.GeofenceTransitionEnter ? eGeofenceEvent.Enter : eGeofenceEvent.Exit;
                }

                if (EnumUtils.IsValid(geofenceEvent))
                {
                    // Taken once, so every record from one event shares the same base time.
                    var applicationLocalTime = Clock.@_.UtcNow;

                    // Counts only the stored records. Skipped geofences do not advance it, so the
                    // offsets stay contiguous.
                    var i = 0;

                    // Read once before the loop. A plant removed from this list while it still has
                    // a live registration is unsubscribed below.
                    var whetherWithGeofencing = Database.@_.Preferences.GetDefault().PlantsWithGeofencing;

                    foreach (var triggeredGeo in geofencingEvent.TriggeringGeofences)
                    {
                        var gatewayId = triggeredGeo.RequestId;

                        // Geofence request ids are plant gateway ids, as set by SetRequestId in
                        // _CreateAndroidGeofenceList. A blank id cannot be matched to a plant.
                        if (gatewayId.IsNullOrBlank(true))
                            continue;

                        var plant = Database.@_.Plants.TryGet(triggeredGeo.RequestId);

                        // The plant no longer exists locally, so its registration is dropped
                        // instead of recording an event for it.
                        if(plant == null)
                        {
                            GeofencingService.@_.Unsubscribe(gatewayId);
                            continue;
                        }
                        // The user has turned geofencing off for this plant, so a transition that
                        // is still registered is unsubscribed rather than stored.
                        if(!whetherWithGeofencing.Contains(plant.GatewayId))
                        {
                            GeofencingService.@_.Unsubscribe(gatewayId);
                            continue;
                        }

                        // Sequentially increase the geofence timestamp just in case we got
                        // geofences which should technically fire at the same time...

                        Database.@_.Geofences.AddOrUpdate(new Entities.Geofence
                        {
                            GatewayId = triggeredGeo.RequestId,
                            Timestamp = applicationLocalTime.AddMilliseconds(i * 10),
                            Event = geofenceEvent,
                        });

                        // Worked example: three plants entered in one event get timestamps at
                        // base, base+10 ms and base+20 ms, giving them a distinct order.
                        ++i;
                    }
                }

                Logger.WriteInfo("Calling GeofenceSynchronizationExecutor.PushGeofences()");

                // Runs for any Enter or Exit event, even if every geofence was skipped and nothing
                // new was stored.
                GeofenceSynchronizationExecutor.@_.PushGeofences(AppState.@_.AuthToken);
            }
        }

        bool _CheckPermissions()
        {
            // Before Marshmallow, location permission is granted at install. From Marshmallow on,
            // fine location must be granted at runtime, otherwise registration is skipped.
            return !DroidVersion.IsAndroidMarshmallowOrAbove() || CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted;
        }

        GeofencingRequest _CreateGeofencingRequestIfNeeded()
        {
            var geofenceList = _CreateAndroidGeofenceList();

            // A null result tells _AddGeofences there is nothing to register, for example when no
            // plant is whitelisted.
            if (geofenceList.IsNullOrEmpty())
                return null;

            var geofencingBuilder = new GeofencingRequest.Builder();

            // With both initial triggers, a device already inside or outside a region at
            // registration gets an immediate Enter or Exit, so the server learns the current state
            // right away.
            geofencingBuilder.SetInitialTrigger(GeofencingRequest.InitialTriggerEnter | GeofencingRequest.InitialTriggerExit);
            geofencingBuilder.AddGeofences(geofenceList);

            return geofencingBuilder.Build();
        }

        static PendingIntent _CreateGeofencePendingIntent()
        {
            var intent = new Intent(Application.Context, typeof(GeofenceBroadcastReceiver));
            // Play services fills the geofencing event into this intent, so it must be mutable.
            // Request code 0 with the same intent yields the same PendingIntent each time.
            return PendingIntent.GetBroadcast(Application.Context, 0, intent, PendingIntentFlags.Mutable);
        }

        IList<IGeofence> _CreateAndroidGeofenceList()
        {
            var geofenceList = new List<IGeofence>();

            var preference = Database.@_.Preferences.GetDefault();

            var whitelistedPlants = preference.PlantsWithGeofencing;

            // Only plants whose gateway id is in the preference list get a geofence. The radius
            // comes from GetRadiusOrDefault on the plant location.
            foreach (var plant in Database.@_.Plants.All().Where(x=>whitelistedPlants.Contains(x.GatewayId)))
            {
                // Each geofence never expires, reports enter, dwell and exit, and uses the
                // responsiveness and loitering constants above.
                var geofence = new GeofenceBuilder().
                SetRequestId(plant.GatewayId).
                SetCircularRegion(plant.Location.Latitude, plant.Location.Longitude, (float)plant.Location.GetRadiusOrDefault()).
                SetExpirationDuration(Geofence.NeverExpire).
                SetTransitionTypes(Geofence.GeofenceTransitionEnter | Geofence.GeofenceTransitionDwell | Geofence.GeofenceTransitionExit).
                SetNotificationResponsiveness(k_notificationResponsivenessMs).
                SetLoiteringDelay(k_loiteringDelayMs).
                Build();

                geofenceList.Add(geofence);
            }

            return geofenceList;
        }

        void _AddGeofences()
        {
            // Without the permission it returns quietly: no request is made and no retry alarm is
            // set.
            if (!_CheckPermissions())
            {
                return;
            }

            var request = _CreateGeofencingRequestIfNeeded();

            if (request == null)
                return;

            m_geofencingClient = LocationServices.GetGeofencingClient(ApplicationContext);

            var geofencePendingIntent = _CreateGeofencePendingIntent();

            // The outcome arrives asynchronously in OnComplete, because this service is the
            // completion listener.
            m_geofencingClient.AddGeofences(request, geofencePendingIntent).
            AddOnCompleteListener(this);
        }

        public void OnComplete(Task task)
        {
            if (task.IsSuccessful)
            {
                Logger.WriteInfo("+++_AddGeofences succeedeed+++");
            }
            else
            {
                Logger.WriteWarning("+++_AddGeofences failed+++");
                // The broadcast carries INTENT_ACTION_ALARM, the same action OnHandleWork handles
                // by calling _AddGeofences again.
                var intent = new Intent(Application.Context, typeof(BootBroadcastReceiver));
                intent.SetAction(BootBroadcastReceiver.INTENT_ACTION_ALARM);

                var request = PendingIntent.GetBroadcast(Application.Context, 0, intent, PendingIntentFlags.Immutable);

                var triggerAt = _ScheduleAlarm();

                var alarmManager = (AlarmManager)Application.Context.GetSystemService(Context.AlarmService);
                // Rtc uses wall-clock time and does not wake the device. Reusing the same
                // PendingIntent replaces any earlier pending retry instead of adding another.
                alarmManager.Set(AlarmType.Rtc, triggerAt, request);
            }
        }

        /// <summary>
        /// Returns an absolute epoch time: now plus 60 * 60,000 = 3,600,000 ms, which is one hour
        /// ahead.
        /// </summary>
        static long _ScheduleAlarm()
        {
            var second = 1000;
            var minute = 60 * second;
            var minutesUntilNextAlarm = 60L;
            return Java.Lang.JavaSystem.CurrentTimeMillis() + minute * minutesUntilNextAlarm;
        }

        
        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();

        public readonly Injectable<IClock> Clock = new Injectable<IClock>();

        public readonly Injectable<GeofenceSynchronizationExecutor> GeofenceSynchronizationExecutor = new Injectable<GeofenceSynchronizationExecutor>();

        public readonly Injectable<IGeofencingService> GeofencingService = new Injectable<IGeofencingService>();
    }
}
