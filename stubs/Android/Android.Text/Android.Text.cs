// Stand-in for Android.Text of Mono.Android (not served here): plain strings stand for spans.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Lang
{
    public interface ICharSequence : IJavaObject, IEnumerable<char>
    {
        int Length();
        char CharAt(int index);
    }
}

namespace Android.Text
{
    public interface IEditable : Java.Lang.ICharSequence { }
    public interface ISpanned : Java.Lang.ICharSequence { }
    public interface ISpannable : ISpanned { void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags); }

    [Flags] public enum SpanTypes { ExclusiveExclusive = 33, ExclusiveInclusive = 34, InclusiveExclusive = 17, InclusiveInclusive = 18 }

    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        TextVariationEmailAddress = 32, TextVariationPassword = 128, TextVariationVisiblePassword = 144,
        TextVariationPersonName = 96, TextFlagNoSuggestions = 524288, TextFlagCapSentences = 16384,
        NumberFlagDecimal = 8192, NumberFlagSigned = 4096, NumberVariationPassword = 16
    }

    public class SpannableString : Java.Lang.Object, ISpannable
    {
        readonly string m_text;
        public SpannableString(string source) { m_text = source ?? ""; }
        public SpannableString(Java.Lang.ICharSequence source) : this(source?.ToString()) { }
        public int Length() => m_text.Length;
        public char CharAt(int index) => m_text[index];
        /// <summary>
        /// Spans are dropped, so styles and links never reach the text, unlike Android.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
        public override string ToString() => m_text;
        public IEnumerator<char> GetEnumerator() => m_text.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SpannableStringBuilder : Java.Lang.Object, IEditable, ISpannable
    {
        readonly System.Text.StringBuilder m_text;
        public SpannableStringBuilder() { m_text = new System.Text.StringBuilder(); }
        public SpannableStringBuilder(string text) { m_text = new System.Text.StringBuilder(text ?? ""); }
        public SpannableStringBuilder(Java.Lang.ICharSequence text) : this(text?.ToString()) { }
        public int Length() => m_text.Length;
        public char CharAt(int index) => m_text[index];
        public SpannableStringBuilder Append(string text) { m_text.Append(text); return this; }
        public SpannableStringBuilder Append(Java.Lang.ICharSequence text) { m_text.Append(text?.ToString()); return this; }
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
        public override string ToString() => m_text.ToString();
        public IEnumerator<char> GetEnumerator() => m_text.ToString().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    public interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    public interface IInputFilter : IJavaObject { }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        /// <summary>
        /// Only Max is kept; this class has no filter method, so nothing here cuts text to that
        /// length, unlike Android's LengthFilter.
        /// </summary>
        public InputFilterLengthFilter(int max) { Max = max; }
        public int Max { get; }
    }

    public class TextPaint : Android.Graphics.Paint { }

    /// <summary>
    /// Always 0 here, as if no line were cut short; Android gives the count of ellipsized
    /// characters.
    /// </summary>
    public class Layout : Java.Lang.Object { public int GetEllipsisCount(int line) => 0; }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
        public static bool IsEmpty(Java.Lang.ICharSequence str) => str == null || str.Length() == 0;
        public enum TruncateAt { Start, Middle, End, Marquee }
    }

    public static class Html
    {
        /// <summary>The text with its markup left out.</summary>
        public static ISpanned FromHtml(string source) => new SpannedText(System.Text.RegularExpressions.Regex.Replace(source ?? "", "<[^>]*>", ""));
        /// <summary>
        /// Flags are ignored, and both overloads only strip tags: entities such as &amp;amp; stay
        /// as written and &lt;br&gt; gives no line break, unlike Android.
        /// </summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags) => FromHtml(source);
        sealed class SpannedText : SpannableString, ISpanned { public SpannedText(string s) : base(s) { } }
    }

    [Flags] public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : IJavaObject { }
    public interface ITransformationMethod : IJavaObject { }
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod { public static IMovementMethod Instance { get; } = new LinkMovementMethod(); }
    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod { }
    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod { public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod(); }
    public class HideReturnsTransformationMethod : Java.Lang.Object, ITransformationMethod { public static HideReturnsTransformationMethod Instance { get; } = new HideReturnsTransformationMethod(); }
    /// <summary>
    /// The accepted characters are ignored, so nothing limits what can be typed, unlike Android.
    /// </summary>
    public class DigitsKeyListener : Java.Lang.Object { public static DigitsKeyListener GetInstance(string accepted) => new DigitsKeyListener(); }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object { }
    public class ForegroundColorSpan : CharacterStyle { public ForegroundColorSpan(Android.Graphics.Color color) { } }
    public class StyleSpan : CharacterStyle { public StyleSpan(Android.Graphics.TypefaceStyle style) { } }
    public class UnderlineSpan : CharacterStyle { }
    public class URLSpan : ClickableSpan
    {
        public URLSpan(string url) { URL = url; }
        public string URL { get; }
        /// <summary>
        /// Does nothing here, while Android's URLSpan opens the URL on click.
        /// </summary>
        public override void OnClick(Android.Views.View widget) { }
    }
    public class RelativeSizeSpan : CharacterStyle { public RelativeSizeSpan(float proportion) { } }
    public abstract class ClickableSpan : CharacterStyle
    {
        public abstract void OnClick(Android.Views.View widget);
        public virtual void UpdateDrawState(TextPaint ds) { }
    }
}
