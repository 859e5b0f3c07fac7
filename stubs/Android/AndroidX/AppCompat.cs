// Stand-in for AndroidX.AppCompat (and the older Android.Support.V7.App; not served here).
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// A bar is always made on first read here, while AppCompat returns null when the theme
        /// gives the activity no action bar.
        /// </summary>
        public virtual ActionBar SupportActionBar => m_actionBar ??= new ActionBar(this);
        ActionBar m_actionBar;
        /// <summary>
        /// The toolbar is ignored here, while AppCompatActivity installs it as the activity's
        /// action bar, so its title and menu take no effect.
        /// </summary>
        public virtual void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { }
        /// <summary>No parent activity is declared here.</summary>
        public virtual bool OnSupportNavigateUp() => false;
    }

    public class ActionBar : Android.App.ActionBar
    {
        public ActionBar(Context context) : base(context) { }
    }

    public class AppCompatDialogFragment : AndroidX.Fragment.App.DialogFragment
    {
        public AppCompatDialogFragment() { }
        protected AppCompatDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatDialog : Android.App.Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }
        public AppCompatDialog(Context context, int theme) : base(context, theme) { }
    }

    public class AlertDialog : Android.App.AlertDialog
    {
        protected AlertDialog(Context context) : base(context) { }
        protected AlertDialog(Context context, int themeResId) : base(context, themeResId) { }

        public new class Builder : Android.App.AlertDialog.Builder
        {
            public Builder(Context context) : base(context) { }
            public Builder(Context context, int themeResId) : base(context, themeResId) { }
        }
    }

    public static class AppCompatDelegate
    {
        public const int ModeNightNo = 1, ModeNightYes = 2, ModeNightFollowSystem = -1;
        /// <summary>
        /// Setting this only stores the value here; AppCompatDelegate also applies the new night
        /// mode to running activities.
        /// </summary>
        public static int DefaultNightMode { get; set; } = ModeNightFollowSystem;
        public static bool CompatVectorFromResourcesEnabled { get; set; }
    }
}

namespace AndroidX.AppCompat.Widget
{
    /// <summary>Drawables as the app's resources give them (blank placeholders here).</summary>
    public class AppCompatDrawableManager : Java.Lang.Object
    {
        public static AppCompatDrawableManager Get() => new AppCompatDrawableManager();
        public Android.Graphics.Drawables.Drawable GetDrawable(Context context, int resId) => context.GetDrawable(resId);
    }

    public class SwitchCompat : Android.Widget.CompoundButton
    {
        public SwitchCompat(Context context) : base(context) { }
        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SwitchCompat(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual string TextOn { get; set; }
        public virtual string TextOff { get; set; }
        public virtual Android.Content.Res.ColorStateList TrackTintList { get; set; }
        public virtual Android.Content.Res.ColorStateList ThumbTintList { get; set; }
    }

    public class AppCompatTextView : Android.Widget.TextView
    {
        public AppCompatTextView(Context context) : base(context) { }
        public AppCompatTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatEditText : Android.Widget.EditText
    {
        public AppCompatEditText(Context context) : base(context) { }
        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatButton : Android.Widget.Button
    {
        public AppCompatButton(Context context) : base(context) { }
        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatImageView : Android.Widget.ImageView
    {
        public AppCompatImageView(Context context) : base(context) { }
        public AppCompatImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatSeekBar : Android.Widget.SeekBar
    {
        public AppCompatSeekBar(Context context) : base(context) { }
        public AppCompatSeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual string Title { get; set; }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
