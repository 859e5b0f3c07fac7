/*
 * Shows a message in the msg_panel layout with an OK button and an optional Cancel button. Each of
 * the four Create factories checks its arguments, calls the matching private constructor to store
 * the texts and the Cancel visibility, and then sets the same cancel options on the dialog. When
 * Android creates the dialog, OnCreate fills the layout, replaces any null text with a resource
 * string and wires the buttons: Cancel only dismisses, while OK raises OkClick first and then
 * dismisses.
 */
using System;
using JetBrains.Annotations;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using BrineNex.Mobile.Presentation;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;

namespace BrineNex.Mobile.Infrastructure
{
    /// <summary>
    /// A <see cref="Dialog"/> with two buttons: OK/CANCEL
    /// </summary>
    internal class MyAlertDialog : AlertDialog
    {
        #region Events

        /// <summary>
        /// Raised only by the OK button, before the dialog dismisses itself; closing with Cancel or
        /// by touching outside raises nothing.
        /// </summary>
        public event EventHandler OkClick;

        #endregion

        #region Factory

        /// <summary>
        /// Message-only form: the title, OK and Cancel labels all come from resources, and Cancel
        /// is shown unless hideCancelButton is true.
        /// </summary>
        internal static MyAlertDialog Create([NotNull] Context context, [NotNull] String message,
            Boolean hideCancelButton = false)
        {
            // Check preconditions
            Check.That<PreCondition>().WithId("710201001333").IsNotNull(context);
            Check.That<PreCondition>().WithId("710201001334").IsNotNullOrEmpty(message);

            var result = new MyAlertDialog(context, message, hideCancelButton);
            // Every factory applies this same pair of cancel settings, so a change to how the
            // dialog can be dismissed must be made in all four.
            result.SetCancelable(false);
            result.SetCanceledOnTouchOutside(true);

            return result;
        }

        /// <summary>
        /// Fully custom texts with both buttons shown; all four strings must be non-empty.
        /// </summary>
        internal static MyAlertDialog Create(Context context, String title,
            String message, String okText, String cancelText)
        {
            // Check preconditions
            Check.That<PreCondition>().WithId("150921130645").IsNotNull(context)
                .WithId("150921130638").IsNotNullOrEmpty(title)
                .WithId("150921130708").IsNotNullOrEmpty(message)
                .WithId("150921130744").IsNotNullOrEmpty(okText)
                .WithId("150921130800").IsNotNullOrEmpty(cancelText);

            var result = new MyAlertDialog(context, title, message, okText,
                cancelText);
            result.SetCancelable(false);
            result.SetCanceledOnTouchOutside(true);

            return result;
        }

        /// <summary>
        /// Custom OK text with the Cancel button hidden.
        /// </summary>
        internal static MyAlertDialog Create(Context context, String title,
            String message, String okText)
        {
            // Check preconditions
            Check.That<PreCondition>().WithId("150921130645").IsNotNull(context)
                .WithId("150921130638").IsNotNullOrEmpty(title)
                .WithId("150921130708").IsNotNullOrEmpty(message)
                .WithId("150921130744").IsNotNullOrEmpty(okText);

            var result = new MyAlertDialog(context, title, message, okText);
            result.SetCancelable(false);
            result.SetCanceledOnTouchOutside(true);

            return result;
        }

        /// <summary>
        /// Title and message only: the OK label falls back to the action_ok resource and Cancel is
        /// hidden.
        /// </summary>
        internal static MyAlertDialog Create(Context context, String title,
            String message)
        {
            // Check preconditions
            Check.That<PreCondition>().WithId("210129131902").IsNotNull(context)
                .WithId("210129131908").IsNotNullOrEmpty(title)
                .WithId("210129131913").IsNotNullOrEmpty(message);

            var result = new MyAlertDialog(context, title, message);
            result.SetCancelable(false);
            result.SetCanceledOnTouchOutside(true);

            return result;
        }

        #endregion

        /// <summary>
        /// Leaves the title, OK and cancel texts null, so OnCreate supplies app_name, action_ok and
        /// action_cancel.
        /// </summary>
        private MyAlertDialog(Context context, String message,
            Boolean hideCancelButton)
            : base(context)
        {
            // Check preconditions
            Check.That<PreCondition>().WithId("710201001331").IsNotNull(context);
            Check.That<PreCondition>().WithId("710201001332").IsNotNullOrEmpty(message);

            m_message = message;
            m_hideCancelButton = hideCancelButton;
        }

