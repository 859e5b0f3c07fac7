// Stand-in for Android.Webkit, Media, Provider, Transitions, Preferences, Text.Format and a few
// AndroidX helpers of Mono.Android (not served here): only what the app calls.
using System;
using Android.Content;
using Android.Runtime;
using Android.StandIn;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    /// <summary>No page is fetched here: loading tells the client the page started and finished.</summary>
    public class WebView : Android.Widget.FrameLayout
    {
        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        WebViewClient m_client;
        public virtual WebSettings Settings { get; } = new WebSettings();
        public virtual string Url { get; private set; }
        /// <summary>
        /// Always null in this stub, where Android's WebView gives the title of the loaded page.
        /// </summary>
        public virtual string Title => null;
        /// <summary>
        /// Fixed at 100 in this stub, where Android reports the load's real progress from 0 to 100.
        /// </summary>
        public virtual int Progress => 100;
        public virtual void SetWebViewClient(WebViewClient client) => m_client = client;
        public virtual void SetWebChromeClient(WebChromeClient client) { }
        public virtual void SetDownloadListener(IDownloadListener listener) { }
        public virtual void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) { }
        /// <summary>
        /// In this stub OnReceivedError is never raised, so error paths run only when a test calls
        /// the client itself.
        /// </summary>
        public virtual void LoadUrl(string url)
        {
            Url = url;
            UiThread.Post(() => { m_client?.OnPageStarted(this, url, null); m_client?.OnPageFinished(this, url); });
        }
        /// <summary>
        /// The data, MIME type and encoding are ignored, and only about:blank is "loaded", where
        /// Android renders the given data.
        /// </summary>
        public virtual void LoadData(string data, string mimeType, string encoding) => LoadUrl("about:blank");
        public virtual void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => LoadUrl(baseUrl ?? "about:blank");
        /// <summary>No script runs here: the page answers with what the host handed in (`page JSON`), one answer a script, else "null".</summary>
        public static readonly System.Collections.Concurrent.ConcurrentQueue<string> PageAnswers = new System.Collections.Concurrent.ConcurrentQueue<string>();
        public virtual void EvaluateJavascript(string script, IValueCallback resultCallback) => UiThread.Post(() => resultCallback?.OnReceiveValue(new Java.Lang.String(PageAnswers.TryDequeue(out var answer) ? answer : "null")));
        /// <summary>
        /// Always false in this stub, where Android keeps a back history, so GoBack never has
        /// anything to do.
        /// </summary>
        public virtual bool CanGoBack() => false;
        public virtual void GoBack() { }
        public virtual void Reload() { if (Url != null) LoadUrl(Url); }
        public virtual void StopLoading() { }
        public virtual void ClearCache(bool includeDiskFiles) { }
        public virtual void ClearHistory() { }
        public static void SetWebContentsDebuggingEnabled(bool enabled) { }
    }

    public class WebSettings : Java.Lang.Object
    {
        public virtual bool JavaScriptEnabled { get; set; }
        public virtual bool DomStorageEnabled { get; set; }
        public virtual bool UseWideViewPort { get; set; }
        public virtual bool LoadWithOverviewMode { get; set; }
        public virtual bool BuiltInZoomControls { get; set; }
        public virtual bool DisplayZoomControls { get; set; }
        public virtual bool AllowFileAccess { get; set; }
        public virtual bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public virtual string UserAgentString { get; set; } = "";
        public virtual CacheModes CacheMode { get; set; }
        public virtual void SetSupportZoom(bool support) { }
    }

    public enum CacheModes { Default = -1, Normal = 0, CacheElseNetwork = 1, NoCache = 2, CacheOnly = 3 }
    public enum ClientError { Unknown = -1, HostLookup = -2, Connect = -6, Timeout = -8 }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request.Url?.ToString());
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl) { }
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
    }

    public interface IWebResourceRequest : IJavaObject
    {
        Android.Net.Uri Url { get; }
        bool IsForMainFrame { get; }
        string Method { get; }
    }

    public abstract class WebResourceError : Java.Lang.Object
    {
        public abstract string Description { get; }
        public abstract ClientError ErrorCode { get; }
    }

    public interface IDownloadListener : IJavaObject { void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength); }
    public interface IValueCallback : IJavaObject { void OnReceiveValue(Java.Lang.Object value); }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute { }

    public static class URLUtil
    {
        public static bool IsValidUrl(string url) => url != null && (url.StartsWith("http://") || url.StartsWith("https://") || url.StartsWith("file://") || url.StartsWith("content://") || url.StartsWith("about:"));
        /// <summary>
        /// Content-Disposition and MIME type are ignored, unlike Android. A relative or malformed
        /// URL makes System.Uri throw here, where Android falls back to a default name.
        /// </summary>
        public static string GuessFileName(string url, string contentDisposition, string mimeType) => System.IO.Path.GetFileName(new System.Uri(url).AbsolutePath);
    }

    public class CookieManager : Java.Lang.Object
    {
        public static CookieManager Instance { get; } = new CookieManager();
        /// <summary>
        /// Always null in this stub, where Android returns the cookies stored for the URL.
        /// </summary>
        public string GetCookie(string url) => null;
        public void SetAcceptCookie(bool accept) { }
    }

    public class MimeTypeMap : Java.Lang.Object
    {
        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();
        /// <summary>
        /// The query and fragment are not stripped here, unlike Android: "a.png?x=1" gives
        /// "png?x=1".
        /// </summary>
        public static string GetFileExtensionFromUrl(string url) => System.IO.Path.GetExtension(url)?.TrimStart('.');
        /// <summary>
        /// Always null in this stub, where Android maps known extensions such as "png" to
        /// "image/png".
        /// </summary>
        public string GetMimeTypeFromExtension(string extension) => null;
    }
}

