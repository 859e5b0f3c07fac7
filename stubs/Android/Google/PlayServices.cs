// Stand-in for Google Play services, Firebase, GCM, Play Core review and RootBeer (not served
// here): a phone with Play services present and its location on (the location manager's fixed
// position), a plain geofencing client that keeps the fences the app adds (in the app's folder,
// as the phone keeps them across the app's starts); no push token, no review, not rooted.
// Geofence transitions and push messages are delivered as the host hands them in.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0, ServiceMissing = 1, ServiceVersionUpdateRequired = 2, ServiceDisabled = 3, ServiceInvalid = 9, ApiUnavailable = 16;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        /// <summary>
        /// Any code gives SUCCESS here, unlike Play services, which also answer SUCCESS only when
        /// they are present and current.
        /// </summary>
        public virtual int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        public virtual bool IsUserResolvableError(int errorCode) => false;
        /// <summary>
        /// Every code gives "SERVICE_MISSING" here, unlike Play services, which name the code
        /// given, such as "SUCCESS" for 0.
        /// </summary>
        public virtual string GetErrorString(int errorCode) => "SERVICE_MISSING";
        public virtual Dialog GetErrorDialog(Activity activity, int errorCode, int requestCode) => null;
    }
}

namespace Android.Gms.Common.Apis
{
    public abstract class Api : Java.Lang.Object { }

    public interface IResult : IJavaObject { Statuses Status { get; } }

    public interface IResultCallback : IJavaObject { void OnResult(Java.Lang.Object result); }

    public class Statuses : Java.Lang.Object, IResult
    {
        public Statuses(int statusCode) { StatusCode = statusCode; }
        public int StatusCode { get; }
        public bool IsSuccess => StatusCode == CommonStatusCodes.Success;
        public bool HasResolution => false;
        public string StatusMessage => null;
        public Statuses Status => this;
        public void StartResolutionForResult(Activity activity, int requestCode) => throw new Android.Content.IntentSender.SendIntentException("No resolution here.");
    }

    public static class CommonStatusCodes
    {
        public const int Success = 0, ApiNotConnected = 17, Error = 13, ResolutionRequired = 6;
    }

    public abstract class PendingResult : Java.Lang.Object
    {
        public abstract void SetResultCallback(IResultCallback callback);
    }

    /// <summary>A pending result that answers, on the UI thread, with a given result.</summary>
    sealed class AnsweredPendingResult : PendingResult
    {
        readonly Java.Lang.Object m_result;
        public AnsweredPendingResult(Java.Lang.Object result) { m_result = result; }
        public override void SetResultCallback(IResultCallback callback) => global::Android.StandIn.UiThread.Post(() => callback.OnResult(m_result));
    }

    public class GoogleApiClient : Java.Lang.Object
    {
        /// <summary>
        /// Nothing connects and no connection callback is ever called, so IsConnected stays false.
        /// With Play services, Connect connects in the background and then calls OnConnected.
        /// </summary>
        public void Connect() { }
        public void Disconnect() { }
        public bool IsConnected => false;

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context) { }
            public Builder AddApi(Api api) => this;
            public Builder AddConnectionCallbacks(IConnectionCallbacks listener) => this;
            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener) => this;
            public GoogleApiClient Build() => new GoogleApiClient();
        }

        public interface IConnectionCallbacks : IJavaObject
        {
            void OnConnected(Android.OS.Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener : IJavaObject { void OnConnectionFailed(Android.Gms.Common.ConnectionResult result); }
    }

    public class ApiException : Java.Lang.Exception
    {
        public ApiException(Statuses status) : base(status.StatusMessage) { StatusCode = status.StatusCode; }
        public int StatusCode { get; }
    }
}

namespace Android.Content
{
    public class IntentSender : Java.Lang.Object
    {
        public class SendIntentException : Java.Lang.Exception { public SendIntentException(string message) : base(message) { } }
    }
}

namespace Android.Gms.Tasks
{
    public interface IOnCompleteListener : IJavaObject { void OnComplete(Task task); }
    public interface IOnSuccessListener : IJavaObject { void OnSuccess(Java.Lang.Object result); }
    public interface IOnFailureListener : IJavaObject { void OnFailure(Java.Lang.Exception e); }

    /// <summary>A finished task: failed with "not available", or done with its result (a call the stand-in served).</summary>
    public class Task : Java.Lang.Object
    {
        public Task() { }
        internal Task(Java.Lang.Object result) { m_done = true; m_result = result; }
        readonly bool m_done;
        readonly Java.Lang.Object m_result;

