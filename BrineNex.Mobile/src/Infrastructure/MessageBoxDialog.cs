using System;
using Android.App;
using Android.Content;
using Android.Views;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Infrastructure
{
    /// <summary>
    /// Represents a message box dialog
    /// </summary>
    /// <remarks>
    /// The new <see cref="MessageBoxDialog"/> type was introduced
    /// to:
    /// - Avoid to rely on <see cref="AlertDialog"/> deprecated ctor,
    /// that forces the calling context to be activity bound.
    /// </remarks>
    internal class MessageBoxDialog : AlertDialog
    {
        #region Construction

        /// <summary>
        /// Factory that builds the dialog non-cancelable by back key yet dismissable by an outside
        /// touch; context and a non-empty message are required.
        /// </summary>
        internal static MessageBoxDialog Create(Context context,
            String message, eKind kind)
        {
            Check.That<PreCondition>().WithId("710201000347").IsNotNull(context);
            Check.That<PreCondition>().WithId("710201000348").IsNotNullOrEmpty(message);

            var result = new MessageBoxDialog(context, message, kind);
            // The dialog ignores the back key but is dismissed by a touch outside it.
            result.SetCancelable(false);
            result.SetCanceledOnTouchOutside(true);

            return result;
        }

        #endregion

        private MessageBoxDialog(Context context,
            String message, eKind kind)
            : base(context)
        {
            Check.That<PreCondition>().WithId("710201000344").IsNotNull(context);
            Check.That<PreCondition>().WithId("710201000345").IsNotNullOrEmpty(message);
            // Rejects any kind value that is not a declared member of the enum, such as a cast
            // integer.
            Check.That<PreCondition>().WithId("710201000346").IsTrue(EnumHelper<eKind>.Contains(kind));

            m_message = message;
            m_kind = kind;
        }

        public enum eKind
        {
            Info,
            Warning,
            Error
        }

        /// <summary>
        /// Stored for later display; never null or empty once construction succeeds.
        /// </summary>
        private readonly String m_message;
        private readonly eKind m_kind;
    }
}
