// Stand-in for the rest of Android.Views of Mono.Android (not served here): only what the app calls.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    [Flags] public enum SoftInput { StateUnspecified = 0, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }

    [Flags] public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterHorizontal = 1, CenterVertical = 16, Center = 17, Start = 8388611, End = 8388613, FillHorizontal = 7, FillVertical = 112, Fill = 119 }

    [Flags] public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024, Secure = 8192, TranslucentStatus = 67108864, DrawsSystemBarBackgrounds = unchecked((int)0x80000000), LayoutNoLimits = 512, NotTouchable = 16, DimBehind = 2 }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Mask = 255 }

    public enum Keycode { Unknown = 0, Back = 4, Enter = 66, Del = 67, Menu = 82 }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action, float x, float y) { Action = action; m_x = x; m_y = y; }
        readonly float m_x, m_y;
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action;
        public float GetX() => m_x;
        public float GetY() => m_y;
        public float RawX => m_x;
        public float RawY => m_y;
        public float GetX(int pointerIndex) => m_x;
        public float GetY(int pointerIndex) => m_y;
        public int PointerCount => 1;
        public long EventTime => Java.Lang.JavaSystem.CurrentTimeMillis();
        /// <summary>
        /// Times and meta state are ignored, and EventTime reads the clock at each access rather
        /// than giving the time of the event.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x, y);
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }

    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
        /// <summary>
        /// This is a no-op, as are the colour, background, layout, gravity, dim and feature calls
        /// below; only the flags are kept.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode) { }
        public void SetStatusBarColor(Android.Graphics.Color color) { }
        public void SetNavigationBarColor(Android.Graphics.Color color) { }
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable drawable) { }
        public void SetBackgroundDrawableResource(int resId) { }
        public void SetLayout(int width, int height) { }
        public void SetGravity(GravityFlags gravity) { }
        public void SetDimAmount(float amount) { }
        public void RequestFeature(WindowFeatures featureId) { }
        public View DecorView { get; } = new Android.Widget.FrameLayout(Android.App.Application.Context);
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
    }

    public enum WindowFeatures { NoTitle = 1 }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public GravityFlags Gravity { get; set; }
        public float DimAmount { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int WindowAnimations { get; set; }
        /// <summary>
        /// Always returns 0 here; Android returns a mask of the fields that changed.
        /// </summary>
        public int CopyFrom(WindowManagerLayoutParams o) { Gravity = o.Gravity; DimAmount = o.DimAmount; X = o.X; Y = o.Y; Width = o.Width; Height = o.Height; return 0; }
    }

    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Display : Java.Lang.Object
    {
        /// <summary>
        /// Fixed at 1080 by 1920 whatever the screen, and GetMetrics leaves its argument unchanged.
        /// </summary>
        public void GetSize(Android.Graphics.Point outSize) { outSize.X = 1080; outSize.Y = 1920; }
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics) { }
        public int Width => 1080;
        public int Height => 1920;
    }

    public interface IMenu : IJavaObject
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        void SetGroupVisible(int group, bool visible);
        void SetGroupCheckable(int group, bool checkable, bool exclusive);
        void Clear();
    }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        int GroupId { get; }
        string TitleFormatted { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetTitle(string title);
    }

    /// <summary>A menu keeping its items.</summary>
    sealed class Menu : Java.Lang.Object, IMenu
    {
        readonly System.Collections.Generic.List<Item> m_items = new System.Collections.Generic.List<Item>();
        /// <summary>
        /// The order argument is ignored, so items stay in the order they were added, whereas
        /// Android sorts them by order.
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title) { var i = new Item(groupId, itemId, title); m_items.Add(i); return i; }
        public IMenuItem FindItem(int id) => m_items.Find(i => i.ItemId == id);
        public IMenuItem GetItem(int index) => m_items[index];
        public int Size() => m_items.Count;
        public void SetGroupVisible(int group, bool visible) { foreach (var i in m_items) if (i.GroupId == group) i.SetVisible(visible); }
        public void SetGroupCheckable(int group, bool checkable, bool exclusive) { }
        public void Clear() => m_items.Clear();

        sealed class Item : Java.Lang.Object, IMenuItem
        {
            public Item(int groupId, int itemId, string title) { GroupId = groupId; ItemId = itemId; TitleFormatted = title; }
            public int ItemId { get; }
            public int GroupId { get; }
            public string TitleFormatted { get; private set; }
            public bool IsChecked { get; private set; }
            public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
            public IMenuItem SetTitle(string title) { TitleFormatted = title; return this; }
            public bool IsVisible { get; private set; } = true;
            public bool IsEnabled { get; private set; } = true;
            public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
            public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        }
    }

    static class MenuFactory { public static IMenu Create() => new Menu(); }

    public class GestureDetector : Java.Lang.Object
    {
        readonly IOnGestureListener m_listener;
        public GestureDetector(Context context, IOnGestureListener listener) { m_listener = listener; }
        public GestureDetector(IOnGestureListener listener) { m_listener = listener; }
        /// <summary>
        /// Always false and never calls the listener, so no gesture is ever detected, unlike
        /// Android.
        /// </summary>
        public bool OnTouchEvent(MotionEvent e) => false;

        public interface IOnGestureListener : IJavaObject
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual void OnLongPress(MotionEvent e) { }
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
            public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
            public virtual bool OnDoubleTap(MotionEvent e) => false;
        }
    }
}

