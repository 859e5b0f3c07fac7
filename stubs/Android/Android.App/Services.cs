// Stand-in for the services, notifications and alarms of Mono.Android (not served here):
// nothing is scheduled or shown here; posted notifications are kept for the host and queued
// job work runs at once, on a worker thread. The app's own services are made, started and destroyed
// on the UI thread.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.StandIn;

namespace Android.App
{
    /// <summary>The app's started services, one instance per type, as the activity manager keeps them:
    /// the first start makes it (OnCreate), each start calls OnStartCommand, a stop calls OnDestroy.</summary>
    static class StartedServices
    {
        static readonly HashSet<Type> ms_started = new HashSet<Type>();
        static readonly Dictionary<Type, Service> ms_running = new Dictionary<Type, Service>();
        static int ms_startId;

        public static ComponentName Start(Context context, Intent intent)
        {
            var type = intent?.ComponentType;
            if (type == null || !typeof(Service).IsAssignableFrom(type)) return null;
            lock (ms_started) ms_started.Add(type);
            UiThread.Post(() =>
            {
                if (!ms_running.TryGetValue(type, out var service))
                {
                    service = (Service) Activator.CreateInstance(type, true);
                    service.Attach(context.ApplicationContext ?? context);
                    ms_running[type] = service;
                    service.OnCreate();
                }
                service.OnStartCommand(intent, 0, ++ms_startId);
            });
            return new ComponentName(context, type);
        }

        public static bool Stop(Intent intent)
        {
            var type = intent?.ComponentType;
            bool started;
            lock (ms_started) started = type != null && ms_started.Remove(type);
            if (started) UiThread.Post(() => { if (ms_running.Remove(type, out var service)) service.OnDestroy(); });
            return started;
        }
    }

    public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }
    [Flags] public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    public abstract class Service : ContextWrapper
    {
        protected Service() { }
        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnDestroy() { }
        /// <summary>
        /// Unlike Android, where StopSelf ends the service and calls OnDestroy, this does nothing,
        /// so the instance stays in StartedServices until Stop is called with an intent for its
        /// type.
        /// </summary>
        public void StopSelf() { }
        /// <summary>
        /// Unlike Android, which shows the notification while the service runs, this ignores both
        /// arguments and nothing reaches NotificationManager.Posted.
        /// </summary>
        public void StartForeground(int id, Notification notification) { }
        public void StopForeground(bool removeNotification) { }
    }

    public abstract class IntentService : Service
    {
        protected IntentService() { }
        protected IntentService(string name) { }
        protected IntentService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Unlike Android's IntentService, whose OnStartCommand passes each intent to
        /// OnHandleIntent on a worker thread, this stub keeps the base OnStartCommand, so
        /// StartedServices.Start never calls OnHandleIntent.
        /// </summary>
        protected abstract void OnHandleIntent(Intent intent);
        public override IBinder OnBind(Intent intent) => null;
    }

    public class PendingIntent : Java.Lang.Object
    {
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };
        /// <summary>The intent an activity pending intent starts, or a broadcast one sends (for the host).</summary>
        public Intent Intent { get; private set; }
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent();
        public void Cancel() { }
    }

    [Flags] public enum PendingIntentFlags { OneShot = 1073741824, NoCreate = 536870912, CancelCurrent = 268435456, UpdateCurrent = 134217728, Immutable = 67108864, Mutable = 33554432 }

    public class Notification : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder(Context context) { }
            public Builder(Context context, string channelId) { }
            readonly Notification m_notification = new Notification();
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentTitle(string title) { m_notification.Title = title; return this; }
            public Builder SetContentText(string text) { m_notification.Text = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) { m_notification.ContentIntent = intent; return this; }
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetStyle(Style style) => this;
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetColor(int argb) => this;
            public Builder SetChannelId(string channelId) => this;
            public Builder SetPriority(int pri) => this;
            public Builder SetLargeIcon(Android.Graphics.Bitmap b) => this;
            public Builder SetColorized(bool colorize) => this;
            public Builder SetWhen(long when) => this;
            public Notification Build() => m_notification;
            public Notification Notification => Build();
        }

        /// <summary>What the builder was given, for the host.</summary>
        public string Title { get; private set; }
        public string Text { get; private set; }
        public PendingIntent ContentIntent { get; private set; }

        public abstract class Style : Java.Lang.Object { }
        public class BigTextStyle : Style
        {
            public BigTextStyle BigText(string text) => this;
            public BigTextStyle SetBigContentTitle(string title) => this;
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public static NotificationManager FromContext(Context context) => new NotificationManager();
        /// <summary>The notifications posted so far (for the host); nothing is shown.</summary>
        public static readonly System.Collections.Generic.List<Notification> Posted = new System.Collections.Generic.List<Notification>();
        /// <summary>
        /// Unlike Android, where a second Notify with the same id replaces the first and Cancel
        /// removes it, each call here appends to Posted and Cancel leaves Posted unchanged.
        /// </summary>
        public void Notify(int id, Notification notification) { lock (Posted) Posted.Add(notification); }
        /// <summary>
        /// Android keys a notification by tag and id, while this stub ignores the tag.
        /// </summary>
        public void Notify(string tag, int id, Notification notification) => Notify(id, notification);
        public void Cancel(int id) { }
        public void CancelAll() { }
        public void CreateNotificationChannel(NotificationChannel channel) { }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { }
        public string Description { get; set; }
    }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    public class AlarmManager : Java.Lang.Object
    {
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) { }
        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation) { }
        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) { }
        public void Cancel(PendingIntent operation) { }
    }

    public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

    public class DownloadManager : Java.Lang.Object
    {
        /// <summary>
        /// Android queues the download and returns its id, while this downloads nothing and always
        /// returns 0.
        /// </summary>
        public long Enqueue(Request request) => 0;
        public class Request : Java.Lang.Object
        {
            public Request(Android.Net.Uri uri) { }
            public Request SetMimeType(string mimeType) => this;
            public Request AddRequestHeader(string header, string value) => this;
            public Request SetDescription(string description) => this;
            public Request SetTitle(string title) => this;
            public Request SetNotificationVisibility(DownloadVisibility visibility) => this;
            public Request SetDestinationInExternalPublicDir(string dirType, string subPath) => this;
            public void AllowScanningByMediaScanner() { }
        }
    }

    public enum DownloadVisibility { Visible = 0, VisibleNotifyCompleted = 1, Hidden = 2 }
}

