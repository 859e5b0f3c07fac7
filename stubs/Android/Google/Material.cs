// Stand-in for Google.Android.Material (not served here): the widgets keep their state.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Google.Android.Material.TextField
{
    public class TextInputLayout : global::Android.Widget.LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { }
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected TextInputLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual string Error { get; set; }
        public virtual bool ErrorEnabled { get; set; }
        public virtual string Hint { get; set; }
        public virtual bool HintEnabled { get; set; } = true;
        public virtual string HelperText { get; set; }
        public virtual bool HelperTextEnabled { get; set; }
        public virtual bool PasswordVisibilityToggleEnabled { get; set; }
        public virtual int EndIconMode { get; set; }
        public virtual bool CounterEnabled { get; set; }
        public virtual int CounterMaxLength { get; set; }
        public virtual void SetErrorTextAppearance(int resId) { }
        public virtual void SetHintTextAppearance(int resId) { }
        /// <summary>The text field inside the layout.</summary>
        public virtual global::Android.Widget.EditText EditText
        {
            get
            {
                // Adds a new TextInputEditText when the layout holds no EditText, unlike Material,
                // whose EditText is null until one is added.
                for (int i = 0; i < ChildCount; i++) if (GetChildAt(i) is global::Android.Widget.EditText e) return e;
                var made = new TextInputEditText(Context);
                AddView(made);
                return made;
            }
        }
    }

    public class TextInputEditText : global::Android.Widget.EditText
    {
        public TextInputEditText(Context context) : base(context) { }
        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected TextInputEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace Google.Android.Material.BottomSheet
{
    public class BottomSheetDialogFragment : AndroidX.AppCompat.App.AppCompatDialogFragment
    {
        public BottomSheetDialogFragment() { }
        protected BottomSheetDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override global::Android.App.Dialog OnCreateDialog(global::Android.OS.Bundle savedInstanceState) => new BottomSheetDialog(Context, Theme);
    }

    public class BottomSheetDialog : AndroidX.AppCompat.App.AppCompatDialog
    {
        public BottomSheetDialog(Context context) : base(context) { _Init(); }
        public BottomSheetDialog(Context context, int theme) : base(context, theme) { _Init(); }
        void _Init() => ContentRoot.LayoutParameters = new AndroidX.CoordinatorLayout.Widget.CoordinatorLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Behavior = Behavior };
        public virtual BottomSheetBehavior Behavior { get; } = new BottomSheetBehavior();
    }

    public class BottomSheetBehavior : Java.Lang.Object
    {
        public const int StateExpanded = 3, StateCollapsed = 4, StateHidden = 5, StateHalfExpanded = 6;
        /// <summary>
        /// Always gives a new behavior, unlike Material, which returns the behavior already set on
        /// the view's CoordinatorLayout params and throws when there is none.
        /// </summary>
        public static BottomSheetBehavior From(View view) => new BottomSheetBehavior();
        public virtual int State { get; set; } = StateCollapsed;
        public virtual int PeekHeight { get; set; }
        public virtual bool Hideable { get; set; }
        public virtual bool SkipCollapsed { get; set; }
        public virtual bool Draggable { get; set; } = true;
        public virtual void SetPeekHeight(int peekHeight, bool animate) => PeekHeight = peekHeight;
    }
}

namespace AndroidX.CoordinatorLayout.Widget
{
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context) { }
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public virtual Java.Lang.Object Behavior { get; set; }
        }
    }
}

namespace Google.Android.Material.Tabs
{
    public class TabLayout : global::Android.Widget.HorizontalScrollView
    {
        public const int ModeScrollable = 0, ModeFixed = 1, ModeAuto = 2;
        public const int GravityFill = 0, GravityCenter = 1, GravityStart = 2;
        public TabLayout(Context context) : base(context) { }
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        