namespace Android.Views.InputMethods
{
    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Every call here is a no-op that reports false, so the keyboard is never shown or hidden.
        /// </summary>
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => false;
        public bool ShowSoftInput(View view, ShowFlags flags) => false;
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
        public bool IsActive => false;
    }

    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    [Flags] public enum ShowFlags { Implicit = 1, Forced = 2 }
    [Flags] public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public bool FillAfter { get; set; }
        public int RepeatCount { get; set; }
        public RepeatMode RepeatMode { get; set; }
        public IInterpolator Interpolator { get; set; }
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;
        public event EventHandler<AnimationStartEventArgs> AnimationStart;
        public virtual void Cancel() { }
        /// <summary>
        /// Called by View.StartAnimation; start and end fire at once, ignoring Duration and
        /// StartOffset, and a nonzero RepeatCount means the end never fires.
        /// </summary>
        internal void Run()
        {
            AnimationStart?.Invoke(this, new AnimationStartEventArgs());
            if (RepeatCount == 0) AnimationEnd?.Invoke(this, new AnimationEndEventArgs());
        }
        public class AnimationEndEventArgs : EventArgs { }
        public class AnimationStartEventArgs : EventArgs { }
    }

    public enum RepeatMode { Restart = 1, Reverse = 2 }

    public interface IInterpolator : Android.Animation.ITimeInterpolator { }

    public class AccelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public AccelerateInterpolator() { }
        public AccelerateInterpolator(float factor) { }
        /// <summary>
        /// The factor is ignored; Android raises input to twice the factor, which matches this only
        /// for a factor of 1.
        /// </summary>
        public float GetInterpolation(float input) => input * input;
    }

    public class AlphaAnimation : Animation
    {
        /// <summary>
        /// From and to values are ignored here and in TranslateAnimation, so the view's alpha and
        /// position never change.
        /// </summary>
        public AlphaAnimation(float fromAlpha, float toAlpha) { }
    }

    public class TranslateAnimation : Animation
    {
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { }
    }

    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id) => new Animation();
    }
}

namespace Android.Animation
{
    public interface ITimeInterpolator : IJavaObject { float GetInterpolation(float input); }

    public abstract class Animator : Java.Lang.Object
    {
        public interface IAnimatorListener : IJavaObject
        {
            void OnAnimationStart(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationCancel(Animator animation);
            void OnAnimationRepeat(Animator animation);
        }
    }
}

namespace Android.OS
{
    public interface IBinder : IJavaObject { }
}
