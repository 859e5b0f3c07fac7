/*
 * Alert dialog that can only be built through Create. Create checks the context and message and
 * makes the dialog dismissible with the back button or a touch outside it.
 */
using Android.App;
using Android.Content;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Infrastructure
{
    internal class ConfirmBoxDialog 
        : AlertDialog
    {
        /// <summary>
        /// Holds the text passed to Create; nothing in this class displays it.
        /// </summary>
        readonly string m_message;
        
        private ConfirmBoxDialog(Context context, string message) 
            : base(context)
        {
            Check
                .That<PreCondition>()
                .WithId("710201000325")
                .IsNotNull(context);

            Check
                .That<PreCondition>()
                .WithId("710201000326")
                .IsNotNullOrEmpty(message);

            m_message = message;
        }

        internal static ConfirmBoxDialog Create(Context context, string message)
        {
            // The same checks as in the constructor, run here so that bad input fails before the
            // base AlertDialog is built.
            Check
                .That<PreCondition>()
                .WithId("710201000327")
                .IsNotNull(context);

            Check
                .That<PreCondition>()
                .WithId("710201000328")
                .IsNotNullOrEmpty(message);

            var result = new ConfirmBoxDialog(context, message);

            result.SetCancelable(true);
            // A tap outside the dialog cancels it, the same way the back button does.
            result.SetCanceledOnTouchOutside(true);
            return result;
        }

    }

}
