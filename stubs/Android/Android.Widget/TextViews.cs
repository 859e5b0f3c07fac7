// Stand-in for the text widgets of Mono.Android (not served here): they keep their text and
// checked state; PerformClick raises Click.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        string m_text = "";

        /// <summary>Setting the text raises TextChanged and AfterTextChanged, as on a phone.</summary>
        public virtual string Text
        {
            get => m_text;
            set
            {
                string old = m_text;
                m_text = value ?? "";
                // Android's setText notifies even when the text is unchanged. This stub raises
                // nothing when the text is the same.
                if (old == m_text) return;
                // BeforeTextChanged fires after the text is already replaced and gets the same
                // arguments as TextChanged. An ITextWatcher's BeforeTextChanged is never called,
                // unlike Android.
                var before = new TextChangedEventArgs(m_text, 0, old.Length, m_text.Length);
                BeforeTextChanged?.Invoke(this, before);
                TextChanged?.Invoke(this, before);
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new SpannableStringBuilder(m_text)));
                foreach (var w in m_watchers.ToArray())
                {
                    w.OnTextChanged(new Java.Lang.String(m_text), 0, old.Length, m_text.Length);
                    w.AfterTextChanged(new SpannableStringBuilder(m_text));
                }
            }
        }

        public virtual Java.Lang.ICharSequence TextFormatted
        {
            get => new Java.Lang.String(Text);
            set => Text = value?.ToString();
        }

        public virtual void SetText(int resid) => Text = Context.Resources.GetString(resid);
        public virtual void SetText(string text, BufferType type) => Text = text;
        public virtual void SetText(Java.Lang.ICharSequence text, BufferType type) => Text = text?.ToString();
        public virtual void Append(string text) => Text = Text + text;
        public virtual string Hint { get; set; }
        public virtual Java.Lang.ICharSequence HintFormatted { get => new Java.Lang.String(Hint); set => Hint = value?.ToString(); }
        public virtual void SetHint(int resid) => Hint = Context.Resources.GetString(resid);
        public virtual string Error { get; set; }
        public virtual void SetError(string error, Drawable icon) => Error = error;
        public virtual int Length() => Text.Length;
        public virtual Color CurrentTextColor { get; private set; }
        public virtual void SetTextColor(Color color) => CurrentTextColor = color;
        public virtual void SetTextColor(Android.Content.Res.ColorStateList colors) { }
        public virtual void SetHintTextColor(Color color) { }
        public virtual float TextSize { get; set; } = 14;
        /// <summary>
        /// The unit is ignored and the raw size is stored, so TextSize returns 14 for 14sp. Android
        /// converts the size to pixels.
        /// </summary>
        public virtual void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public virtual Typeface Typeface { get; set; }
        public virtual void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;
        public virtual void SetTextAppearance(int resId) { }
        public virtual void SetTextAppearance(Context context, int resId) { }
        public virtual GravityFlags Gravity { get; set; }
        public virtual TextUtils.TruncateAt Ellipsize { get; set; }
        public virtual int MaxLines { get; set; }
        public virtual void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public virtual void SetLines(int lines) { }
        public virtual void SetSingleLine(bool singleLine) { }
        public virtual void SetSingleLine() { }
        public virtual void SetMinWidth(int minPixels) { }
        public virtual void SetAllCaps(bool allCaps) { }
        public virtual void SetLineSpacing(float add, float mult) { }
        public virtual void SetIncludeFontPadding(bool includepad) { }
        public virtual Android.Text.Method.IMovementMethod MovementMethod { get; set; }
        public virtual Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }
        public virtual InputTypes InputType { get; set; }
        public virtual Android.Views.InputMethods.ImeAction ImeOptions { get; set; }
        public virtual TextPaint Paint { get; } = new TextPaint();
        public virtual PaintFlags PaintFlags { get; set; }
        public virtual void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
        public virtual void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        public virtual void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        /// <summary>
        /// Always four nulls in this stub, whatever was set, where Android returns the drawables
        /// that were set.
        /// </summary>
        public virtual Drawable[] GetCompoundDrawables() => new Drawable[4];
        public virtual int CompoundDrawablePadding { get; set; }
        public virtual void SetFilters(IInputFilter[] filters) { }
        /// <summary>
        /// Fixed at 1 in this stub, where Android counts the laid-out lines.
        /// </summary>
        public virtual int LineCount => 1;
        public virtual Layout Layout => null;

        readonly List<ITextWatcher> m_watchers = new List<ITextWatcher>();
        public virtual void AddTextChangedListener(ITextWatcher watcher) => m_watchers.Add(watcher);
        public virtual void RemoveTextChangedListener(ITextWatcher watcher) => m_watchers.Remove(watcher);

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>The person pressed the keyboard's action key.</summary>
        public virtual bool OnEditorAction(Android.Views.InputMethods.ImeAction actionCode)
        {
            var e = new EditorActionEventArgs(true, actionCode, null);
            EditorAction?.Invoke(this, e);
            return EditorAction != null && e.Handled;
        }

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        public interface IOnEditorActionListener : IJavaObject { bool OnEditorAction(TextView v, Android.Views.InputMethods.ImeAction actionId, KeyEvent e); }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void SetSelection(int index) { }
        public virtual void SetSelection(int start, int stop) { }
        public virtual void SelectAll() { }
        /// <summary>
        /// SetSelection is ignored here, so the caret is always reported at the end of the text.
        /// </summary>
        public virtual int SelectionStart => Text.Length;
        public virtual int SelectionEnd => Text.Length;
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual IListAdapter Adapter { get; set; }
        public virtual int Threshold { get; set; }
        /// <summary>
        /// Never raised in this stub, and no drop-down is shown, where Android raises it when a
        /// suggestion is tapped.
        /// </summary>
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
        public virtual void DismissDropDown() { }
        public virtual void ShowDropDown() { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class CompoundButton : Button, ICheckable
    {
        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        bool m_checked;
        IOnCheckedChangeListener m_listener;

        /// <summary>Changing it raises CheckedChange, as on a phone.</summary>
        public virtual bool Checked
        {
            get => m_checked;
            set
            {
                if (m_checked == value) return;
                m_checked = value;
                m_listener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                OnCheckedChanged(value);
            }
        }

        internal virtual void OnCheckedChanged(bool isChecked) { }
        public virtual void Toggle() => Checked = !Checked;
        public virtual void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => m_listener = listener;
        public virtual void SetButtonDrawable(int resId) { }
        public virtual void SetButtonDrawable(Drawable d) { }
        public virtual Android.Content.Res.ColorStateList ButtonTintList { get; set; }

        /// <summary>A tap toggles, then raises Click.</summary>
        public override bool PerformClick()
        {
            if (!Enabled) return false;
            Toggle();
            base.PerformClick();
            return true;
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }

        public interface IOnCheckedChangeListener : IJavaObject { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }
    }

    public interface ICheckable : IJavaObject
    {
        bool Checked { get; set; }
        void Toggle();
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>A radio button is only checked by a tap, never unchecked.</summary>
        public override void Toggle() { if (!Checked) Checked = true; }

        internal override void OnCheckedChanged(bool isChecked)
        {
            if (isChecked) (ParentGroup as RadioGroup)?.Check(Id);
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual string TextOn { get; set; }
        public virtual string TextOff { get; set; }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual string TextOn { get; set; }
        public virtual string TextOff { get; set; }
    }

    public class CheckedTextView : TextView, ICheckable
    {
        public CheckedTextView(Context context) : base(context) { }
        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual bool Checked { get; set; }
        public virtual void Toggle() => Checked = !Checked;
    }

    public class Toast : Java.Lang.Object
    {
        /// <summary>The last toasts shown, for the host to print.</summary>
        public static readonly List<string> Shown = new List<string>();
        string m_text;
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { m_text = text };
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast { m_text = context.Resources.GetString(resId) };
        public virtual void Show() { lock (Shown) Shown.Add(m_text); }
        public virtual void Cancel() { }
        public virtual void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
        public virtual View View { get; set; }
        public virtual ToastLength Duration { get; set; }
    }

    public enum ToastLength { Short = 0, Long = 1 }
}