namespace Android.Media
{
    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4, All = 7 }

    public class RingtoneManager : Java.Lang.Object
    {
        /// <summary>
        /// The type is ignored and the notification sound URI is always returned, where Android
        /// gives a different default for ringtones and alarms.
        /// </summary>
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/notification_sound");
    }

    /// <summary>No sound is played here.</summary>
    public class MediaPlayer : Java.Lang.Object
    {
        /// <summary>
        /// Never returns null here, unlike Android, which returns null when the media cannot be
        /// prepared. Completion is never raised.
        /// </summary>
        public static MediaPlayer Create(Context context, int resid) => new MediaPlayer();
        public static MediaPlayer Create(Context context, Android.Net.Uri uri) => new MediaPlayer();
        public void Start() { }
        public void Stop() { }
        public void Pause() { }
        public void Release() { }
        public void Reset() { }
        public bool IsPlaying => false;
        public bool Looping { get; set; }
        public void SetVolume(float leftVolume, float rightVolume) { }
        public void SetDataSource(Context context, Android.Net.Uri uri) { }
        public void Prepare() { }
        public event EventHandler Completion;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionWifiSettings = "android.settings.WIFI_SETTINGS";
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionSettings = "android.settings.SETTINGS";
        public const string ActionAppNotificationSettings = "android.settings.APP_NOTIFICATION_SETTINGS";
        public const string ExtraAppPackage = "android.provider.extra.APP_PACKAGE";

        public static class Secure
        {
            public const string AndroidId = "android_id";
            public const string LocationMode = "location_mode";
            /// <summary>The stand-in device's id.</summary>
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? "0000000000000000" : null;
            public static int GetInt(ContentResolver resolver, string name) => 0;
            public static int GetInt(ContentResolver resolver, string name, int def) => def;
        }

        public static class System
        {
            public static string GetString(ContentResolver resolver, string name) => null;
        }
    }
}

namespace Android.Transitions
{
    public abstract class Transition : Java.Lang.Object
    {
        public virtual Transition SetDuration(long duration) => this;
        public virtual Transition SetInterpolator(Android.Animation.ITimeInterpolator interpolator) => this;
        public virtual Transition AddTarget(View target) => this;
    }

    public class TransitionSet : Transition
    {
        public virtual TransitionSet AddTransition(Transition transition) => this;
        public virtual TransitionSet SetOrdering(int ordering) => this;
    }