        readonly System.Collections.Generic.List<Tab> m_tabs = new System.Collections.Generic.List<Tab>();
        public virtual int TabMode { get; set; }
        public virtual int TabGravity { get; set; }
        public virtual int TabCount => m_tabs.Count;
        public virtual int SelectedTabPosition { get; private set; } = -1;
        public virtual Tab GetTabAt(int index) => index >= 0 && index < m_tabs.Count ? m_tabs[index] : null;
        public virtual Tab NewTab() => new Tab(this);
        public virtual void AddTab(Tab tab) { m_tabs.Add(tab); if (SelectedTabPosition < 0) SelectTab(tab); }
        public virtual void RemoveAllTabs() { m_tabs.Clear(); SelectedTabPosition = -1; }
        /// <summary>
        /// Does nothing, unlike Material, which fills the tabs from the pager's adapter and keeps
        /// the selection in step with the pager.
        /// </summary>
        public virtual void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager viewPager) { }
        public virtual void SetTabTextColors(int normalColor, int selectedColor) { }
        public virtual void SetSelectedTabIndicatorColor(int color) { }
        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public event EventHandler<TabUnselectedEventArgs> TabUnselected;
        public event EventHandler<TabReselectedEventArgs> TabReselected;

        /// <summary>A tap on a tab.</summary>
        public virtual void SelectTab(Tab tab)
        {
            int index = m_tabs.IndexOf(tab);
            if (index == SelectedTabPosition) { TabReselected?.Invoke(this, new TabReselectedEventArgs(tab)); return; }
            var old = GetTabAt(SelectedTabPosition);
            SelectedTabPosition = index;
            if (old != null) TabUnselected?.Invoke(this, new TabUnselectedEventArgs(old));
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
        }

        public class Tab : Java.Lang.Object
        {
            readonly TabLayout m_parent;
            internal Tab(TabLayout parent) { m_parent = parent; }
            public virtual string Text { get; private set; }
            public virtual Java.Lang.Object Tag { get; private set; }
            public virtual View CustomView { get; private set; }
            public virtual int Position => m_parent.m_tabs.IndexOf(this);
            public virtual bool IsSelected => m_parent.SelectedTabPosition == Position;
            public virtual Tab SetText(string text) { Text = text; return this; }
            public virtual Tab SetText(int resId) { Text = m_parent.Context.Resources.GetString(resId); return this; }
            public virtual Tab SetTag(Java.Lang.Object tag) { Tag = tag; return this; }
            public virtual Tab SetCustomView(View view) { CustomView = view; return this; }
            public virtual Tab SetCustomView(int layoutResId) { CustomView = new LayoutRoot(m_parent.Context, layoutResId); return this; }
            public virtual Tab SetIcon(int resId) => this;
            public virtual Tab SetContentDescription(string contentDesc) => this;
            public virtual void Select() => m_parent.SelectTab(this);
        }

        public class TabSelectedEventArgs : EventArgs { public TabSelectedEventArgs(Tab tab) { Tab = tab; } public Tab Tab { get; } }
        public class TabUnselectedEventArgs : EventArgs { public TabUnselectedEventArgs(Tab tab) { Tab = tab; } public Tab Tab { get; } }
        public class TabReselectedEventArgs : EventArgs { public TabReselectedEventArgs(Tab tab) { Tab = tab; } public Tab Tab { get; } }
    }
}

namespace Google.Android.Material.Snackbar
{
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthShort = -1, LengthLong = 0, LengthIndefinite = -2;
        string m_text;
        public static Snackbar Make(View view, string text, int duration) => new Snackbar { m_text = text };
        public static Snackbar Make(View view, int resId, int duration) => new Snackbar { m_text = view.Context.Resources.GetString(resId) };
        public virtual Snackbar SetAction(string text, Action<View> clickHandler) => this;
        public virtual Snackbar SetActionTextColor(global::Android.Graphics.Color color) => this;
        public virtual View View { get; } = new global::Android.Widget.FrameLayout(global::Android.App.Application.Context);
        public virtual void Show() { lock (global::Android.Widget.Toast.Shown) global::Android.Widget.Toast.Shown.Add(m_text); }
        public virtual void Dismiss() { }
    }
}

namespace Google.Android.Material.TextView
{
    public class MaterialTextView : global::Android.Widget.TextView
    {
        public MaterialTextView(Context context) : base(context) { }
        public MaterialTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Com.Google.Android.Material.ProgressIndicator
{
    public class LinearProgressIndicator : global::Android.Widget.ProgressBar
    {
        public LinearProgressIndicator(Context context) : base(context) { }
        public LinearProgressIndicator(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual void SetProgressCompat(int progress, bool animated) => Progress = progress;
    }

    public class CircularProgressIndicator : global::Android.Widget.ProgressBar
    {
        public CircularProgressIndicator(Context context) : base(context) { }
        public CircularProgressIndicator(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual void SetProgressCompat(int progress, bool animated) => Progress = progress;
    }
}