        public virtual bool IsComplete => true;
        public virtual bool IsSuccessful => m_done;
        public virtual bool IsCanceled => false;
        public virtual Java.Lang.Exception Exception => m_done ? null : new Java.Lang.Exception("Google Play services are not available.");
        public virtual Java.Lang.Object Result => m_done ? m_result : throw Exception;
        /// <summary>
        /// The exception type is ignored here, and a failed task throws its own exception. Play
        /// services throw the exception only when it is of that type, and otherwise wrap it.
        /// </summary>
        public virtual Java.Lang.Object GetResult(Java.Lang.Class exceptionType) => Result;
        public virtual Task AddOnCompleteListener(IOnCompleteListener listener) { global::Android.StandIn.UiThread.Post(() => listener.OnComplete(this)); return this; }
        public virtual Task AddOnCompleteListener(Activity activity, IOnCompleteListener listener) => AddOnCompleteListener(listener);
        public virtual Task AddOnSuccessListener(IOnSuccessListener listener) { if (m_done) global::Android.StandIn.UiThread.Post(() => listener.OnSuccess(m_result)); return this; }
        public virtual Task AddOnSuccessListener(Activity activity, IOnSuccessListener listener) => AddOnSuccessListener(listener);
        public virtual Task AddOnFailureListener(IOnFailureListener listener) { if (!m_done) global::Android.StandIn.UiThread.Post(() => listener.OnFailure(Exception)); return this; }
        public virtual Task AddOnFailureListener(Activity activity, IOnFailureListener listener) => AddOnFailureListener(listener);
    }
}

namespace Android.Gms.Extensions
{
    public static class TasksExtensions
    {
        public static System.Threading.Tasks.Task<Java.Lang.Object> AsAsync(this Android.Gms.Tasks.Task task) =>
            task.IsSuccessful ? System.Threading.Tasks.Task.FromResult(task.Result) : System.Threading.Tasks.Task.FromException<Java.Lang.Object>(task.Exception);
        public static System.Threading.Tasks.Task<T> AsAsync<T>(this Android.Gms.Tasks.Task task) where T : Java.Lang.Object =>
            task.IsSuccessful ? System.Threading.Tasks.Task.FromResult((T)task.Result) : System.Threading.Tasks.Task.FromException<T>(task.Exception);
    }
}

namespace Android.Gms.Location
{
    using Android.Gms.Common.Apis;
    using Android.Gms.Tasks;