    public class AutoTransition : TransitionSet { }
    public class ChangeBounds : Transition { }
    public class Fade : Transition { public Fade() { } public Fade(int fadingMode) { } }

    public static class TransitionManager
    {
        public static void BeginDelayedTransition(ViewGroup sceneRoot) { }
        public static void BeginDelayedTransition(ViewGroup sceneRoot, Transition transition) { }
    }
}

namespace AndroidX.Transitions
{
    public abstract class Transition : Java.Lang.Object
    {
        public virtual Transition SetDuration(long duration) => this;
        public virtual Transition AddTarget(View target) => this;
    }

    public class TransitionSet : Transition { public virtual TransitionSet AddTransition(Transition transition) => this; }
    public class AutoTransition : TransitionSet { }
    public class ChangeBounds : Transition { }
    public class Fade : Transition { }

    public static class TransitionManager
    {
        public static void BeginDelayedTransition(ViewGroup sceneRoot) { }
        public static void BeginDelayedTransition(ViewGroup sceneRoot, Transition transition) { }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        /// <summary>
        /// Android names this file from the package name plus "_preferences". This stub uses
        /// "default".
        /// </summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => context.GetSharedPreferences("default", FileCreationMode.Private);
    }
}

namespace Android.Text.Format
{
    public static class DateFormat
    {
        /// <summary>
        /// Always true in this stub, where Android follows the user's 12/24-hour setting.
        /// </summary>
        public static bool Is24HourFormat(Context context) => true;
    }

    /// <summary>A local wall-clock time (month 0-based, offset from GMT in seconds).</summary>
    public class Time : Java.Lang.Object
    {
        public int Year, Month, MonthDay, Hour, Minute, Second;
        public long Gmtoff;

        /// <summary>How far the phone's clock is set ahead (its date and time settings; the host's clock line).</summary>
        public static TimeSpan Ahead;

        public void SetToNow()
        {
            var now = DateTimeOffset.Now + Ahead;
            Year = now.Year; Month = now.Month - 1; MonthDay = now.Day;
            Hour = now.Hour; Minute = now.Minute; Second = now.Second;
            Gmtoff = (long)now.Offset.TotalSeconds;
        }
    }
}

namespace Android.Annotation
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TargetApiAttribute : Attribute { public int Value { get; set; } }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class SuppressLintAttribute : Attribute { public SuppressLintAttribute(params string[] value) { } }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessBackgroundLocation = "android.permission.ACCESS_BACKGROUND_LOCATION";
        }
    }
}

namespace Android.Content
{
    public class ActivityNotFoundException : Java.Lang.RuntimeException { public ActivityNotFoundException(string message) : base(message) { } }
}

namespace Java.Lang
{
    public class InterruptedException : Exception { public InterruptedException() { } }
    public class IndexOutOfBoundsException : RuntimeException { public IndexOutOfBoundsException() { } public IndexOutOfBoundsException(string message) : base(message) { } }
}

namespace Javax.Net.Ssl
{
    public class SSLException : Java.IO.IOException { public SSLException(string message) : base(message) { } }
    public class SSLHandshakeException : SSLException { public SSLHandshakeException(string message) : base(message) { } }
}

namespace Java.IO
{
    public abstract class Reader : Java.Lang.Object { internal System.IO.TextReader Text; }
    public class InputStreamReader : Reader { public InputStreamReader(System.IO.Stream stream) { Text = new System.IO.StreamReader(stream); } }
    public class BufferedReader : Reader
    {
        public BufferedReader(Reader reader) { Text = reader.Text; }
        public BufferedReader(Reader reader, int size) : this(reader) { }
        public string ReadLine() => Text.ReadLine();
        public void Close() => Text.Dispose();
    }
}

namespace Java.Util.Concurrent
{
    public class ExecutionException : Java.Lang.Exception { public ExecutionException() { } }
    public class TimeoutException : Java.Lang.Exception { public TimeoutException() { } public TimeoutException(string message) : base(message) { } }
    public enum TimeUnit { Nanoseconds, Microseconds, Milliseconds, Seconds, Minutes, Hours, Days }
}
