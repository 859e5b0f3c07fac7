// Stand-in for Android.Views.View and ViewGroup of Mono.Android (not served here): views keep
// their state; a missing view is made on first look-up and kept in the tree. Size and place come
// from the screen's one plain layout (Host/ScreenLayout).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.StandIn;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public interface IViewParent : IJavaObject { }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; }
        public virtual int Id { get; set; }
        public virtual ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public virtual bool Clickable { get; set; } = true;
        public virtual bool LongClickable { get; set; }
        public virtual bool Focusable { get; set; }
        public virtual bool FocusableInTouchMode { get; set; }
        public virtual bool Selected { get; set; }
        public virtual bool Activated { get; set; }
        public virtual bool Pressed { get; set; }
        public virtual Java.Lang.Object Tag { get; set; }
        public virtual string ContentDescription { get; set; }
        public virtual float Alpha { get; set; } = 1;
        public virtual float Rotation { get; set; }
        public virtual float TranslationX { get; set; }
        public virtual float TranslationY { get; set; }
        public virtual float ScaleX { get; set; } = 1;
        public virtual float ScaleY { get; set; } = 1;
        public virtual float Elevation { get; set; }
        /// <summary>
        /// Left is always 0 here, so the position is just the translation, whereas Android adds the
        /// layout position.
        /// </summary>
        public virtual float GetX() => TranslationX;
        public virtual float GetY() => TranslationY;
        public virtual void SetX(float x) => TranslationX = x;
        public virtual void SetY(float y) => TranslationY = y;
        public virtual Drawable Background { get; set; }
        /// <summary>
        /// Set by default here, whereas Android gives null until params are assigned or the view is
        /// added.
        /// </summary>
        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        public IViewParent Parent => ParentGroup;
        internal ViewGroup ParentGroup;
        public Android.Content.Res.Resources Resources => Context?.Resources;
        public virtual ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();
        public virtual View RootView { get { View v = this; while (v.ParentGroup != null) v = v.ParentGroup; return v; } }
        public virtual int Width => ScreenLayout.Width(this);
        public virtual int Height => ScreenLayout.Height(this);
        internal bool LaidOut;
        public virtual int MeasuredWidth => 0;
        public virtual int MeasuredHeight => 0;
        public int Left => 0;
        public int Top => 0;
        public int Right => 0;
        public int Bottom => 0;
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        /// <summary>
        /// A detached view counts as shown when it and its ancestors are visible; Android gives
        /// false once the chain ends outside a window.
        /// </summary>
        public virtual bool IsShown { get { for (View v = this; v != null; v = v.ParentGroup) if (v.Visibility != ViewStates.Visible) return false; return true; } }
        public virtual bool HasFocus => false;
        public virtual bool IsFocused => false;
        /// <summary>
        /// True whenever the view has a parent group, even when that tree is never put in a window.
        /// </summary>
        public virtual bool IsAttachedToWindow => ParentGroup != null;
        public virtual Android.OS.IBinder WindowToken => null;
        /// <summary>
        /// Each read makes a new Handler with its own cancel set, so RemoveCallbacks on one never
        /// stops a post made through another.
        /// </summary>
        public virtual Android.OS.Handler Handler => new Android.OS.Handler();

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<KeyEventArgs> KeyPress;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        IOnClickListener m_clickListener;
        IOnTouchListener m_touchListener;
        public virtual void SetOnClickListener(IOnClickListener l) => m_clickListener = l;
        public virtual void SetOnTouchListener(IOnTouchListener l) => m_touchListener = l;
        /// <summary>
        /// The listener is not kept, so it is never called, unlike Android; the same holds for the
        /// focus listener below.
        /// </summary>
        public virtual void SetOnLongClickListener(IOnLongClickListener l) { }
        public virtual void SetOnFocusChangeListener(IOnFocusChangeListener l) { }

        /// <summary>A tap: raises Click (and the click listener) when the view is enabled.</summary>
        public virtual bool PerformClick()
        {
            // Android's PerformClick calls the listener even on a disabled view; here a disabled
            // view does nothing and gives false.
            if (!Enabled) return false;
            bool handled = m_clickListener != null || Click != null;
            m_clickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return handled;
        }

        public virtual bool PerformLongClick()
        {
            // Handled starts true, so with no LongClick handler this still gives true, where
            // Android gives false without a listener.
            var e = new LongClickEventArgs(true);
            LongClick?.Invoke(this, e);
            return e.Handled;
        }

        /// <summary>
        /// ViewGroup does not override this, so a touch reaches only the view it is sent to and
        /// never its children, unlike Android.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (m_touchListener != null && m_touchListener.OnTouch(this, e)) return true;
            var args = new TouchEventArgs(true, e);
            Touch?.Invoke(this, args);
            return (Touch != null && args.Handled) || OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;
        protected virtual void OnDraw(Canvas canvas) { }
        public virtual void Draw(Canvas canvas) => OnDraw(canvas);
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { }
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        public void Layout(int l, int t, int r, int b) => OnLayout(true, l, t, r, b);

        public virtual void Invalidate() { }
        public virtual void PostInvalidate() { }
        public virtual void RequestLayout() { }
        public virtual bool RequestFocus() => Focusable;
        public virtual void ClearFocus() { }
        public virtual void BringToFront() { }
        public virtual void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public virtual void SetBackgroundResource(int resid) => Background = Resources.GetDrawable(resid);
        public virtual void SetBackgroundDrawable(Drawable d) => Background = d;
        public virtual void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public virtual void SetLayerType(LayerType layerType, Paint paint) { }
        public virtual void SetMinimumHeight(int minHeight) { }
        public virtual void SetMinimumWidth(int minWidth) { }
        public virtual void GetLocationOnScreen(int[] location) => ScreenLayout.Locate(this, location);
        public virtual void GetLocationInWindow(int[] location) => ScreenLayout.Locate(this, location);
        public virtual bool GetGlobalVisibleRect(Rect r) => IsShown;
        public virtual void GetHitRect(Rect r) { }
        public virtual ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
        public virtual Android.Views.Animations.Animation Animation { get; set; }
        /// <summary>Animations end at once (a repeating one never ends).</summary>
        public virtual void StartAnimation(Android.Views.Animations.Animation animation)
        {
            Animation = animation;
            UiThread.Post(() => animation.Run());
        }
        public virtual void ClearAnimation() => Animation = null;
        public static View Inflate(Context context, int resource, ViewGroup root) => new LayoutInflater(context).Inflate(resource, root);
        public virtual void SetTag(int key, Java.Lang.Object tag) => (m_keyedTags ??= new Dictionary<int, Java.Lang.Object>())[key] = tag;
        public virtual Java.Lang.Object GetTag(int key) => m_keyedTags != null && m_keyedTags.TryGetValue(key, out var t) ? t : null;
        Dictionary<int, Java.Lang.Object> m_keyedTags;

        public bool Post(Action action) { UiThread.Post(action); return true; }
        public bool Post(Java.Lang.IRunnable action) { UiThread.Post(action.Run); return true; }
        public bool PostDelayed(Action action, long delayMillis) => new Android.OS.Handler().PostDelayed(action, delayMillis);
        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) => new Android.OS.Handler().PostDelayed(action, delayMillis);

        /// <summary>Hands this view's state and handlers to the view made to stand in its place.</summary>
        internal void CopyTo(View made)
        {
            made.Id = Id; made.Visibility = Visibility; made.Enabled = Enabled; made.Tag = Tag;
            made.Alpha = Alpha; made.Background = Background; made.LayoutParameters = LayoutParameters;
            made.ContentDescription = ContentDescription; made.m_clickListener = m_clickListener; made.m_touchListener = m_touchListener;
            made.Click += Click; made.LongClick += LongClick; made.Touch += Touch; made.FocusChange += FocusChange; made.KeyPress += KeyPress;
        }

        public View FindViewById(int id) => FindViewById<View>(id);
        public virtual T FindViewById<T>(int id) where T : View => Id == id ? this as T : null;
        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;
        public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);
        internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => Equals(Tag, tag) || (Tag != null && tag != null && Tag.ToString() == tag.ToString()) ? this : null;

        public interface IOnClickListener : IJavaObject { void OnClick(View v); }
        public interface IOnTouchListener : IJavaObject { bool OnTouch(View v, MotionEvent e); }
        public interface IOnLongClickListener : IJavaObject { bool OnLongClick(View v); }
        public interface IOnFocusChangeListener : IJavaObject { void OnFocusChange(View v, bool hasFocus); }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }

        public class LayoutChangeEventArgs : EventArgs { }

        public static class MeasureSpec
        {
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000));
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
        }
    }

    public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = unchecked((int)0x80000000) }
    public enum LayerType { None = 0, Software = 1, Hardware = 2 }

    public class ViewGroup : View, IViewParent
    {
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        readonly List<View> m_children = new List<View>();

        public int ChildCount => m_children.Count;
        public View GetChildAt(int index) => index >= 0 && index < m_children.Count ? m_children[index] : null;
        public int IndexOfChild(View child) => m_children.IndexOf(child);
        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            // A child that already has a parent is moved here from that parent, whereas Android
            // throws for such a child.
            child.ParentGroup?.RemoveView(child);
            child.ParentGroup = this;
            if (index < 0 || index > m_children.Count) m_children.Add(child); else m_children.Insert(index, child);
        }
        public virtual void AddView(View child, LayoutParams p) { child.LayoutParameters = p; AddView(child, -1); }
        public virtual void AddView(View child, int index, LayoutParams p) { child.LayoutParameters = p; AddView(child, index); }
        public virtual void AddView(View child, int width, int height) => AddView(child, new LayoutParams(width, height));
        public virtual void RemoveView(View view) { if (m_children.Remove(view)) view.ParentGroup = null; }
        public virtual void RemoveViewAt(int index) => RemoveView(GetChildAt(index));
        public virtual void RemoveAllViews() { foreach (var c in m_children) c.ParentGroup = null; m_children.Clear(); }
        public void RemoveAllViewsInLayout() => RemoveAllViews();
        public virtual bool ClipChildren { get; set; }
        public virtual DescendantFocusability DescendantFocusability { get; set; }
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        internal override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            foreach (var c in m_children.ToArray())
            {
                var v = c.FindViewTraversal(id);
                if (v != null) return v;
            }
            return null;
        }

        internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            var self = base.FindViewWithTagTraversal(tag);
            if (self != null) return self;
            foreach (var c in m_children.ToArray())
            {
                var v = c.FindViewWithTagTraversal(tag);
                if (v != null) return v;
            }
            return null;
        }

        /// <summary>The view with that id below this one; a missing view is made here, of the asked kind, and kept.</summary>
        public override T FindViewById<T>(int id)
        {
            if (id == 0 || id == -1) return null;
            var found = FindViewTraversal(id);
            if (found is T t) return t;
            // Reached when no view has the id or the view found is of another kind; Android gives
            // null for a missing id.
            var made = ViewFactory.Create<T>(Context);
            if (made == null) return null;
            made.Id = id;
            // A found view of the wrong kind is swapped out: a View with id 5 at index 2, asked
            // for as a T it is not, gives way at index 2 to a new T carrying its id, state,
            // handlers and, for groups, its children.
            if (found != null)
            {
                found.CopyTo(made);
                if (found is ViewGroup oldGroup && made is ViewGroup newGroup)
                    while (oldGroup.ChildCount > 0) newGroup.AddView(oldGroup.GetChildAt(0));
                var parent = found.ParentGroup;
                int index = parent.IndexOfChild(found);
                parent.RemoveView(found);
                parent.AddView(made, index);
            }
            else AddView(made);
            return made;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    public enum DescendantFocusability { BeforeDescendants = 131072, AfterDescendants = 262144, BlockDescendants = 393216 }

    /// <summary>Makes a view the way inflation does: (Context, IAttributeSet), else (Context).</summary>
    static class ViewFactory
    {
        public static T Create<T>(Context context) where T : View
        {
            Type type = typeof(T);
            if (type == typeof(View)) type = typeof(Android.Widget.FrameLayout);
            if (type.IsAbstract || type.IsInterface) return null;
            var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            if (withAttrs != null) return (T)withAttrs.Invoke(new object[] { context, null });
            var plain = type.GetConstructor(new[] { typeof(Context) });
            if (plain != null) return (T)plain.Invoke(new object[] { context });
            return null;
        }
    }

    /// <summary>The root of an inflated layout (kept with its layout id).</summary>
    public class LayoutRoot : Android.Widget.FrameLayout
    {
        public LayoutRoot(Context context, int layoutId) : base(context) { LayoutId = layoutId; }
        public int LayoutId { get; }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        public LayoutInflater(Context context) { Context = context; }
        public Context Context { get; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public virtual LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(newContext);
        public virtual View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            // No layout file is read here; the result is an empty LayoutRoot holding the id, and
            // it fills only as FindViewById makes views.
            var layout = new LayoutRoot(root?.Context ?? Context, resource);
            if (!attachToRoot || root == null) return layout;
            root.AddView(layout);
            return root;
        }
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        public event EventHandler GlobalLayout;
        /// <summary>
        /// PreDraw is never raised here and scroll listeners below are dropped; GlobalLayout fires
        /// only through DispatchOnGlobalLayout.
        /// </summary>
        public event EventHandler<PreDrawEventArgs> PreDraw;
        public bool IsAlive => true;
        readonly List<IOnGlobalLayoutListener> m_globalLayout = new List<IOnGlobalLayoutListener>();
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => m_globalLayout.Add(listener);
        public void DispatchOnGlobalLayout()
        {
            foreach (var l in m_globalLayout.ToArray()) l.OnGlobalLayout();
            GlobalLayout?.Invoke(this, EventArgs.Empty);
        }
        public void AddOnScrollChangedListener(IOnScrollChangedListener listener) { }
        public void RemoveOnScrollChangedListener(IOnScrollChangedListener listener) { }
        public interface IOnScrollChangedListener : IJavaObject { void OnScrollChanged(); }
        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => m_globalLayout.Remove(listener);
        public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener listener) => m_globalLayout.Remove(listener);
        public interface IOnGlobalLayoutListener : IJavaObject { void OnGlobalLayout(); }
        public class PreDrawEventArgs : EventArgs { public bool Handled { get; set; } }
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View m_view;
        internal ViewPropertyAnimator(View view) { m_view = view; }
        /// <summary>
        /// Values are set at once, and duration, delay, interpolator and listener are ignored, so
        /// there is no gradual change and no listener calls as on Android.
        /// </summary>
        public ViewPropertyAnimator Alpha(float value) { m_view.Alpha = value; return this; }
        public ViewPropertyAnimator TranslationX(float value) { m_view.TranslationX = value; return this; }
        public ViewPropertyAnimator TranslationY(float value) { m_view.TranslationY = value; return this; }
        public ViewPropertyAnimator Rotation(float value) { m_view.Rotation = value; return this; }
        public ViewPropertyAnimator ScaleX(float value) { m_view.ScaleX = value; return this; }
        public ViewPropertyAnimator ScaleY(float value) { m_view.ScaleY = value; return this; }
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public ViewPropertyAnimator SetStartDelay(long delay) => this;
        public ViewPropertyAnimator SetInterpolator(Android.Animation.ITimeInterpolator interpolator) => this;
        public ViewPropertyAnimator SetListener(Android.Animation.Animator.IAnimatorListener listener) => this;
        /// <summary>
        /// The end action is posted at once, even before Start or after Cancel, whereas Android
        /// runs it only when the animation ends.
        /// </summary>
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable action) { UiThread.Post(action.Run); return this; }
        public ViewPropertyAnimator WithEndAction(Action action) { UiThread.Post(action); return this; }
        public void Start() { }
        public void Cancel() { }
    }
}