    public static class LocationServices
    {
        public static Api API { get; } = new LocationApi();
        public static ISettingsApi SettingsApi { get; } = new SettingsApiImpl();
        public static GeofencingClient GetGeofencingClient(Context context) => new GeofencingClient();
        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context) => new FusedLocationProviderClient();
        public static SettingsClient GetSettingsClient(Context context) => new SettingsClient();
        sealed class LocationApi : Api { }
        sealed class SettingsApiImpl : Java.Lang.Object, ISettingsApi
        {
            /// <summary>The phone's location is on: the settings any request asks for are met.</summary>
            public PendingResult CheckLocationSettings(GoogleApiClient client, LocationSettingsRequest request) =>
                new AnsweredPendingResult(new LocationSettingsResult(new Statuses(LocationSettingsStatusCodes.Success)));
        }
    }

    public interface ISettingsApi : IJavaObject { PendingResult CheckLocationSettings(GoogleApiClient client, LocationSettingsRequest request); }

    public static class LocationSettingsStatusCodes
    {
        public const int Success = 0, ResolutionRequired = 6, SettingsChangeUnavailable = 8502;
    }

    public class LocationSettingsResult : Java.Lang.Object, IResult
    {
        public LocationSettingsResult(Statuses status) { Status = status; }
        public Statuses Status { get; }
        public LocationSettingsStates LocationSettingsStates => null;
    }

    public class LocationSettingsStates : Java.Lang.Object { }

    public class LocationSettingsRequest : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder AddLocationRequest(LocationRequest request) => this;
            public Builder SetAlwaysShow(bool show) => this;
            public LocationSettingsRequest Build() => new LocationSettingsRequest();
        }
    }

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100, PriorityBalancedPowerAccuracy = 102, PriorityLowPower = 104, PriorityNoPower = 105;
        public static LocationRequest Create() => new LocationRequest();
        public int Priority { get; private set; }
        public LocationRequest SetPriority(int priority) { Priority = priority; return this; }
        public LocationRequest SetInterval(long millis) => this;
        public LocationRequest SetFastestInterval(long millis) => this;
        public LocationRequest SetNumUpdates(int numUpdates) => this;
    }

    public class SettingsClient : Java.Lang.Object
    {
        /// <summary>
        /// This task always fails with "not available", unlike Play services, which succeed when
        /// the location settings are met. LocationServices.SettingsApi answers success for the same
        /// request.
        /// </summary>
        public Task CheckLocationSettings(LocationSettingsRequest request) => new Task();
    }

    public class FusedLocationProviderClient : Java.Lang.Object
    {
        public Task LastLocation => new Task(Android.Locations.LocationManager.Fix(Android.Locations.LocationManager.FusedProvider));
        /// <summary>The phone's fixed position.</summary>
        public System.Threading.Tasks.Task<Android.Locations.Location> GetLastLocationAsync() => System.Threading.Tasks.Task.FromResult(Android.Locations.LocationManager.Fix(Android.Locations.LocationManager.FusedProvider));
        /// <summary>
        /// No update is ever delivered to the callback and the task fails, unlike Play services,
        /// which register the request and call OnLocationResult.
        /// </summary>
        public Task RequestLocationUpdates(LocationRequest request, LocationCallback callback, Android.OS.Looper looper) => new Task();
        public Task RemoveLocationUpdates(LocationCallback callback) => new Task();
    }

    public class LocationCallback : Java.Lang.Object
    {
        public virtual void OnLocationResult(LocationResult result) { }
    }

    public class LocationResult : Java.Lang.Object
    {
        public Android.Locations.Location LastLocation => null;
    }

    /// <summary>
    /// The phone's one list of watched fences: each request id with the broadcast its transitions
    /// send (the receiver and action of the pending intent it was added with), kept in the app's
    /// folder, one fence a line.
    /// </summary>
    public class GeofencingClient : Java.Lang.Object
    {
        static string _File => System.IO.Path.Combine(global::Android.Content.AppFolders.Root, "geofences");
        static readonly object ms_lock = new object();

        public Task AddGeofences(GeofencingRequest request, PendingIntent pendingIntent)
        {
            var ids = request.Geofences.Select(x => x.RequestId).ToList();
            // A fence whose request id is already watched is replaced, as on the phone. There is
            // no limit on the number of fences and no location permission check, unlike Play
            // services, which refuse past 100 fences or without the permission.
            _Keep(x => !ids.Contains(x[0]), ids.Select(id => new[] { id, pendingIntent.Intent.ComponentType.AssemblyQualifiedName, pendingIntent.Intent.Action ?? "" }));
            return new Task(null);
        }
        public Task RemoveGeofences(IList<string> geofenceRequestIds) { _Keep(x => !geofenceRequestIds.Contains(x[0])); return new Task(null); }
        public Task RemoveGeofences(PendingIntent pendingIntent) { _Keep(x => x[1] != pendingIntent.Intent.ComponentType.AssemblyQualifiedName || x[2] != (pendingIntent.Intent.Action ?? "")); return new Task(null); }

        /// <summary>
        /// The phone crosses a fence (for the host): a watched one sends its broadcast with the
        /// transition (Geofence.GeofenceTransition*) and the fence's request id; false if none is
        /// watched under that id.
        /// </summary>
        public static bool Cross(Context context, int transition, string requestId)
        {
            var fence = _Read().FirstOrDefault(x => x[0] == requestId);
            if (fence == null) return false;
            var intent = new Intent(context, Type.GetType(fence[1])).SetAction(fence[2] == "" ? null : fence[2]);
            intent.PutExtra(GeofencingEvent.ExtraTransition, transition);
            intent.PutExtra(GeofencingEvent.ExtraTriggeringRequestIds, new[] { requestId });
            context.SendBroadcast(intent);
            return true;
        }

        static List<string[]> _Read()
        {
            lock (ms_lock)
                return System.IO.File.Exists(_File) ? System.IO.File.ReadAllLines(_File).Select(x => x.Split('\t')).ToList() : new List<string[]>();
        }

        /// <summary>Keeps the fences that match, then adds the new ones.</summary>
        static void _Keep(Func<string[], bool> keep, IEnumerable<string[]> added = null)
        {
            lock (ms_lock)
            {
                System.IO.Directory.CreateDirectory(global::Android.Content.AppFolders.Root);
                System.IO.File.WriteAllLines(_File, _Read().Where(keep).Concat(added ?? new string[0][]).Select(x => string.Join("\t", x)));
            }
        }
    }

    public interface IGeofence : IJavaObject { string RequestId { get; } }

    public static class Geofence
    {
        public const int GeofenceTransitionEnter = 1, GeofenceTransitionExit = 2, GeofenceTransitionDwell = 4;
        public const long NeverExpire = -1;
    }

    /// <summary>Keeps the fence's request id (the region and timings are the phone's business).</summary>
    public class GeofenceBuilder : Java.Lang.Object
    {
        string m_requestId;
        public GeofenceBuilder SetRequestId(string requestId) { m_requestId = requestId; return this; }
        public GeofenceBuilder SetCircularRegion(double latitude, double longitude, float radius) => this;
        public GeofenceBuilder SetExpirationDuration(long durationMillis) => this;
        public GeofenceBuilder SetTransitionTypes(int transitionTypes) => this;
        public GeofenceBuilder SetLoiteringDelay(int loiteringDelayMs) => this;
        public GeofenceBuilder SetNotificationResponsiveness(int notificationResponsivenessMs) => this;
        public IGeofence Build() => new GeofencingEvent.Fence(m_requestId);
    }

    public class GeofencingRequest : Java.Lang.Object
    {
        public const int InitialTriggerEnter = 1, InitialTriggerExit = 2, InitialTriggerDwell = 4;
        internal List<IGeofence> Geofences { get; } = new List<IGeofence>();
        public class Builder : Java.Lang.Object
        {
            readonly GeofencingRequest m_request = new GeofencingRequest();
            public Builder SetInitialTrigger(int initialTrigger) => this;
            public Builder AddGeofence(IGeofence geofence) { m_request.Geofences.Add(geofence); return this; }
            public Builder AddGeofences(IList<IGeofence> geofences) { m_request.Geofences.AddRange(geofences); return this; }
            public GeofencingRequest Build() => m_request;
        }
    }

    public class GeofencingEvent : Java.Lang.Object
    {
        /// <summary>
        /// The extras a host puts in the intent to hand in a transition: its kind (Geofence.
        /// GeofenceTransition*) and the request ids of the fences it crossed. An intent without a
        /// transition reads as the error "geofences not available".
        /// </summary>
        public const string ExtraTransition = "com.google.android.location.intent.extra.transition";
        public const string ExtraTriggeringRequestIds = "com.google.android.location.intent.extra.geofence_list";

        public static GeofencingEvent FromIntent(Intent intent) => new GeofencingEvent
        {
            GeofenceTransition = intent.GetIntExtra(ExtraTransition, -1),
            TriggeringGeofences = (intent.GetStringArrayExtra(ExtraTriggeringRequestIds) ?? new string[0])
                .Select(id => (IGeofence)new Fence(id)).ToList()
        };
        public bool HasError => GeofenceTransition < 0;
        public int ErrorCode => HasError ? GeofenceStatusCodes.GeofenceNotAvailable : 0;
        public int GeofenceTransition { get; private set; } = -1;
        public IList<IGeofence> TriggeringGeofences { get; private set; } = new List<IGeofence>();
        /// <summary>
        /// Always null here, unlike Play services, which give the location that triggered the
        /// transition.
        /// </summary>
        public Android.Locations.Location TriggeringLocation => null;

        /// <summary>A fence by its request id.</summary>
        internal class Fence : Java.Lang.Object, IGeofence
        {
            public Fence(string requestId) { RequestId = requestId; }
            public string RequestId { get; }
        }
    }

    public static class GeofenceStatusCodes
    {
        public const int GeofenceNotAvailable = 1000, GeofenceTooManyGeofences = 1001, GeofenceTooManyPendingIntents = 1002;
        /// <summary>
        /// Every code gives "GEOFENCE_NOT_AVAILABLE" here, unlike Play services, which name the
        /// code given.
        /// </summary>
        public static string GetStatusCodeString(int statusCode) => "GEOFENCE_NOT_AVAILABLE";
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// Both values are kept as given, unlike Maps, which clamps latitude to -90..90 and wraps
        /// longitude into -180..180.
        /// </summary>
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
        /// <summary>No push token: not registered.</summary>
        public string Token => null;
        public string Id => null;
    }

    public abstract class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh() { }
        public override Android.OS.IBinder OnBind(Intent intent) => null;
    }
}

