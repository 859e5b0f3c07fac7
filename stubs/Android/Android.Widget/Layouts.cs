// Stand-in for the layouts and other widgets of Mono.Android (not served here): only what the
// app calls; they keep their state.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        /// <summary>
        /// defStyleRes is dropped here, while the platform constructor applies that style resource.
        /// </summary>
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr) { }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual Orientation Orientation { get; set; }
        public virtual float WeightSum { get; set; }
        /// <summary>
        /// Empty here, while the platform LinearLayout stores the gravity and places its children
        /// by it.
        /// </summary>
        public virtual void SetGravity(GravityFlags gravity) { }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void SetGravity(GravityFlags gravity) { }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            /// <summary>
            /// AddRule and RemoveRule keep no rules in this stub, while the platform's LayoutParams
            /// records them for layout.
            /// </summary>
            public void AddRule(LayoutRules verb) { }
            public void AddRule(LayoutRules verb, int subject) { }
            public void RemoveRule(LayoutRules verb) { }
        }
    }

    public enum LayoutRules { LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15, AlignParentStart = 20, AlignParentEnd = 21 }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual int ScrollY { get; set; }
        /// <summary>
        /// ScrollY takes any value here, while the platform ScrollView clamps the scroll to its
        /// child's extent; SmoothScrollTo also jumps at once here instead of animating.
        /// </summary>
        public virtual void ScrollTo(int x, int y) => ScrollY = y;
        public virtual void SmoothScrollTo(int x, int y) => ScrollY = y;
        /// <summary>
        /// Always returns true and scrolls nothing, while the platform moves to the top or bottom
        /// of the content.
        /// </summary>
        public virtual bool FullScroll(FocusSearchDirection direction) => true;
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual void ScrollTo(int x, int y) { }
        public virtual void SmoothScrollTo(int x, int y) { }
    }

    public enum FocusSearchDirection { Up = 33, Down = 130, Left = 17, Right = 66 }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>The image resource shown (art is not drawn here).</summary>
        public int ImageResourceId { get; private set; }
        public virtual Drawable Drawable { get; private set; }
        public virtual void SetImageResource(int resId) { ImageResourceId = resId; Drawable = Resources.GetDrawable(resId); }
        public virtual void SetImageDrawable(Drawable drawable) => Drawable = drawable;
        public virtual void SetImageBitmap(Bitmap bm) => Drawable = new BitmapDrawable(bm);
        public virtual void SetScaleType(ScaleType scaleType) { }
        public virtual void SetColorFilter(Color color) { }
        public virtual void SetColorFilter(Color color, PorterDuff.Mode mode) { }
        public virtual void ClearColorFilter() { }
        public virtual Android.Content.Res.ColorStateList ImageTintList { get; set; }
        public virtual bool AdjustViewBounds { get; set; }

        public enum ScaleType { Center, CenterCrop, CenterInside, FitCenter, FitEnd, FitStart, FitXy, Matrix }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        int m_progress;
        /// <summary>
        /// Lowering Max does not pull a larger current Progress down here, unlike the platform.
        /// </summary>
        public virtual int Max { get; set; } = 100;
        public virtual int Min { get; set; }
        public virtual bool Indeterminate { get; set; }
        public virtual int SecondaryProgress { get; set; }
        public virtual Drawable ProgressDrawable { get; set; }
        public virtual Drawable IndeterminateDrawable { get; set; }
        public virtual Android.Content.Res.ColorStateList ProgressTintList { get; set; }
        public virtual PorterDuff.Mode ProgressTintMode { get; set; }
        /// <summary>
        /// animate is ignored, and the value is applied even while Indeterminate is set, which the
        /// platform skips.
        /// </summary>
        public virtual void SetProgress(int progress, bool animate) => Progress = progress;
        public virtual void IncrementProgressBy(int diff) => Progress += diff;

        /// <summary>Clamped to Min..Max; a change raises the progress change (not from the user).</summary>
        public virtual int Progress
        {
            get => m_progress;
            set => SetProgressInternal(value, false);
        }

        internal void SetProgressInternal(int value, bool fromUser)
        {
            value = Math.Max(Min, Math.Min(Max, value));
            if (value == m_progress) return;
            m_progress = value;
            OnProgressChanged(value, fromUser);
        }

        internal virtual void OnProgressChanged(int progress, bool fromUser) { }
    }

    public abstract class AbsSeekBar : ProgressBar
    {
        protected AbsSeekBar(Context context) : base(context) { }
        protected AbsSeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual Drawable Thumb { get; set; } = new Drawable(); // the default thumb the theme gives
        public virtual int ThumbOffset { get; set; }
        public virtual int KeyProgressIncrement { get; set; } = 1;
        public virtual void SetThumb(Drawable thumb) => Thumb = thumb;
    }

    public class SeekBar : AbsSeekBar
    {
        public SeekBar(Context context) : base(context) { }
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        IOnSeekBarChangeListener m_listener;
        public virtual void SetOnSeekBarChangeListener(IOnSeekBarChangeListener l) => m_listener = l;
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch;
        public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;

        internal override void OnProgressChanged(int progress, bool fromUser)
        {
            m_listener?.OnProgressChanged(this, progress, fromUser);
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, progress, fromUser));
        }

        /// <summary>The person drags the thumb to a value.</summary>
        public void Slide(int progress)
        {
            m_listener?.OnStartTrackingTouch(this);
            StartTrackingTouch?.Invoke(this, new StartTrackingTouchEventArgs(this));
            SetProgressInternal(progress, true);
            m_listener?.OnStopTrackingTouch(this);
            StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
        }

        public interface IOnSeekBarChangeListener : IJavaObject
        {
            void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser);
            void OnStartTrackingTouch(SeekBar seekBar);
            void OnStopTrackingTouch(SeekBar seekBar);
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }

        public class StartTrackingTouchEventArgs : EventArgs
        {
            public StartTrackingTouchEventArgs(SeekBar seekBar) { SeekBar = seekBar; }
            public SeekBar SeekBar { get; }
        }

        public class StopTrackingTouchEventArgs : EventArgs
        {
            public StopTrackingTouchEventArgs(SeekBar seekBar) { SeekBar = seekBar; }
            public SeekBar SeekBar { get; }
        }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual int CheckedRadioButtonId { get; private set; } = -1;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>Checks the button with that id and unchecks the others.</summary>
        public virtual void Check(int id)
        {
            if (id == CheckedRadioButtonId) return;
            CheckedRadioButtonId = id;
            for (int i = 0; i < ChildCount; i++)
                if (GetChildAt(i) is RadioButton b) b.Checked = b.Id == id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        public virtual void ClearCheck() => Check(-1);

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { _AddSpinners(); }
        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs) { _AddSpinners(); }
        // The hour and minute spinners the platform's spinner-mode picker is made of.
        void _AddSpinners() { AddView(new NumberPicker(Context) { MaxValue = 23 }); AddView(new NumberPicker(Context) { MaxValue = 59 }); }
        int m_hour, m_minute;
        /// <summary>
        /// The spinners added above never follow Hour and Minute in this stub, whereas the platform
        /// picker shows them.
        /// </summary>
        public virtual int Hour { get => m_hour; set { m_hour = value; TimeChanged?.Invoke(this, new TimeChangedEventArgs(m_hour, m_minute)); } }
        public virtual int Minute { get => m_minute; set { m_minute = value; TimeChanged?.Invoke(this, new TimeChangedEventArgs(m_hour, m_minute)); } }
        public virtual Java.Lang.Integer CurrentHour { get => new Java.Lang.Integer(Hour); set => Hour = value.IntValue(); }
        public virtual Java.Lang.Integer CurrentMinute { get => new Java.Lang.Integer(Minute); set => Minute = value.IntValue(); }
        /// <summary>
        /// Empty, so Is24HourView does not change, unlike the platform, where this call sets the
        /// 24-hour mode.
        /// </summary>
        public virtual void SetIs24HourView(Java.Lang.Boolean is24HourView) { }
        public virtual bool Is24HourView { get; set; }
        public event EventHandler<TimeChangedEventArgs> TimeChanged;

        public class TimeChangedEventArgs : EventArgs
        {
            public TimeChangedEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual int Year { get; private set; } = DateTime.Today.Year;
        public virtual int Month { get; private set; } = DateTime.Today.Month - 1;
        public virtual int DayOfMonth { get; private set; } = DateTime.Today.Day;
        public virtual DateTime DateTime { get => new DateTime(Year, Month + 1, DayOfMonth); set => UpdateDate(value.Year, value.Month - 1, value.Day); }
        /// <summary>
        /// Left at 0, MinDate here moves any date before 1970 up to 1 January 1970, while the
        /// platform's default range runs from 1900 to 2100.
        /// </summary>
        public virtual long MinDate { get; set; }
        public virtual long MaxDate { get; set; }
        // As on a phone, a date outside MinDate..MaxDate (milliseconds since 1970, MaxDate 0 for none) is moved to the nearer end.
        public virtual void UpdateDate(int year, int month, int dayOfMonth)
        {
            var date = new DateTime(year, month + 1, dayOfMonth);
            var min = DateTime.UnixEpoch.AddMilliseconds(MinDate).Date;
            if (date < min) date = min;
            if (MaxDate != 0 && date > DateTime.UnixEpoch.AddMilliseconds(MaxDate).Date) date = DateTime.UnixEpoch.AddMilliseconds(MaxDate).Date;
            Year = date.Year; Month = date.Month - 1; DayOfMonth = date.Day; DateChanged?.Invoke(this, new DateChangedEventArgs(Year, Month, DayOfMonth));
        }
        /// <summary>
        /// The listener is dropped and DateChanged is not raised, while the platform keeps the
        /// listener for later date changes.
        /// </summary>
        public virtual void Init(int year, int monthOfYear, int dayOfMonth, IOnDateChangedListener onDateChangedListener) { Year = year; Month = monthOfYear; DayOfMonth = dayOfMonth; }
        public event EventHandler<DateChangedEventArgs> DateChanged;

        public interface IOnDateChangedListener : IJavaObject { void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth); }

        public class DateChangedEventArgs : EventArgs
        {
            public DateChangedEventArgs(int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
        }
    }

    public class NumberPicker : LinearLayout
    {
        public NumberPicker(Context context) : base(context) { }
        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        int m_value;
        public virtual int MinValue { get; set; }
        public virtual int MaxValue { get; set; }
        public virtual bool WrapSelectorWheel { get; set; }
        string[] m_displayedValues;
        public virtual void SetDisplayedValues(string[] displayedValues) { m_displayedValues = displayedValues; }
        public virtual string[] GetDisplayedValues() => m_displayedValues;
        /// <summary>
        /// The platform clamps or wraps the value into MinValue..MaxValue and does not notify its
        /// listener for values set in code; this stub stores any value and raises ValueChanged.
        /// </summary>
        public virtual int Value { get => m_value; set { int old = m_value; m_value = value; if (old != value) ValueChanged?.Invoke(this, new ValueChangeEventArgs(old, value)); } }
        public event EventHandler<ValueChangeEventArgs> ValueChanged;

        public class ValueChangeEventArgs : EventArgs
        {
            public ValueChangeEventArgs(int oldVal, int newVal) { OldVal = oldVal; NewVal = newVal; }
            public int OldVal { get; }
            public int NewVal { get; }
        }
    }

    public class PopupMenu : Java.Lang.Object
    {
        public PopupMenu(Context context, View anchor) { }
        public virtual IMenu Menu { get; } = Android.Views.MenuFactory.Create();
        public virtual void Show() { }
        public virtual void Dismiss() { }
        /// <summary>
        /// Inflate and Show do nothing here, so Menu holds only what the caller adds, while the
        /// platform fills it from the menu resource.
        /// </summary>
        public virtual void Inflate(int menuRes) { }
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual string Title { get; set; }
    }

    public class PopupWindow : Java.Lang.Object
    {
        /// <summary>
        /// width, height and focusable are dropped, so Focusable stays false, unlike the platform
        /// constructor.
        /// </summary>
        public PopupWindow(View contentView, int width, int height, bool focusable) { ContentView = contentView; }
        public PopupWindow(Context context) { }
        public View ContentView { get; set; }
        public bool IsShowing { get; private set; }
        public bool OutsideTouchable { get; set; }
        public bool Focusable { get; set; }
        public void SetBackgroundDrawable(Drawable background) { }
        public void ShowAsDropDown(View anchor) => IsShowing = true;
        public void ShowAsDropDown(View anchor, int xoff, int yoff) => IsShowing = true;
        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y) => IsShowing = true;
        /// <summary>
        /// DismissEvent fires even when the window was not showing; the platform returns early in
        /// that case.
        /// </summary>
        public void Dismiss() { IsShowing = false; DismissEvent?.Invoke(this, EventArgs.Empty); }
        public event EventHandler DismissEvent;
    }
}