        private MyAlertDialog(Context context, String title,
            String message, String okText, String cancelText)
            : base(context)
        {
            // Check preconditions
            Check.That<PreCondition>().WithId("150921131020").IsNotNull(context)
                .WithId("150921131026").IsNotNullOrEmpty(message)
                .WithId("150921131048").IsNotNullOrEmpty(title)
                .WithId("150921131112").IsNotNullOrEmpty(okText)
                .WithId("150921131204").IsNotNullOrEmpty(cancelText);

            m_title = title;
            m_message = message;
            m_okText = okText;
            m_cancelText = cancelText;
            m_hideCancelButton = false;
        }

        private MyAlertDialog(Context context, String title,
            String message, String okText)
            : base(context)
        {
            // Check preconditions
            Check.That<PreCondition>().WithId("150921131020").IsNotNull(context)
                .WithId("150921131026").IsNotNullOrEmpty(message)
                .WithId("150921131048").IsNotNullOrEmpty(title)
                .WithId("150921131112").IsNotNullOrEmpty(okText);

            m_title = title;
            m_message = message;
            m_okText = okText;
            // An empty string, not null, so the cancel fallback in OnCreate is skipped; the button
            // is hidden anyway.
            m_cancelText = String.Empty;
            m_hideCancelButton = true;
        }

        private MyAlertDialog(Context context, String title,
            String message)
            : base(context)
        {
            // Check preconditions
            Check.That<PreCondition>().WithId("150921131020").IsNotNull(context)
                .WithId("150921131026").IsNotNullOrEmpty(message)
                .WithId("150921131048").IsNotNullOrEmpty(title);

            m_title = title;
            m_message = message;
            // m_okText stays null here, so OnCreate uses the action_ok resource for the OK label.
            m_cancelText = String.Empty;
            m_hideCancelButton = true;
        }

        /// <summary>
        /// Android oncreate
        /// </summary>
        /// <remarks>
        /// We use this method to apply a custom layout to the dialog,
        /// and fully customizing the behavior
        /// </remarks>
        /// <param name="bundle"></param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Keep SetContentView BEFORE working on controls in dialog layout !!!
            this.SetContentView(Resource.Layout.msg_panel);

            // Locate controls
            var messageView = FindViewById<TextView>(Resource.Id.dlg_message);
            // Each id must exist in msg_panel, or the lookup returns null and the later text
            // assignments throw.
            var cancelButton = FindViewById<Button>(Resource.Id.dlg_button_cancel);
            var okButton = FindViewById<Button>(Resource.Id.dlg_button_done);

            // Manage visibility of cancel button
            if (m_hideCancelButton)
                cancelButton.Visible(false);

            var titleView = FindViewById<TextView>(Resource.Id.dlg_title);

            // Populate text in controls
            messageView.Text = this.m_message;
            // Null fields fall back to resources; for example, Create(context, "Saved") shows the
            // app_name title and the action_ok and action_cancel labels, with Cancel visible.
            titleView.Text = m_title ?? Application.Context.Resources.GetString(Resource.String.app_name);
            okButton.Text = this.m_okText ?? Context.Resources.GetString(Resource.String.action_ok);
            cancelButton.Text = m_cancelText ?? Context.Resources.GetString(Resource.String.action_cancel);

            // React to events
            cancelButton.Click += (sender, args) => this.Dismiss();
            // OkClick receives the button as sender and runs before Dismiss, so handlers see the
            // dialog still open.
            okButton.Click += (o, e) =>
            {
                // Notify OK click
                OkClick?.Invoke(o, e);

                // Close dialog
                this.Dismiss();
            };
        }

        private readonly String m_message;
        private readonly String m_title;
        private readonly String m_okText;
        private readonly String m_cancelText;
        /// <summary>
        /// Set only in the constructors; true hides Cancel, which happens in every form except the
        /// four-text one and a message-only call without hideCancelButton.
        /// </summary>
        private readonly bool m_hideCancelButton;
    }
}