namespace Firebase.Analytics
{
    /// <summary>Nothing is recorded or sent.</summary>
    public class FirebaseAnalytics : Java.Lang.Object
    {
        public static FirebaseAnalytics GetInstance(Context context) => new FirebaseAnalytics();
        public void LogEvent(string name, Android.OS.Bundle parameters) { }
        public void SetUserId(string id) { }
        public void SetUserProperty(string name, string value) { }
        public void SetCurrentScreen(Activity activity, string screenName, string screenClassOverride) { }
        public void SetAnalyticsCollectionEnabled(bool enabled) { }
        public void SetSessionTimeoutDuration(long milliseconds) { }
        public void SetDefaultEventParameters(Android.OS.Bundle parameters) { }
        public static class Event { public const string ScreenView = "screen_view", SelectContent = "select_content"; }
        public static class Param { public const string ScreenName = "screen_name", ScreenClass = "screen_class", ItemId = "item_id", ContentType = "content_type"; }
    }
}

namespace Gcm.Client
{
    /// <summary>No Google Cloud Messaging on this device.</summary>
    public static class GcmClient
    {
        public static void CheckDevice(Context context) => throw new InvalidOperationException("Device does not have package com.google.android.gsf");
        public static void CheckManifest(Context context) { }
        public static void Register(Context context, params string[] senderIds) { }
        public static void UnRegister(Context context) { }
        public static bool IsRegistered(Context context) => false;
        public static string GetRegistrationId(Context context) => "";
    }
}

