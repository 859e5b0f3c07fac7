// Stand-in for Android.Content of Mono.Android (not served here): only what the app calls. The
// permissions the app requests are granted (kept in its folder); a broadcast that names a receiver
// the app declares makes that receiver.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.StandIn;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string WifiService = "wifi";
        public const string LocationService = "location";
        public const string AlarmService = "alarm";
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";
        public const string DownloadService = "download";
        public const string LayoutInflaterService = "layout_inflater";
        public const string WindowService = "window";
        public const string ClipboardService = "clipboard";
        public const string PowerService = "power";
        public const string AudioService = "audio";
        public const string VibratorService = "vibrator";

        protected Context() { }
        protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public virtual Resources Resources => Resources.Instance;
        /// <summary>
        /// Gives the last Application made (null if none), not a context tied to this one as on
        /// Android.
        /// </summary>
        public virtual Context ApplicationContext => Application.Context;
        public virtual string PackageName => Application.Context?.GetType().Namespace?.ToLowerInvariant() ?? "app";
        public virtual PackageManager PackageManager { get; } = new PackageManager();
        public virtual AssetManager Assets { get; } = new AssetManager();
        public virtual Resources.Theme Theme => null;
        /// <summary>
        /// The folders are under the machine's temp path and are not made when asked for, while
        /// Android's FilesDir and CacheDir give existing app-private folders.
        /// </summary>
        public virtual Java.IO.File FilesDir => new Java.IO.File(System.IO.Path.Combine(AppFolders.Root, "files"));
        public virtual Java.IO.File CacheDir => new Java.IO.File(System.IO.Path.Combine(AppFolders.Root, "cache"));
        public virtual Java.IO.File GetExternalFilesDir(string type) => new Java.IO.File(System.IO.Path.Combine(AppFolders.Root, "external", type ?? ""));
        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public string GetText(int resId) => GetString(resId);

        public virtual void StartActivity(Intent intent) => ActivityHost.Start(intent, this, -1);
        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual void StartActivities(Intent[] intents) { foreach (var i in intents) StartActivity(i); }
        /// <summary>
        /// The override configuration is ignored: the result is only a wrapper around this context.
        /// </summary>
        public virtual Context CreateConfigurationContext(Configuration overrideConfiguration) => new ContextWrapper(this);
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);
        public Android.Graphics.Color GetColor(int id) => Resources.GetColor(id);

        /// <summary>The platform services of the phone: Wi-Fi on, at home (PhoneWiFi), location on.</summary>
        public virtual Java.Lang.Object GetSystemService(string name) => name switch
        {
            WifiService => new Android.Net.Wifi.WifiManager(),
            ConnectivityService => new Android.Net.ConnectivityManager(),
            LocationService => new Android.Locations.LocationManager(),
            InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
            NotificationService => new Android.App.NotificationManager(),
            AlarmService => new Android.App.AlarmManager(),
            DownloadService => new Android.App.DownloadManager(),
            LayoutInflaterService => new Android.Views.LayoutInflater(this),
            _ => null
        };

        public virtual void SendBroadcast(Intent intent) => BroadcastHub.Send(this, intent);
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { BroadcastHub.Register(receiver, filter); return null; }
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => BroadcastHub.Unregister(receiver);
        public virtual ComponentName StartService(Intent service) => StartedServices.Start(this, service);
        public virtual bool StopService(Intent service) => StartedServices.Stop(service);
        public virtual Permission CheckSelfPermission(string permission) => GrantedPermissions.Check(permission);
        /// <summary>
        /// The mode is ignored, and the preferences live in memory only, so they do not last across
        /// starts as Android's do.
        /// </summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);
    }

    public enum FileCreationMode { Private = 0, Append = 32768 }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        public ContextWrapper(Context context) { m_base = context; }
        protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        Context m_base;
        public virtual Context BaseContext => m_base;
        protected virtual void AttachBaseContext(Context @base) => m_base = @base;
        internal void Attach(Context @base) => AttachBaseContext(@base);
    }

    public class ComponentName : Java.Lang.Object
    {
        /// <summary>
        /// The context and the package name are not kept; only the class name is.
        /// </summary>
        public ComponentName(Context context, Type type) { ClassName = type.FullName; }
        public ComponentName(string packageName, string className) { ClassName = className; }
        public string ClassName { get; }
    }

    public class ContentResolver : Java.Lang.Object { }

    static class AppFolders
    {
        public static string Root => System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-standin");
    }

    /// <summary>
    /// The permissions the phone's user has granted the app: each is granted when the app requests
    /// it, and kept in the app's folder, so that it lasts across starts as on a phone.
    /// </summary>
    static class GrantedPermissions
    {
        static string _File => System.IO.Path.Combine(AppFolders.Root, "granted_permissions");
        static readonly object ms_lock = new object();

        public static Permission Check(string permission)
        {
            lock (ms_lock)
                return System.IO.File.Exists(_File) && Array.IndexOf(System.IO.File.ReadAllLines(_File), permission) >= 0 ? Permission.Granted : Permission.Denied;
        }

        /// <summary>The user allows each permission asked: all are granted.</summary>
        public static Permission[] Grant(string[] permissions)
        {
            lock (ms_lock)
            {
                System.IO.Directory.CreateDirectory(AppFolders.Root);
                foreach (var permission in permissions)
                    if (Check(permission) == Permission.Denied) System.IO.File.AppendAllLines(_File, new[] { permission });
            }
            return Array.ConvertAll(permissions, Check);
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000, SingleTop = 0x20000000, NewTask = 0x10000000, MultipleTask = 0x08000000,
        ClearTop = 0x04000000, ForwardResult = 0x02000000, ExcludeFromRecents = 0x00800000,
        BroughtToFront = 0x00400000, ResetTaskIfNeeded = 0x00200000, NoAnimation = 0x00010000,
        ReorderToFront = 0x00020000, ClearTask = 0x00008000, TaskOnHome = 0x00004000,
        GrantReadUriPermission = 1, ClearWhenTaskReset = 0x00080000, NewDocument = 0x00080000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string CategoryHome = "android.intent.category.HOME";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionLocaleChanged = "android.intent.action.LOCALE_CHANGED";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";

        readonly Bundle m_extras = new Bundle();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        /// <summary>
        /// The context is ignored; only the type is kept.
        /// </summary>
        public Intent(Context packageContext, Type type) { ComponentType = type; }
        public Intent(Intent o) { if (o != null) { Action = o.Action; ComponentType = o.ComponentType; Data = o.Data; Flags = o.Flags; m_extras.PutAll(o.m_extras); } }

        /// <summary>The activity (or service/receiver) type this intent names, if any.</summary>
        public Type ComponentType { get; set; }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras => m_extras.IsEmpty ? null : m_extras;
        public ComponentName Component => ComponentType == null ? null : new ComponentName(null, ComponentType);

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri uri) { Data = uri; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetClass(Context context, Type type) { ComponentType = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        /// <summary>
        /// Categories and package are ignored, so they take no part in matching, where Android
        /// records both on the intent.
        /// </summary>
        public Intent AddCategory(string category) => this;
        public Intent SetPackage(string packageName) => this;

        public bool HasExtra(string name) => m_extras.ContainsKey(name);
        public Intent PutExtras(Bundle extras) { m_extras.PutAll(extras); return this; }
        public Intent ReplaceExtras(Bundle extras) { m_extras.Clear(); if (extras != null) m_extras.PutAll(extras); return this; }
        public Intent PutExtras(Intent src) { m_extras.PutAll(src.m_extras); return this; }
        public void RemoveExtra(string name) => m_extras.Remove(name);
        public Intent PutExtra(string name, string value) { m_extras.PutString(name, value); return this; }
        public Intent PutExtra(string name, bool value) { m_extras.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, int value) { m_extras.PutInt(name, value); return this; }
        public Intent PutExtra(string name, long value) { m_extras.PutLong(name, value); return this; }
        public Intent PutExtra(string name, double value) { m_extras.PutDouble(name, value); return this; }
        public Intent PutExtra(string name, float value) { m_extras.PutFloat(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { m_extras.PutStringArray(name, value); return this; }
        public Intent PutExtra(string name, int[] value) { m_extras.PutIntArray(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { m_extras.PutBundle(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { m_extras.PutParcelable(name, value); return this; }
        public string GetStringExtra(string name) => m_extras.GetString(name);
        public bool GetBooleanExtra(string name, bool defaultValue) => m_extras.GetBoolean(name, defaultValue);
        public int GetIntExtra(string name, int defaultValue) => m_extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => m_extras.GetLong(name, defaultValue);
        public double GetDoubleExtra(string name, double defaultValue) => m_extras.GetDouble(name, defaultValue);
        public float GetFloatExtra(string name, float defaultValue) => m_extras.GetFloat(name, defaultValue);
        public string[] GetStringArrayExtra(string name) => m_extras.GetStringArray(name);
        public int[] GetIntArrayExtra(string name) => m_extras.GetIntArray(name);
        public Bundle GetBundleExtra(string name) => m_extras.GetBundle(name);
        public Java.Lang.Object GetParcelableExtra(string name) => m_extras.GetParcelable(name);

        /// <summary>
        /// Gives back the target itself; Android wraps it in a new chooser intent.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => target;
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter() { }
        public IntentFilter(string action) { AddAction(action); }
        public List<string> Actions { get; } = new List<string>();
        public void AddAction(string action) => Actions.Add(action);
        public bool HasAction(string action) => Actions.Contains(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract void OnReceive(Context context, Intent intent);
        /// <summary>
        /// Each call gives a new PendingResult whose Finish does nothing.
        /// </summary>
        public PendingResult GoAsync() => new PendingResult();
        public Android.App.Result ResultCode { get; set; }
        /// <summary>
        /// Only the code is kept; the data string and extras are dropped, unlike Android.
        /// </summary>
        public void SetResult(Android.App.Result code, string data, Android.OS.Bundle extras) { ResultCode = code; }
        public class PendingResult : Java.Lang.Object { public void Finish() { } }
    }

    /// <summary>Broadcasts sent by the app reach the receivers it registered, on the UI thread.</summary>
    static class BroadcastHub
    {
        static readonly List<(BroadcastReceiver, IntentFilter)> ms_receivers = new List<(BroadcastReceiver, IntentFilter)>();
        public static void Register(BroadcastReceiver r, IntentFilter f) { lock (ms_receivers) ms_receivers.Add((r, f)); }
        public static void Unregister(BroadcastReceiver r) { lock (ms_receivers) ms_receivers.RemoveAll(x => x.Item1 == r); }
        public static void Send(Context context, Intent intent)
        {
            List<(BroadcastReceiver, IntentFilter)> all;
            lock (ms_receivers) all = new List<(BroadcastReceiver, IntentFilter)>(ms_receivers);
            foreach (var (r, f) in all)
                if (f == null || f.HasAction(intent.Action) || (intent.ComponentType != null && intent.ComponentType.IsInstanceOfType(r)))
                    UiThread.Post(() => r.OnReceive(context, intent));
            // An intent naming a receiver that no registered one is: the receiver the app declares
            // is made for it, as on a phone.
            if (intent.ComponentType != null && typeof(BroadcastReceiver).IsAssignableFrom(intent.ComponentType) && !all.Exists(x => intent.ComponentType.IsInstanceOfType(x.Item1)))
                UiThread.Post(() => ((BroadcastReceiver)Activator.CreateInstance(intent.ComponentType)).OnReceive(context, intent));
        }
    }

    public interface ISharedPreferences : IJavaObject
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    /// <summary>Preferences kept in memory for the run.</summary>
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        static readonly Dictionary<string, SharedPreferences> ms_all = new Dictionary<string, SharedPreferences>();
        /// <summary>
        /// A null name is kept under the empty key, so it shares preferences with the name "".
        /// </summary>
        public static SharedPreferences Get(string name) { lock (ms_all) return ms_all.TryGetValue(name ?? "", out var p) ? p : ms_all[name ?? ""] = new SharedPreferences(); }
        readonly Bundle m_values = new Bundle();
        public string GetString(string key, string defValue) => m_values.GetString(key, defValue);
        public bool GetBoolean(string key, bool defValue) => m_values.GetBoolean(key, defValue);
        public int GetInt(string key, int defValue) => m_values.GetInt(key, defValue);
        public long GetLong(string key, long defValue) => m_values.GetLong(key, defValue);
        public bool Contains(string key) => m_values.ContainsKey(key);
        /// <summary>
        /// Edit gives the preferences themselves, so each Put, Remove or Clear applies at once and
        /// Commit or Apply changes nothing; Android's editor holds changes until Commit or Apply.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;
        public ISharedPreferencesEditor PutString(string key, string value) { m_values.PutString(key, value); return this; }
        public ISharedPreferencesEditor PutBoolean(string key, bool value) { m_values.PutBoolean(key, value); return this; }
        public ISharedPreferencesEditor PutInt(string key, int value) { m_values.PutInt(key, value); return this; }
        public ISharedPreferencesEditor PutLong(string key, long value) { m_values.PutLong(key, value); return this; }
        public ISharedPreferencesEditor Remove(string key) { m_values.Remove(key); return this; }
        public ISharedPreferencesEditor Clear() { m_values.Clear(); return this; }
        public bool Commit() => true;
        public void Apply() { }
    }

    public interface IDialogInterface : IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener : IJavaObject { void OnClick(IDialogInterface dialog, int which); }
    public interface IDialogInterfaceOnCancelListener : IJavaObject { void OnCancel(IDialogInterface dialog); }
    public interface IDialogInterfaceOnDismissListener : IJavaObject { void OnDismiss(IDialogInterface dialog); }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, SensorPortrait = 7, Locked = 14 }
    public enum Permission { Denied = -1, Granted = 0 }
    [Flags] public enum ConfigChanges { Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64, Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048, Density = 4096, LayoutDirection = 8192, FontScale = 1073741824 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
    [Flags] public enum PackageInfoFlags { Activities = 1, MetaData = 128, Signatures = 64 }

    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureWifi = "android.hardware.wifi";
        public const string FeatureLocation = "android.hardware.location";
        /// <summary>
        /// Any package name gives a new PackageInfo with version 1.0, where Android throws for a
        /// package that is not installed.
        /// </summary>
        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new PackageInfo();
        public virtual PackageInfo GetPackageInfo(string packageName, int flags) => new PackageInfo();
        /// <summary>The phone has Wi-Fi.</summary>
        public virtual bool HasSystemFeature(string name) => name == FeatureWifi;
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; set; } = "1.0";
        public int VersionCode { get; set; } = 1;
        public long LongVersionCode { get; set; } = 1;
        public string PackageName { get; set; }
    }
}
