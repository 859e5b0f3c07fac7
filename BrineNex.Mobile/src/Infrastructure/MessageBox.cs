/*
 * Shows message dialogs and toasts on a given Android context. The info, warning and error methods
 * differ only in the dialog kind passed to MessageBoxDialog.Create: each shows the dialog, then on
 * dismiss runs the optional callback and disposes the dialog. The two confirm methods first check
 * their arguments, then attach an OK handler to a MyAlertDialog and, on dismiss, detach it and
 * dispose the dialog. The shorter overload also reports cancellation.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using BrineNex.Mobile.Presentation.Styles;

namespace BrineNex.Mobile.Infrastructure
{
	public class MessageBox : IMessageBox
	{
		public void ShowInfo(Context context, string msg, Action onDismiss = null)
		{
			var dialog = MessageBoxDialog.Create(context, msg, MessageBoxDialog.eKind.Info);
			dialog.Show();
			// The handler is attached after Show; the dialog is disposed once the callback has
			// run.
			dialog.DismissEvent += (sender, args) =>
			{
				// A null onDismiss is allowed, and dismissal then only disposes the dialog.
				if (onDismiss != null)
				{
					onDismiss();
				}

				dialog.Dispose();
			};
		}

		public void ShowWarning(Context context, string msg, Action onDismiss = null)
		{
			var dialog = MessageBoxDialog.Create(context, msg, MessageBoxDialog.eKind.Warning);
			dialog.Show();
			dialog.DismissEvent += (sender, args) =>
			{
                if (onDismiss != null)
                {
                    onDismiss();
                }
				dialog.Dispose();

			};
		}

		public void ShowError(Context context, string msg, Action onDismiss = null)
		{
			var dialog = MessageBoxDialog.Create(context, msg, MessageBoxDialog.eKind.Error);
			dialog.Show();
            dialog.DismissEvent += (sender, args) =>
            {
                if (onDismiss != null)
                {
                    onDismiss();
                }
                dialog.Dispose();
            };

		}

		public void ShowConfirm(Context context, string msg, Action onConfirm, string title, string okText, string cancelText, bool stackButtonsVertically = false)
		{
			Check.That<PreCondition>().
				WithId("150921125315").IsNotNull(context).
				WithId("150921125413").IsNotNullOrEmpty(title).
				WithId("150921125323").IsNotNullOrEmpty(msg).
				WithId("150921125459").IsNotNullOrEmpty(okText).
				WithId("150921125518").IsNotNullOrEmpty(cancelText).
				WithId("150921125329").IsNotNull(onConfirm);

			// Both dismiss paths detach the OK handler before disposing, so no callback runs on a
			// disposed dialog.
			var dialog = MyAlertDialog.Create(context, title, msg, okText, cancelText, stackButtonsVertically);
			// onConfirm runs only on OK; this overload has no cancel callback, so a cancel
			// dismissal only cleans up.
			EventHandler handler = (sender, args) =>
			{
				onConfirm();
			};

			dialog.OkClick += handler;
			dialog.DismissEvent += (sender, args) =>
			{
				dialog.OkClick -= handler;
				dialog.Dispose();
			};
			// Show is called after both handlers are attached, unlike the info, warning and error
			// methods.
			dialog.Show();
		}

		public void ShowConfirm(Context context, string msg, Action onConfirm, Action onCancel = null)
		{
			Check.That<PreCondition>()
				.WithId("710201000341").IsNotNull(context)
				.WithId("710201000342").IsNotNullOrEmpty(msg)
				.WithId("710201000343").IsNotNull(onConfirm);

			var dialog = MyAlertDialog.Create(context, msg);

			// Dismiss fires for OK and for cancel alike, so this flag tells them apart.
			bool okPressed = false;
			EventHandler okHandler = (sender, args) =>
			{
				// The flag is set before onConfirm runs, so the later dismiss sees OK even if
				// onConfirm itself causes the dismissal.
				okPressed = true;
				onConfirm();
			};

			dialog.OkClick += okHandler;
			dialog.DismissEvent += (sender, args) =>
			{
				dialog.OkClick -= okHandler;
				dialog.Dispose();
				// Disposal comes first, so onCancel runs after the dialog is already disposed.
				if (!okPressed && onCancel != null)
				{
					onCancel();
				}
			};
			dialog.Show();
		}

        public void ShowToast(Context context,string msg, bool longDuration =  false)
        {
            // longDuration selects ToastLength.Long, otherwise Short; the toast is not kept, so
            // nothing is disposed here.
            Toast.MakeText(context, msg, longDuration ? ToastLength.Long : ToastLength.Short).Show();
        }
    }
}