namespace Com.Google.Android.Play.Core.Tasks
{
    public interface IOnCompleteListener : IJavaObject { void OnComplete(Task task); }

    /// <summary>A finished task: failed, the review is not available here.</summary>
    public class Task : Java.Lang.Object
    {
        public virtual bool IsComplete => true;
        public virtual bool IsSuccessful => false;
        public virtual Java.Lang.Exception Exception { get; } = new Java.Lang.Exception("In-app review is not available.");
        public virtual Java.Lang.Object GetResult(Java.Lang.Class exceptionType) => throw Exception;
        public virtual Java.Lang.Object Result => throw Exception;
        public virtual Task AddOnCompleteListener(IOnCompleteListener listener) { global::Android.StandIn.UiThread.Post(() => listener.OnComplete(this)); return this; }
    }
}

namespace Com.Google.Android.Play.Core.Review
{
    public class ReviewInfo : Java.Lang.Object { }

    public interface IReviewManager : IJavaObject
    {
        Com.Google.Android.Play.Core.Tasks.Task RequestReviewFlow();
        Com.Google.Android.Play.Core.Tasks.Task LaunchReviewFlow(Activity activity, ReviewInfo reviewInfo);
    }

    public static class ReviewManagerFactory
    {
        public static IReviewManager Create(Context context) => new NoReview();
        sealed class NoReview : Java.Lang.Object, IReviewManager
        {
            public Com.Google.Android.Play.Core.Tasks.Task RequestReviewFlow() => new Com.Google.Android.Play.Core.Tasks.Task();
            public Com.Google.Android.Play.Core.Tasks.Task LaunchReviewFlow(Activity activity, ReviewInfo reviewInfo) => new Com.Google.Android.Play.Core.Tasks.Task();
        }
    }
}

namespace Com.Scottyab.Rootbeer
{
    /// <summary>The device is not rooted.</summary>
    public class RootBeer : Java.Lang.Object
    {
        public RootBeer(Context context) { }
        public bool IsRooted => false;
        public bool IsRootedWithoutBusyBoxCheck => false;
        public bool DetectRootManagementApps() => false;
        public bool DetectPotentiallyDangerousApps() => false;
        public bool DetectRootCloakingApps() => false;
        public bool DetectTestKeys() => false;
        public bool CheckForBusyBoxBinary() => false;
        public bool CheckForSuBinary() => false;
        public bool CheckSuExists() => false;
        public bool CheckForRWPaths() => false;
        public bool CheckForDangerousProps() => false;
        public bool CheckForRootNative() => false;
        public bool CheckForMagiskBinary() => false;
    }
}

namespace Xamarin.Auth
{
    public class Account
    {
        public Account() { }
        public Account(string username) { Username = username; }
        public Account(string username, IDictionary<string, string> properties) { Username = username; if (properties != null) Properties = new Dictionary<string, string>(properties); }
        public string Username { get; set; }
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    /// <summary>The older account store: a phone here has none, so it holds no accounts.</summary>
    public class AccountStore
    {
        public static AccountStore Create() => new AccountStore();
        public IEnumerable<Account> FindAccountsForService(string serviceId) => new List<Account>();
    }
}
