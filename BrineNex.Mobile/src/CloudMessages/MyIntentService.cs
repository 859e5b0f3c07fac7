/*
 * Handles cloud-messaging intents that Android hands to a JobIntentService: token registrations
 * and received messages. EnqueueWork queues an intent, and OnHandleWork routes it by action. A
 * registration token gets a prefix and is sent to the backend. A received message with no Base64
 * payload becomes a campaign "landing" notification. A Base64 payload is decoded to JSON, parsed
 * into a typed message, and shown as a system notification whose tap intent depends on the message
 * type, whether the app is in the foreground, and which gateway is current. Shared state lives in
 * injected singletons and in a static set that dedupes blocking-error events.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Runtime;

using AndroidX.Core.App;

using BrineNex.Common.Communications.CloudMessages;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Analitics;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;

using Newtonsoft.Json;

using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Messaging;
using UtilsLite.Patterns;

#endregion

namespace BrineNex.Mobile.CloudMessages
{
    // From Android 8.0+ even activities are not allowed to start in background for security reasons
    // Thus, from this service we cannot start an activity (AppLauncherActivity or HomeActivity)... Sad...

    [Service(
        Permission = "android.permission.BIND_JOB_SERVICE",
        Enabled = true,
        Exported = true,
        Process = ":remote")]
    public class MyIntentService : JobIntentServiceBase
    {
        #region Constructors

        /// <summary>
        /// Android creates services through this parameterless constructor; all dependencies come
        /// from the Injectable fields at the bottom instead.
        /// </summary>
        public MyIntentService()
        {
        }

        #endregion

        #region Methods

        #region Protected

        /// <summary>
        /// Runs on the JobIntentService worker thread, one queued intent at a time; intents whose
        /// action is neither registration nor receive are ignored.
        /// </summary>
        protected override void OnHandleWork(Intent intent)
        {
            // The application context outlives this job, so it is the one passed to the
            // notification and analytics code.
            Context ctx = this.ApplicationContext;

            string action = intent.Action;
            // Registration intents carry a new token in "registration_id"; receive intents carry
            // either campaign extras or a Base64 message.
            if (action.Equals("com.google.android.c2dm.intent.REGISTRATION"))
                _HandleRegistration(ctx, intent);

            else if (action.Equals("com.google.android.c2dm.intent.RECEIVE"))
            {
                // The extra key is the property name "Base64Message" via nameof; when it is
                // absent, the intent is treated as a campaign message read from plain string
                // extras.
                if (intent.GetStringExtra(nameof(MessageWrapper.Base64Message)) == null)
                    _HandleLandingMessage(ctx, intent);

                else // FCM notifications
                {
                    // Waited for, as the job ends when this method returns: the service may then
                    // stop before the message's refresh and notification are done.
                    _HandleMessage(ctx, intent).Wait();
                }
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// Every enqueue for this class uses the same job id, MyIntentServiceId, as
        /// JobIntentService requires for work sent to one service class.
        /// </summary>
        public static void EnqueueWork(Context context, Intent intent)
        {
            JobIntentService.EnqueueWork(context, Java.Lang.Class.FromType(typeof(MyIntentService)), MyIntentServiceId, intent);
        }

        #endregion

        #region Private

        /// <summary>
        /// Shows a notification only when "campaign_id" is present; without it, the intent is
        /// dropped silently apart from the debug log.
        /// </summary>
        private void _HandleLandingMessage(Context context, Intent intent)
        {
            Android.Util.Log.Debug("SYVONO_NET", "Received");

            string campaignId = intent.GetStringExtra("campaign_id");
            string clientId = intent.GetStringExtra("client_id");

            if (campaignId.IsNotNull())
            {
                // Analytics parameters: the fixed event "showed", the campaign id, and the client
                // id only when one was sent.
                Dictionary<string, string> bundle = new Dictionary<string, string>();
                bundle.Add("event", "showed");
                bundle.Add("campaign_id", campaignId);
                if (clientId.IsNotNull())
                    bundle.Add("client_id", clientId);

                // Logged on a thread-pool task and not awaited, so a slow or failing analytics
                // call never delays the notification.
                Task.Run(delegate
                {
                    AnalyticsService.Current.LogEvent("engagement_notification", bundle, true);
                });

                // A missing title becomes empty, but the body is passed on as-is and may be null.
                string title = intent.GetStringExtra("title") ?? string.Empty;
                string body = intent.GetStringExtra("body");
                string landingName = intent.GetStringExtra("landing");
                string urlWeb = intent.GetStringExtra("url_webview");
                // The id is the time since 1 January of the current UTC year in tenths of a
                // second: at 00:00:10.5 on 1 January it is 10500 / 100 = 105. A full year is about
                // 315,360,000, so the value fits in an int, and two campaigns shown in the same
                // tenth of a second share an id.
                int notificationId = (int)((DateTime.UtcNow.Subtract(new DateTime(DateTime.UtcNow.Year, 1, 1)).TotalMilliseconds) / 100);

                // MyLauncherActivity receives the landing name, the client id and, only when
                // present, the web view URL, so it can open the campaign's target after the tap.
                Intent launch = new Intent(context, typeof(MyLauncherActivity));
                launch.PutExtra("landing", landingName);
                launch.PutExtra("client_id", clientId);
                if (urlWeb != null)
                    launch.PutExtra("url_webview", urlWeb);
                // Main action plus launcher category make the tap intent resemble opening the app
                // from the launcher.
                launch.SetAction(Intent.ActionMain);
                launch.AddCategory(Intent.CategoryLauncher);
                NotificationHelper.Notify(context, notificationId, title, body, Resource.Drawable.xagM_mipmap_icon_small, Resource.Color.background, launch);
            }
        }

        /// <summary>
        /// Each message type has its own independent if block, not an else-if chain, so a message
        /// matching several types is handled by each matching block in order. A return inside any
        /// block ends the whole handler, skipping the blocks after it.
        /// </summary>
        private async Task _HandleMessage(Context context, Intent intent)
        {
            try
            {
                // Decodes the Base64 extra to UTF-8 JSON; a malformed string throws
                // FormatException, which the catch at the end hands to ExceptionManager.
                byte[] base64EncodedBytes = Convert.FromBase64String(intent.GetStringExtra(nameof(MessageWrapper.Base64Message)));
                string json = Encoding.UTF8.GetString(base64EncodedBytes);
                // The parser receives Newtonsoft's DeserializeObject as its deserialization
                // callback and returns the message as the common MessageBase type, which the
                // blocks below test.
                MessageBase message = MessageParser._.TryParse(json, JsonConvert.DeserializeObject);

                if (message.Is<ShowersReadyNotification>())
                {
                    ShowersReadyNotification notification = message.As<ShowersReadyNotification>();

                    // The timestamp id is XORed with the gateway id's hash so two gateways
                    // reporting in the same tenth of a second get different notifications. For
                    // example, 00:00:00 on 1 March of a non-leap year gives 59 × 86,400,000 / 100
                    // = 50,976,000 before the XOR.
                    int notificationId = (int)((notification.UtcTimestamp.Subtract(new DateTime(notification.UtcTimestamp.Year, 1, 1)).TotalMilliseconds) / 100) ^
                                         notification.GatewayId.GetHashCode();

                    // Notifications for gateways not stored locally are discarded, and the return
                    // also skips every later type check.
                    Plant plant = Database._.Plants.TryGet(notification.GatewayId);
                    if (plant == null)
                        return;

                    // The plant name is preferred, with the gateway serial as the fallback label
                    // appended to the message text.
                    string name = plant.Name ?? plant.GatewaySerial;

                    Intent launch = new Intent(context, typeof(MyLauncherActivity));

                    string text = notification.Message + " (" + name + ")";

                    NotificationHelper.Notify(context, notificationId, text, string.Empty, Resource.Drawable.xagM_mipmap_icon_small, Resource.Color.background, launch);
                }

                // Uses a plain interface test instead of Is<>, so any message type implementing
                // ICustomMessageNotification is shown here with its own Subject and Body.
                if (message is ICustomMessageNotification)
                {
                    // Uses the same timestamp-only id scheme, without a gateway component.
                    var notificationId = (int)(((ICustomMessageNotification)message).UtcTimestamp.Subtract(new DateTime(((ICustomMessageNotification)message).UtcTimestamp.Year, 1, 1)).TotalMilliseconds / 100);
                    StringBuilder builder = new StringBuilder();
                    builder.AppendLine("+++ CustomMessageNotification received");
                    // The whole message is dumped to the debug log before the notification is
                    // posted.
                    builder.AppendLine(message.Dump());
                    Logger.WriteDebug(builder.ToString());

                    Intent launch = new Intent(context, typeof(MyLauncherActivity));
                    launch.SetAction(Intent.ActionMain);
                    launch.AddCategory(Intent.CategoryLauncher);

                    NotificationHelper.Notify(context, notificationId, ((ICustomMessageNotification)message).Subject, ((ICustomMessageNotification)message).Body, Resource.Drawable.xagM_mipmap_icon_small, Resource.Color.background, launch);
                }

                if (message.Is<GatewayOfflineNotification>())
                {
                    Logger.WriteDebug("+++ GatewayOffline received");
                    GatewayOfflineNotification notification = message.As<GatewayOfflineNotification>();

                    // Unknown gateways stop here; for known ones the offline flag is raised only
                    // if this is the gateway the app currently has open.
                    Plant plant = Database._.Plants.TryGet(notification.GatewayId);
                    if (plant == null)
                        return;

                    if (AppState._.CurrentGatewayId == notification.GatewayId)
                        AppState._.NotConnectedWithGateway = true;

                    // CommunicationErrorActivity gets the gateway id and serial plus the Offline
                    // error type, so tapping opens that error screen for the right plant.
                    Intent communicationErrorIntent = new Intent(this, typeof(CommunicationErrorActivity));
                    communicationErrorIntent.PutExtra("gatewayId", notification.GatewayId);
                    communicationErrorIntent.PutExtra("gatewaySerial", plant.GatewaySerial);
                    communicationErrorIntent.PutExtra(CommunicationErrorActivity.IntentKeys.ErrorType, (int)CommunicationErrorActivity.eErrorType.Offline);

                    // Plain timestamp id, so an offline notification and another timestamp-only
                    // notification from the same instant share one id.
                    Int32 NotificationId = (int)((notification.UtcTimestamp.Subtract(new DateTime(notification.UtcTimestamp.Year, 1, 1)).TotalMilliseconds) / 100);
                    NotificationHelper.Notify(
                        context,
                        NotificationId,
                        Resources.GetString(Resource.String.gatewayOfflineNotificationTitle),
                        Resources.GetString(Resource.String.gatewayOfflineNotificationText),
                        Resource.Drawable.xagM_mipmap_icon_small,
                        Resource.Color.background,
                        communicationErrorIntent);
                }

                if (message.Is<RemoteControlRequestNotification>())
                {
                    Logger.WriteDebug("+++ RemoteControlRequestNotification received");
                    RemoteControlRequestNotification notification = message.As<RemoteControlRequestNotification>();

                    // The plant lookup and the RemoteControl write share one transaction;
                    // returning early leaves the using block without Commit, so nothing is written
                    // for an unknown gateway.
                    using (var tx = Database._.BeginTransaction())
                    {
                        var plant = Database._.Plants.TryGet(notification.GatewayId);
                        if (plant == null)
                            return;

                        // IsSpecified is set to true and RequestedOn is copied from the message;
                        // AddOrUpdate then writes this record for the gateway.
                        var toDB = new RemoteControl()
                        {
                            GatewayId = notification.GatewayId,
                            IsSpecified = true,
                            RequestedOn = notification.RequestedOn
                        };

                        Database._.RemoteControls.AddOrUpdate(toDB);
                        tx.Commit();
                    }


                    // This id comes from RequestedOn, not from a UtcTimestamp as in the other
                    // blocks.
                    var NotificationId = (int)((notification.RequestedOn.Subtract(new DateTime(notification.RequestedOn.Year, 1, 1)).TotalMilliseconds) / 100);
                    Intent launch;
                    // if the app is running in background ... I need to open the app launcher to let the app load the correct gateway...
                    if (!AppForegroundStateManager._.IsForegroundApp || AppState._.CurrentGatewayId != notification.GatewayId)
                    {
                        launch = new Intent(this, typeof(AppLauncherActivity));
                        launch.PutExtra("GatewayId", notification.GatewayId);
                        launch.PutExtra("RemoteControlPushNotificationReceived", true);
                        // default
                        launch.PutExtra("PreventWiFiConfigWizard", false);
                    }
                    else
                    {
                        launch = new Intent(context, typeof(HomeActivity));
                        launch.PutExtra("RemoteControlPushNotificationReceived", true);
                        launch.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    }

                    NotificationHelper.Notify(
                        context,
                        NotificationId,
                        Resources.GetText(Resource.String.remoteControlRequestNotificationTitle),
                        Resources.GetText(Resource.String.remoteControlRequestNotificationMessage).FormatMe(notification.GatewaySerial),
                        Resource.Drawable.xagM_mipmap_icon_small,
                        Resource.Color.background,
                        launch);
                }

                if (message.Is<BlockingErrorNotification>())
                {
                    Logger.WriteDebug("+++ BlockingErrorNotification received");
                    BlockingErrorNotification notification = message.As<BlockingErrorNotification>();

                    // The fault index is also XORed into the id, so different faults on the same
                    // gateway at the same instant stay separate notifications.
                    int notificationId = (int)((notification.UtcTimestamp.Subtract(new DateTime(notification.UtcTimestamp.Year, 1, 1)).TotalMilliseconds) / 100) ^
                                         notification.GatewayId.GetHashCode() ^ notification.FaultIndex;

                    Plant plant = Database._.Plants.TryGet(notification.GatewayId);
                    if (plant == null)
                        return;

                    // In the background, the error is recorded and shown as a system notification.
                    // In the foreground, it is instead enqueued as an in-app BlockingErrorEvent.
                    if (!AppForegroundStateManager._.IsForegroundApp)
                    {
                        // The error is added to the local bus-error store first, so it is
                        // available even if the refresh below is skipped or fails.
                        BusErrorService._.AddBusError(notification);

                        // With a valid login, bus errors are re-fetched on a fire-and-forget task
                        // using AlwaysExpired, which forces the request past any cached copy.
                        if (AppState._.AuthToken.Authenticated)
                            Task.Run(delegate { BusErrorService._.GetBusErrors(AppState._.AuthToken, notification.GatewayId, SystemCulture.Current, CacheExpirationPolicy.AlwaysExpired, CancellationToken.None); });

                        string plantName = plant.NameOrDefault();

                        // The error title format receives the plant name already wrapped in
                        // parentheses.
                        string title = Resources.GetString(Resource.String.blockingErrorTitle).FormatMe(" (" + plantName + ")");
                        string message2 = notification.ErrorDescription;

                        // ErrorActivity receives the gateway, the Blocking error type, the fault
                        // code and the description, so the tap opens the details of this fault.
                        Intent errorIntent = new Intent(this, typeof(ErrorActivity));
                        errorIntent.PutExtra("GatewayId", notification.GatewayId);
                        errorIntent.PutExtra("ErrorType", (int)ErrorActivity.eErrorType.Blocking);
                        errorIntent.PutExtra("ErrorCode", notification.FaultCode);
                        errorIntent.PutExtra("ErrorDescription", notification.ErrorDescription);

                        NotificationHelper.Notify(context, notificationId, title, message2, Resource.Drawable.xagM_mipmap_icon_small, Resource.Color.background, errorIntent);
                    }
                    else if (ms_notificationSet.Add(notificationId))
                    {
                        // The simple type name of this service is recorded as the event's sender.
                        string sender = this.GetType().GetSimpleName();
                        MessageQueue._.TryEnqueue(new BlockingErrorEvent(notification, notification.UtcTimestamp, sender));
                    }
                }

                if (message.Is<PreHeatingStoppedWorkingNotification>())
                {
                    Logger.WriteDebug("+++ preHeatingStopped received");
                    PreHeatingStoppedWorkingNotification notification = message.As<PreHeatingStoppedWorkingNotification>();

                    Plant plant = Database._.Plants.TryGet(notification.GatewayId);
                    if (plant == null)
                        return;

                    // As with offline notifications, the flag is raised only for the gateway
                    // currently in use; the notification is posted either way.
                    if (AppState._.CurrentGatewayId == notification.GatewayId)
                        AppState._.PreHeatingStoppedWorking = true;

                    // Same CommunicationErrorActivity as for offline gateways, distinguished only
                    // by the PreHeatingStoppedWorking error type.
                    Intent communicationErrorIntent = new Intent(this, typeof(CommunicationErrorActivity));
                    communicationErrorIntent.PutExtra("gatewayId", notification.GatewayId);
                    communicationErrorIntent.PutExtra("gatewaySerial", plant.GatewaySerial);
                    communicationErrorIntent.PutExtra(CommunicationErrorActivity.IntentKeys.ErrorType, (int)CommunicationErrorActivity.eErrorType.PreHeatingStoppedWorking);

                    Int32 NotificationId = (int)((notification.UtcTimestamp.Subtract(new DateTime(notification.UtcTimestamp.Year, 1, 1)).TotalMilliseconds) / 100);
                    NotificationHelper.Notify(
                        context,
                        NotificationId,
                        Resources.GetString(Resource.String.preHeatingProblemNotificationTitle),
                        Resources.GetString(Resource.String.preHeatingProblemNotificationText),
                        Resource.Drawable.xagM_mipmap_icon_small,
                        Resource.Color.background,
                        communicationErrorIntent);
                }

                // This type is not checked against the local plant list, so it is shown even for
                // gateways that are not stored.
                if (message.Is<PredictiveMaintenanceNotification>())
                {
                    Logger.WriteDebug("+++ Predictive Maintenance Notification received");
                    PredictiveMaintenanceNotification notification = message.As<PredictiveMaintenanceNotification>();

                    int notificationId = (int)((notification.UtcTimestamp.Subtract(new DateTime(notification.UtcTimestamp.Year, 1, 1)).TotalMilliseconds) / 100);

                    Intent launch = new Intent(context, typeof(MyLauncherActivity));
                    // Only the main action is set here, without the launcher category used by the
                    // other MyLauncherActivity intents.
                    launch.SetAction(Intent.ActionMain);

                    NotificationHelper.Notify(
                        context, 
                        notificationId, 
                        Resources.GetString(Resource.String.predictiveMaintenanceNotificationTitle), 
                        Resources.GetString(Resource.String.predictiveMaintenanceNotificationMessage), 
                        Resource.Drawable.xagM_mipmap_icon_small, 
                        Resource.Color.background, 
                        launch);
                }

                if (message.Is<ComfortPredictionAppliedNotification>())
                {
                    Logger.WriteDebug("+++ ComfortPredictionAppliedNotification received");
                    var notification = message.As<ComfortPredictionAppliedNotification>();

                    var plant = Database._.Plants.TryGet(notification.GatewayId);
                    if (plant == null)
                        return;

                    // The time-programming screen needs a zone. When none is stored, features are
                    // refreshed from the server, and home data is then synchronized for the zone
                    // with the lowest number.
                    var Zones = Database._.Zones.Where(notification.GatewayId).ToList();

                    if (Zones.Count == 0)
                    {
                        // refresh plants & zones
                        await PlantService._.Features(AppState._.AuthToken, notification.GatewayId, true, Core.Services.CachePolicies.CacheExpirationPolicy.Default, System.Threading.CancellationToken.None);

                        Zones = Database._.Zones.Where(notification.GatewayId).ToList();
                        if (Zones.Any())
                        {
                            var minZoneNumber = Zones.Select(x => x.ZoneNumber).Min();
                            var firstZone = Zones.First(x => x.ZoneNumber == minZoneNumber);
                            // Awaited, which is why OnHandleWork blocks on this task; the snapshot
                            // and GetHomeData both use the first zone's number.
                            await new DataSynchronizationTaskAsyncOperation(
                                AppState._.TakeSnapshot(firstZone.ZoneNumber),
                                true,
                                _ => PlantService._.GetHomeData(AppState._.AuthToken, notification.GatewayId, zoneNum: firstZone.ZoneNumber, CacheExpirationPolicy.Default, isFirstRoundTrip: false, _, CancellationToken.None)
                            ).RunAsync();
                        }
                    }

                    // Picks the lowest zone number again from the possibly refreshed list. If the
                    // list is still empty, Min throws InvalidOperationException and the catch
                    // below ends handling with no notification.
                    var ZoneNumber = Zones.Select(x => x.ZoneNumber).Min();
                    var FirstZone = Zones.First(x => x.ZoneNumber == ZoneNumber);

                    // The tap opens the zone time program directly. ClearTop and SingleTop reuse
                    // an open instance, and BannerTimestamp passes the message time as a string.
                    var launch = new Intent(context, typeof(Mobile.TimeProgramming.TimeProgActivity));
                    launch.AddFlags(ActivityFlags.ClearTop);
                    launch.AddFlags(ActivityFlags.SingleTop);
                    launch.PutExtra("ZoneNumber", ZoneNumber);
                    launch.PutExtra("WithDrawer", true);
                    // Zones without a name fall back to the localized default zone name.
                    launch.PutExtra("ZoneName", FirstZone.NameOrDefault(Resources.GetString(Resource.String.zoneDefaultName)));
                    launch.PutExtra("ProgType", (int)Mobile.TimeProgramming.TimeProgActivity.eProgType.Zone);
                    launch.PutExtra("GatewayId", notification.GatewayId);
                    launch.PutExtra("BannerTimestamp", notification.UtcTimestamp.ToString());

                    var notificationId = (int)((notification.UtcTimestamp.Subtract(new DateTime(notification.UtcTimestamp.Year, 1, 1)).TotalMilliseconds) / 100);

                    NotificationHelper.Notify(context, notificationId, notification.Subject, notification.Body, Resource.Drawable.xagM_mipmap_icon_small, Resource.Color.background, launch);
                }

                if (message.Is<GeofenceDerogaNotification>())
                {
                    Logger.WriteDebug("+++ geofencingDeroga received");
                    GeofenceDerogaNotification notification = message.As<GeofenceDerogaNotification>();

                    Plant plant = Database._.Plants.TryGet(notification.GatewayId);
                    if (plant == null)
                        return;

                    var notificationId = (int)((notification.UtcTimestamp.Subtract(new DateTime(notification.UtcTimestamp.Year, 1, 1)).TotalMilliseconds) / 100);

                    Intent launch;
                    // if the app is running in background ... I need to open the app launcher to let the app load the correct gateway...
                    if (!AppForegroundStateManager._.IsForegroundApp || AppState._.CurrentGatewayId != notification.GatewayId)
                    {
                        launch = new Intent(this, typeof(AppLauncherActivity));
                        launch.PutExtra("GatewayId", notification.GatewayId);
                    }
                    else
                    {
                        launch = new Intent(context, typeof(HomeActivity));
                    }
                    // The message is formatted with the derogation's expiry as a short time string
                    // and its temperature.
                    NotificationHelper.Notify(context, notificationId, GetString(Resource.String.geofencingDerogaNotificationTitle), GetString(Resource.String.geofencingDerogaNotificationMessage).FormatMe(notification.DerogaExpiresOn.ToShortTimeString(), notification.DerogaTemperature), Resource.Drawable.xagM_mipmap_icon_small, Resource.Color.background, launch);
                }
            }
            catch (Exception ex)
            {
                // Catches decoding, parsing, database and awaited-sync failures alike; whatever
                // was done before the failure, such as the remote-control commit, stays in place.
                ExceptionManager.Manage(ex);
            }
        }

        private void _HandleRegistration(Context context, Intent intent)
        {
            try
            {
                // Without a token, nothing is registered and the method just returns.
                string registrationId = intent.GetStringExtra("registration_id");
                Console.WriteLine("TOKEN " + registrationId);

                if (registrationId != null)
                {
                    // The stored and sent token carries the "__fcm__" prefix, and the lambda below
                    // captures this prefixed value.
                    registrationId = "__fcm__" + registrationId;

                    // The Android ID from secure settings is used as the device's unique id.
                    string deviceId = Android.Provider.Settings.Secure.GetString(context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);

                    BrineNex.Common.Communications.Models.MobileAppRegistrationDTO registration =
                        new BrineNex.Common.Communications.Models.MobileAppRegistrationDTO()
                        {
                            AppId = "com.calvidex.syvononet",
                            AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                            CloudRegistrationId = registrationId,
                            OperatingSystem = Common.Communications.Models.eMobileOperatingSystemDTO.Android,
                            DeviceUniqueId = deviceId,
                            SystemLanguage = Infrastructure.SystemCulture.Current.Name,
                        };

                    // Registration is sent only for a real, authenticated session, never in demo
                    // mode.
                    if (AppState._.DemoMode == false && AppState._.AuthToken.Authenticated)
                    {
                        var Registration = registration;
                        // The call runs on an unawaited task, so its failures happen after this
                        // method returns and do not reach the catch below.
                        Task.Run(async () =>
                        {
                            var result = await MobileAppProxy._.Register(AppState._.AuthToken, Registration, CancellationToken.None);
                            // The token and registration time are saved to the most recent login
                            // only after the backend accepts them; if no login row exists, nothing
                            // is saved.
                            if (result.Success)
                            {
                                var login = Database._.Logins.TryGetMostRecent();
                                if (login != null)
                                {
                                    login.PushNotificationsToken = registrationId;
                                    login.RegisteredForPushNotificationsOn = Clock._.UtcNow;

                                    Database._.Logins.AddOrUpdate(login);
                                }
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex);
            }
        }

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// Static, so deduplication spans every job handled by this process. The Process attribute
        /// runs the service in its own ":remote" process, so this set is not shared with the app's
        /// main process.
        /// </summary>
        private static readonly HashSet<int> ms_notificationSet = new HashSet<int>();

        #endregion

        #region Injectable Dependencies

        /// <summary>
        /// Receives blocking errors only while the app is in the foreground; in the background, a
        /// system notification is posted instead.
        /// </summary>
        public readonly Injectable<IMessageQueue<BlockingErrorEvent>> MessageQueue = new Injectable<IMessageQueue<BlockingErrorEvent>>();

        public readonly Injectable<Communications.Proxies.IMobileAppProxy> MobileAppProxy = new Injectable<Communications.Proxies.IMobileAppProxy>();

        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();

        public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();

        public readonly Injectable<IClock> Clock = new Injectable<IClock>();

        public readonly Injectable<IMessageParser> MessageParser = new Injectable<IMessageParser>();

        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();

        /// <summary>
        /// Decides, for the blocking-error, remote-control and geofence messages, whether the user
        /// gets an in-app path or a notification that goes through the launcher.
        /// </summary>
        public readonly Injectable<IAppForegroundStateManager> AppForegroundStateManager = new Injectable<IAppForegroundStateManager>();

        public readonly Injectable<IBusErrorService> BusErrorService = new Injectable<IBusErrorService>();

        /// <summary>
        /// Holds the current gateway, the auth token, demo mode and the status flags that this
        /// service reads and sets across messages.
        /// </summary>
        public readonly Injectable<AppState> AppState = new Injectable<AppState>();


        #endregion


    }
}
