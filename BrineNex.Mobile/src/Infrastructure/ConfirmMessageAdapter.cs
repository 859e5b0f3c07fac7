/*
 * Adapts the injected message box to the MVVM confirm-message interface. The constructor requires
 * a context and a non-empty message; the title and button texts may be null. Show wraps both
 * callbacks so that each answer also raises the matching event, which lets listeners react without
 * passing callbacks in.
 */
using Android.Content;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core;
using UtilsLite;
using System;

namespace BrineNex.Mobile.Infrastructure
{
    public class ConfirmMessageAdapter : UtilsLite.Patterns.Mvvm.IConfirmMessage
    {
        readonly Context m_context;

        readonly string m_msg;
        readonly string m_titleMsg;
        readonly string m_okMsg;
        readonly string m_cancelMsg;

        readonly Injectable<IMessageBox> m_messageBox = new Injectable<IMessageBox>();

        public ConfirmMessageAdapter(Context context, string msg, string titleMsg, string okMsg, string cancelMsg)
        {
            Check
                .That<PreCondition>()
                .WithId("170901100018")
                .IsNotNull(context)
                .WithId("170901100029")
                .IsNotNullOrEmpty(msg, true);

	        m_context = context;
            m_msg = msg;
            m_titleMsg = titleMsg;
            m_okMsg = okMsg;
            m_cancelMsg = cancelMsg;
        }

        public void Show(Action onConfirm, Action onCancel)
        {
            // The caller's action runs first, then the event. If the action throws, the event is
            // not raised.
            Action onConfirmHandler = () =>
            {
                onConfirm?.Invoke();
                Confirmed?.Invoke(this, EventArgs.Empty);
            };
            Action onCancelHandler = () =>
            {
                onCancel?.Invoke();
                Canceled?.Invoke(this, EventArgs.Empty);
            };

            // Title, OK and Cancel texts are passed as given, including null.
            m_messageBox._
                .ShowConfirm(m_context, m_msg, onConfirmHandler, onCancelHandler, m_titleMsg, m_okMsg, m_cancelMsg);
        }

        public event EventHandler Confirmed;
        public event EventHandler Canceled;
    }
}
