/*
 * Clickable text span that forwards a tap to the Click delegate and whose underline is fixed by
 * the constructor flag.
 */
using System;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Views;

namespace BrineNex.Mobile.Infrastructure
{
    /// <summary>
    /// An implementation of <see cref="ClickableSpan"/> that support event binding
    /// </summary>
    public class MyClickableSpan : ClickableSpan
    {
        public MyClickableSpan(bool underLineText)
        {
            m_underLineText = underLineText;
        }

        public Action<View> Click;

        public override void OnClick(View widget)
        {
            // Bridge to binding
            if (Click != null)
                Click(widget);
        }

        /// <summary>
        /// The base is not called, so only the underline flag is written to the paint.
        /// </summary>
        public override void UpdateDrawState(TextPaint ds)
        {
            ds.UnderlineText = m_underLineText;
        }

        private readonly bool m_underLineText;
    }
}
