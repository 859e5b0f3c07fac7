/*
 * Confirm-message adapter that shows only a message, with no title or button texts. It forwards
 * the caller's callbacks straight to the injected message box and raises no events.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using BrineNex.Mobile.DAL.Tools;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Injectable;

namespace BrineNex.Mobile.Infrastructure
{
    public class ConfirmSimpleMessageAdapter : UtilsLite.Patterns.Mvvm.IConfirmMessage
    {
        readonly Context m_context;

        readonly string m_msg;
        readonly string m_titleMsg;
        readonly string m_okMsg;
        readonly string m_cancelMsg;

        readonly Injectable<IMessageBox> m_messageBox = new Injectable<IMessageBox>();

        public ConfirmSimpleMessageAdapter(Context context, string msg)
        {
            Check
                .That<PreCondition>()
                .WithId("170901100018")
                .IsNotNull(context)
                .WithId("170901100029")
                .IsNotNullOrEmpty(msg, true);

	        m_context = context;
            m_msg = msg;
        }

        /// <summary>
        /// The callbacks are passed through unchanged, so a null callback reaches ShowConfirm as
        /// null.
        /// </summary>
        public void Show(System.Action onConfirm, System.Action onCancel)
        {
            // Uses the ShowConfirm overload that takes only context, message and the two
            // callbacks.
            m_messageBox._
                .ShowConfirm(m_context, m_msg, onConfirm, onCancel);
        }
    }
}