namespace AndroidX.Core.App
{
    public abstract class JobIntentService : Android.App.Service
    {
        protected JobIntentService() { }
        protected JobIntentService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected abstract void OnHandleWork(Intent intent);
        public override IBinder OnBind(Intent intent) => null;
        /// <summary>The work runs at once in a new instance of the service, on a worker thread as on a phone (so
        /// an await in it does not resume on the UI thread); a caller on the UI thread keeps running that thread
        /// meanwhile. The job ends, and the service is destroyed, when OnHandleWork returns.</summary>
        public static void EnqueueWork(Context context, Java.Lang.Class cls, int jobId, Intent work) => EnqueueWork(context, cls.Type, jobId, work);
        public static void EnqueueWork(Context context, Type type, int jobId, Intent work)
        {
            var service = (JobIntentService)Activator.CreateInstance(type);
            service.Attach(context);
            service.OnCreate();
            var job = System.Threading.Tasks.Task.Run(() => service.OnHandleWork(work));
            while (!job.IsCompleted)
                if (UiThread.IsUiThread) UiThread.Pump(TimeSpan.FromMilliseconds(10)); else job.Wait();
            job.GetAwaiter().GetResult();
            service.OnDestroy();
        }
    }

    public class NotificationCompat : Java.Lang.Object
    {
        public const int PriorityDefault = 0, PriorityHigh = 1, PriorityMax = 2;

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context) { }
            public Builder(Context context, string channelId) { }
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentTitle(string title) => this;
            public Builder SetContentText(string text) => this;
            public Builder SetContentIntent(Android.App.PendingIntent intent) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetPriority(int pri) => this;
            public Builder SetStyle(Style style) => this;
            public Builder SetColor(int argb) => this;
            public Builder SetDefaults(int defaults) => this;
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetVibrate(long[] pattern) => this;
            public Builder SetChannelId(string channelId) => this;
            /// <summary>
            /// Unlike the AndroidX builder, this ignores every setter and returns an empty
            /// Notification, so its Title, Text and ContentIntent are null.
            /// </summary>
            public Android.App.Notification Build() => new Android.App.Notification();
        }

        public abstract class Style : Java.Lang.Object { }
        public class BigTextStyle : Style { public BigTextStyle BigText(string text) => this; }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();
        /// <summary>
        /// Unlike AndroidX, which posts the notification, this ignores it, and
        /// AreNotificationsEnabled always gives false.
        /// </summary>
        public void Notify(int id, Android.App.Notification notification) { }
        public void Cancel(int id) { }
        public bool AreNotificationsEnabled() => false;
    }

    public static class ActivityCompat
    {
        /// <summary>The user allows what the app asks: the permissions are granted.</summary>
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;
        public static void FinishAffinity(Android.App.Activity activity) => activity.FinishAffinity();
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
        public static Android.Graphics.Color GetColor(Context context, int id) => context.Resources.GetColor(id);
        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
        public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id) => Android.Content.Res.ColorStateList.ValueOf(context.Resources.GetColor(id));
    }
}

namespace AndroidX.Core.Content.Resources
{
    public static class ResourcesCompat
    {
        /// <summary>
        /// AndroidX loads the font resource, while this ignores the id and returns the default
        /// typeface.
        /// </summary>
        public static Android.Graphics.Typeface GetFont(Context context, int id) => Android.Graphics.Typeface.Default;
        public static Android.Graphics.Drawables.Drawable GetDrawable(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetDrawable(id);
        public static int GetColor(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetColor(id);
    }
}

namespace AndroidX.Core.View
{
    public static class ViewCompat
    {
        public static void SetElevation(Android.Views.View view, float elevation) => view.Elevation = elevation;
    }

    public static class GravityCompat
    {
        public const int Start = 8388611, End = 8388613;
    }
}
