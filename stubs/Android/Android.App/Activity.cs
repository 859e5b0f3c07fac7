// Stand-in for Android.App.Activity of Mono.Android (not served here): the lifecycle is run by
// ActivityHost, the content is a tree of stand-in views; the permissions it requests are granted,
// as by a user who allows what the app asks.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Activity : ContextThemeWrapper
    {
        public Activity() { ContentRoot = new FrameLayout(this) { Id = Android.Resource.Id.Content }; }
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { ContentRoot = new FrameLayout(this) { Id = Android.Resource.Id.Content }; }

        /// <summary>The root of the content (id android:content).</summary>
        public FrameLayout ContentRoot { get; }
        /// <summary>The layout given to SetContentView.</summary>
        public int ContentLayoutId { get; private set; }

        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool Resumed, Started, Destroyed;

        public virtual Intent Intent { get; set; }
        public virtual bool IsFinishing { get; internal set; }
        public virtual bool IsDestroyed => Destroyed;
        public Application Application => Application.Context as Application;
        public virtual Window Window { get; } = new Window();
        public virtual IWindowManager WindowManager { get; } = new WindowManagerImpl();
        public virtual LayoutInflater LayoutInflater => new LayoutInflater(this);
        public virtual MenuInflater MenuInflater { get; } = new MenuInflater();
        /// <summary>
        /// Always null in this stub, unlike Android, where this gives the view that has focus in
        /// the window.
        /// </summary>
        public virtual View CurrentFocus => null;
        public virtual string Title { get; set; }
        public virtual ComponentName CallingActivity => Caller == null ? null : new ComponentName(this, Caller.GetType());

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnUserInteraction() { }
        public virtual void OnAttachedToWindow() { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnLowMemory() { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => false;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual View OnCreateView(string name, Context context, Android.Util.IAttributeSet attrs) => null;
        protected virtual Dialog OnCreateDialog(int id) => null;
        protected virtual void OnPrepareDialog(int id, Dialog dialog) { }
        readonly System.Collections.Generic.Dictionary<int, Dialog> m_managedDialogs = new System.Collections.Generic.Dictionary<int, Dialog>();
        public void ShowDialog(int id)
        {
            if (!m_managedDialogs.TryGetValue(id, out var dialog)) m_managedDialogs[id] = dialog = OnCreateDialog(id);
            if (dialog == null) return;
            OnPrepareDialog(id, dialog);
            dialog.Show();
        }
        public void DismissDialog(int id) { if (m_managedDialogs.TryGetValue(id, out var d)) d?.Dismiss(); }
        public virtual ActionBar ActionBar => m_actionBar ??= new ActionBar(this);
        ActionBar m_actionBar;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
        /// <summary>
        /// Always false here and nothing is dispatched, unlike Android, which passes the touch to
        /// the window and then OnTouchEvent.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent ev) => false;

        // Lifecycle steps run by ActivityHost.
        internal virtual void PerformCreate() { Attach(Application.Context); OnCreate(null); OnPostCreate(null); }
        internal virtual void PerformStart() { Started = true; OnStart(); }
        internal void PerformRestart() { OnRestart(); PerformStart(); }
        internal virtual void PerformResume() { Resumed = true; OnResume(); OnPostResume(); }
        internal virtual void PerformPause() { Resumed = false; OnPause(); }
        internal virtual void PerformStop() { Started = false; OnStop(); }
        internal virtual void PerformDestroy() { Destroyed = true; OnDestroy(); }
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public virtual void SetContentView(int layoutResID)
        {
            ContentLayoutId = layoutResID;
            ContentRoot.RemoveAllViews();
            ContentRoot.AddView(new LayoutRoot(this, layoutResID));
        }

        public virtual void SetContentView(View view)
        {
            ContentRoot.RemoveAllViews();
            ContentRoot.AddView(view);
        }

        /// <summary>Untyped: a view whose id names a web view (WebView1) is made a web view, as its layout declares.</summary>
        public virtual View FindViewById(int id) => ResourceNames.NameOf(id, "Id").StartsWith("WebView") ? FindViewById<Android.Webkit.WebView>(id) : FindViewById<View>(id);

        /// <summary>The view with that id in the current content, made on first look-up and kept.</summary>
        public virtual T FindViewById<T>(int id) where T : View
        {
            if (id == Android.Resource.Id.Content) return ContentRoot as T;
            ViewGroup layout = ContentRoot.ChildCount == 1 && ContentRoot.GetChildAt(0) is ViewGroup g ? g : ContentRoot;
            return layout.FindViewById<T>(id);
        }

        public void RunOnUiThread(Action action) => UiThread.Run(action);
        public void RunOnUiThread(Java.Lang.IRunnable action) => UiThread.Run(action.Run);

        public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityHost.Start(intent, this, requestCode);
        public virtual void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

        public void SetResult([GeneratedEnum] Result resultCode) { ResultCode = resultCode; ResultData = null; }
        public void SetResult([GeneratedEnum] Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }

        public virtual void Finish() => ActivityHost.Finish(this);
        public virtual void FinishAffinity() { foreach (var a in ActivityHost.Activities) a.Finish(); }
        /// <summary>
        /// Does nothing and answers false, unlike Android, which moves the task to the back and
        /// answers whether it did.
        /// </summary>
        public virtual bool MoveTaskToBack(bool nonRoot) => false;
        public virtual void OverridePendingTransition(int enterAnim, int exitAnim) { }
        /// <summary>
        /// Answers on a later UI-thread turn without asking anyone, unlike Android, which first
        /// shows the user a permission dialog.
        /// </summary>
        public virtual void RequestPermissions(string[] permissions, int requestCode) =>
            UiThread.Post(() => OnRequestPermissionsResult(requestCode, permissions, GrantedPermissions.Grant(permissions)));
        /// <summary>
        /// Always false here, unlike Android, which can answer true after the user has refused a
        /// permission.
        /// </summary>
        public virtual bool ShouldShowRequestPermissionRationale(string permission) => false;
        /// <summary>
        /// An empty body in this stub, unlike Android, where this destroys the activity and makes
        /// it anew.
        /// </summary>
        public virtual void Recreate() { }
        /// <summary>
        /// Does nothing here, unlike Android, which builds the options menu again through
        /// OnCreateOptionsMenu.
        /// </summary>
        public virtual void InvalidateOptionsMenu() { }
    }
}

namespace Android.App
{
    /// <summary>Keeps its title and custom view.</summary>
    public class ActionBar : Java.Lang.Object
    {
        readonly Context m_context;
        public ActionBar(Context context) { m_context = context; }
        public virtual string Title { get; set; }
        public virtual Java.Lang.ICharSequence TitleFormatted { get => new Java.Lang.String(Title); set => Title = value?.ToString(); }
        public virtual string Subtitle { get; set; }
        public virtual View CustomView { get; set; }
        public virtual bool IsShowing { get; private set; } = true;
        public virtual float Elevation { get; set; }
        public virtual void SetTitle(string title) => Title = title;
        public virtual void SetTitle(int resId) => Title = m_context.Resources.GetString(resId);
        public virtual void SetCustomView(View view) => CustomView = view;
        public virtual void SetCustomView(int resId) => CustomView = new LayoutRoot(m_context, resId);
        public virtual void SetDisplayShowCustomEnabled(bool showCustom) { }
        public virtual void SetDisplayHomeAsUpEnabled(bool enable) { }
        public virtual void SetDisplayShowTitleEnabled(bool showTitle) { }
        public virtual void SetDisplayShowHomeEnabled(bool showHome) { }
        public virtual void SetDisplayUseLogoEnabled(bool enable) { }
        public virtual void SetHomeButtonEnabled(bool enabled) { }
        public virtual void SetLogo(int resId) { }
        public virtual void SetIcon(int resId) { }
        public virtual void SetHomeAsUpIndicator(int resId) { }
        public virtual void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }
        public virtual void Hide() => IsShowing = false;
        public virtual void Show() => IsShowing = true;
    }
}

namespace Android.Views
{
    public class ContextThemeWrapper : Android.Content.ContextWrapper
    {
        public ContextThemeWrapper() { }
        /// <summary>
        /// The theme id is ignored in this stub, unlike Android, which applies that theme to the
        /// wrapped context.
        /// </summary>
        public ContextThemeWrapper(Android.Content.Context context, int themeResId) : base(context) { }
        protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
