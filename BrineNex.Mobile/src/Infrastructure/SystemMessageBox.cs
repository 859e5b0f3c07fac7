/*
 * Android implementation of IMessageBox. Each Show method checks its arguments with Check
 * preconditions, builds a dialog, attaches the caller's callbacks and shows it. The
 * DiscaimerDialog and MyAlertDialog handlers are local functions, so the same delegate instances
 * can be detached in a DismissEvent handler, which also disposes the dialog. Plain AlertDialogs
 * from ShowInfoWithImage and ShowInfoCustomView are tracked in OpenedPopups while they are open.
 * ShowWait wraps a CancellationTokenSource or an IMvvmCommand in an adapter, so that Back on the
 * WaitDialog cancels the work. The ShowModal methods start MessageModalActivity instead of showing
 * a dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core.Configuration;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Infrastructure
{
    public class SystemMessageBox : IMessageBox
    {
        /// <summary>
        /// Only ShowInfoWithImage and ShowInfoCustomView add entries here. The first removes its
        /// entry on a close-button click, the second on dismiss.
        /// </summary>
        public HashSet<AlertDialog> OpenedPopups { get; set; } = new HashSet<AlertDialog>();
        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();

        private AlertDialog.Builder _CreateBuilder(Context context)
        {
            return new AlertDialog.Builder(new ContextThemeWrapper(context, Resource.Style.MyAlertDialogTheme));
        }

        /// <summary>
        /// All four texts must be non-empty. No callbacks are attached, so the dialog is shown and
        /// left to itself.
        /// </summary>
        public void ShowDisclaimer(Context context, string title, string msg, string closeText)
        {
            Check.That<PreCondition>()
                .WithId("200219151304").IsNotNull(context)
                .WithId("200219151224").IsNotNullOrEmpty(title)
                .WithId("200219151246").IsNotNullOrEmpty(msg)
                .WithId("200219151252").IsNotNullOrEmpty(closeText);

            DiscaimerDialog dialog = DiscaimerDialog.Create(context, title, msg, closeText);
            dialog.Show();
        }

        /// <summary>
        /// A disclaimer without a body text. Both callbacks are optional; a missing one turns the
        /// matching click into a no-op.
        /// </summary>
        public void ShowDisclaimer(Context context, string title, string closeText, string neverShowText, Action onNeverShow = null, Action onCloseAction = null)
        {
            Check.That<PreCondition>()
                .WithId("710201001311").IsNotNull(context)
                .WithId("710201001312").IsNotNullOrEmpty(title)
                .WithId("191113144204").IsNotNullOrEmpty(closeText)
                .WithId("191113144229").IsNotNullOrEmpty(neverShowText);

            DiscaimerDialog dialog = DiscaimerDialog.CreateNoMsg(context, title, closeText, neverShowText);

            void onNeverShowClick(object sender, EventArgs args)
            {
                if(onNeverShow != null)
                {
                    onNeverShow();
                }
            }

            void onCloseClick(object sender, EventArgs args)
            {
                if(onCloseAction != null)
                {
                    onCloseAction();
                }
            }

            dialog.NeverShowClick += onNeverShowClick;
            dialog.CloseClick += onCloseClick;
            // The dismiss handler captures the dialog and disposes it after detaching the click
            // handlers, so the dialog must not be used after it is dismissed.
            dialog.DismissEvent += (sender, args) =>
                                   {
                                       dialog.NeverShowClick -= onNeverShowClick;
                                       dialog.CloseClick -= onCloseClick;

                                       dialog.Dispose();
                                   };
            dialog.Show();
        }

        /// <summary>
        /// The same flow as the body-less overload, except that the message text is also required
        /// and passed to DiscaimerDialog.Create.
        /// </summary>
        public void ShowDisclaimer(Context context, string title, string msg, string closeText, string neverShowText, Action onNeverShow = null, Action onCloseAction = null)
        {
            Check.That<PreCondition>()
                .WithId("710201001311").IsNotNull(context)
                .WithId("200219153004").IsNotNullOrEmpty(title)
                .WithId("710201001312").IsNotNullOrEmpty(msg)
                .WithId("191113144204").IsNotNullOrEmpty(closeText)
                .WithId("191113144229").IsNotNullOrEmpty(neverShowText);

            DiscaimerDialog dialog = DiscaimerDialog.Create(context, title, msg, closeText, neverShowText);

            void onNeverShowClick(object sender, EventArgs args)
            {
                if(onNeverShow != null)
                {
                    onNeverShow();
                }
            }

            void onCloseClick(object sender, EventArgs args)
            {
                if(onCloseAction != null)
                {
                    onCloseAction();
                }
            }

            dialog.NeverShowClick += onNeverShowClick;
            dialog.CloseClick += onCloseClick;
            dialog.DismissEvent += (sender, args) =>
                                   {
                                       dialog.NeverShowClick -= onNeverShowClick;
                                       dialog.CloseClick -= onCloseClick;

                                       dialog.Dispose();
                                   };
            dialog.Show();
        }

        /// <summary>
        /// okPressed makes onDismiss run once in either path. Pressing OK runs it in okhandler, and
        /// the later dismiss sees the flag and skips it. Closing without OK, for example with Back,
        /// leaves the flag false, so the dismiss handler runs it instead.
        /// </summary>
        public void ShowInfo(Context context, string msg, Action onDismiss = null)
        {
            Check.That<PreCondition>()
                .WithId("710201001311").IsNotNull(context)
                .WithId("710201001312").IsNotNullOrEmpty(msg);

            MyAlertDialog dialog = MyAlertDialog.Create(context, msg, true);

            bool okPressed = false;

            void okhandler(object sender, EventArgs args)
            {
                okPressed = true;
                onDismiss?.Invoke();
            }

            dialog.OkClick += okhandler;
            dialog.DismissEvent += (sender, args) =>
                                   {
                                       dialog.OkClick -= okhandler;
                                       if(okPressed == false)
                                       {
                                           onDismiss?.Invoke();
                                       }

                                       dialog.Dispose();
                                   };
            dialog.Show();
        }

        /// <summary>
        /// Here onDismiss runs only from the OK click. Closing the dialog any other way does not
        /// call it.
        /// </summary>
        public void ShowInfo(Context context, string msg, string title, string okText, Action onDismiss = null)
        {
            Check.That<PreCondition>()
                .WithId("210129131542").IsNotNull(context)
                .WithId("210129131604").IsNotNullOrEmpty(msg)
                .WithId("210129131611").IsNotNullOrEmpty(title)
                .WithId("210129131524").IsNotNullOrEmpty(okText);

            MyAlertDialog dialog = MyAlertDialog.Create(context, title, msg, okText);

            void okhandler(object sender, EventArgs args)
            {
                onDismiss?.Invoke();
            }

            dialog.OkClick += okhandler;
            dialog.DismissEvent += (sender, args) =>
            {
                dialog.OkClick -= okhandler;
                dialog.Dispose();
            };

            dialog.Show();
        }

        /// <summary>
        /// Like the overload above, but no button text is passed to MyAlertDialog.Create. onDismiss
        /// again runs only on OK.
        /// </summary>
        public void ShowInfo(Context context, string msg, string title, Action onDismiss = null)
        {
            Check.That<PreCondition>()
                .WithId("210129132322").IsNotNull(context)
                .WithId("210129132313").IsNotNullOrEmpty(msg)
                .WithId("210129132306").IsNotNullOrEmpty(title);

            MyAlertDialog dialog = MyAlertDialog.Create(context, title, msg);

            void okhandler(object sender, EventArgs args)
            {
                onDismiss?.Invoke();
            }

            dialog.OkClick += okhandler;
            dialog.DismissEvent += (sender, args) =>
                                   {
                                       dialog.OkClick -= okhandler;
                                       dialog.Dispose();
                                   };
            dialog.Show();
        }

        /// <summary>
        /// The title and close texts come from the passed context's string resources, so only msg
        /// is checked.
        /// </summary>
        public void ShowWarning(Context context, string msg, Action onDismiss = null)
        {
            Check.That<PreCondition>()
                .WithId("710201001311").IsNotNull(context)
                .WithId("710201001312").IsNotNullOrEmpty(msg);

            MyAlertDialog dialog = MyAlertDialog.Create(context, context.Resources.GetString(Resource.String.popup_title_virmationer),
                msg, context.Resources.GetString(Resource.String.popup_close));

            void okhandler(object sender, EventArgs args)
            {
                onDismiss?.Invoke();
            }

            dialog.OkClick += okhandler;
            dialog.DismissEvent += (sender, args) =>
                                   {
                                       dialog.OkClick -= okhandler;
                                       dialog.Dispose();
                                   };
            dialog.Show();
        }

        /// <summary>
        /// Unlike ShowWarning, the title and button texts are looked up through Application.Context
        /// rather than the passed context.
        /// </summary>
        public void ShowError(Context context, string msg, Action onDismiss = null)
        {
            Check.That<PreCondition>()
                .WithId("710201001311").IsNotNull(context)
                .WithId("710201001312").IsNotNullOrEmpty(msg);

            MyAlertDialog dialog = MyAlertDialog.Create(context,
                Application.Context.Resources.GetString(Resource.String.popup_title_error), msg,
                Application.Context.Resources.GetString(Resource.String.popup_close));

            void okhandler(object sender, EventArgs args)
            {
                onDismiss?.Invoke();
            }

            dialog.OkClick += okhandler;
            dialog.DismissEvent += (sender, args) =>
                                   {
                                       dialog.OkClick -= okhandler;
                                       dialog.Dispose();
                                   };
            dialog.Show();
        }

        /// <summary>
        /// Only msg and onConfirm are checked. The title, okText and cancelText reach
        /// MyAlertDialog.Create unchecked.
        /// </summary>
        public void ShowConfirm(Context context, string msg, Action onConfirm, Action onCancel, string title,
            string okText, string cancelText, bool stackButtonsVertically=false)
        {
            Check.That<PreCondition>()
                .WithId("710201001311").IsNotNull(context)
                .WithId("710201001312").IsNotNullOrEmpty(msg)
                .WithId("710201001313").IsNotNull(onConfirm);

            MyAlertDialog dialog = MyAlertDialog.Create(context, title, msg, okText, cancelText);

            bool okPressed = false;

            void okhandler(object sender, EventArgs args)
            {
                okPressed = true;
                onConfirm();
            }

            dialog.OkClick += okhandler;
            dialog.DismissEvent += (sender, args) =>
            {
                dialog.OkClick -= okhandler;
                dialog.Dispose();

                // The dialog is already disposed when onCancel runs. onCancel runs for any close
                // without OK, and is skipped when it is null.
                if(okPressed == false && onCancel != null)
                {
                    onCancel();
                }
            };
            dialog.Show();
        }

        /// <summary>
        /// Same confirm flow without custom texts. onCancel runs on any dismiss that did not follow
        /// an OK press.
        /// </summary>
        public void ShowConfirm(Context context, string msg, Action onConfirm, Action onCancel = null)
        {
            Check.That<PreCondition>()
                .WithId("710201001311").IsNotNull(context)
                .WithId("710201001312").IsNotNullOrEmpty(msg)
                .WithId("710201001313").IsNotNull(onConfirm);

            MyAlertDialog dialog = MyAlertDialog.Create(context, msg, false);

            bool okPressed = false;

            void okhandler(object sender, EventArgs args)
            {
                okPressed = true;
                onConfirm();
            }

            dialog.OkClick += okhandler;
            dialog.DismissEvent += (sender, args) =>
                                   {
                                       dialog.OkClick -= okhandler;
                                       dialog.Dispose();
                                       if(okPressed == false && onCancel != null)
                                       {
                                           onCancel();
                                       }
                                   };
            dialog.Show();
        }

        private static readonly ExceptionManagerProxy ms_exceptionManager = new ExceptionManagerProxy(typeof(SystemMessageBox));

        /// <summary>
        /// Both ShowWait overloads build the same WaitDialog and differ only in how Back's cancel
        /// is passed on.
        /// </summary>
        public IDisposable ShowWait(Context context, CancellationTokenSource cancellationTokenSource, string msg = null)
        {
            return _ShowWait(context, new CancellableAdpter(cancellationTokenSource), msg);
        }

        public IDisposable ShowWait(Context context, IMvvmCommand command, string msg = null)
        {
            return _ShowWait(context, new MvvmCommandCancellableAdpter(command), msg);
        }

        /// <summary>
        /// The wait dialog stays until the handle is disposed; back cancels the work it waits for.
        /// </summary>
        private static IDisposable _ShowWait(Context context, WaitDialog.ICancellable cancellable, string msg)
        {
            var dialog = WaitDialog.Create(context, cancellable, msg);
            // Show and Dismiss are paired into the returned handle, so every call must be matched
            // by disposing that handle.
            return UtilsLite.DisposableAction.Create(dialog.Show, dialog.Dismiss);
        }

        /// <summary>
        /// Passes WaitDialog's cancel on to the token source. If the source has already been
        /// disposed, CancellationTokenSource.Cancel throws ObjectDisposedException.
        /// </summary>
        public class CancellableAdpter : WaitDialog.ICancellable
        {
            public CancellableAdpter(CancellationTokenSource cancellationTokenSource)
            {
                m_cancellationTokenSource = cancellationTokenSource;
            }

            public void Cancel()
            {
                m_cancellationTokenSource.Cancel();
            }

            private readonly CancellationTokenSource m_cancellationTokenSource;
        }

        /// <summary>
        /// Passes WaitDialog's cancel on to IMvvmCommand.Cancel.
        /// </summary>
        public class MvvmCommandCancellableAdpter : WaitDialog.ICancellable
        {
            public MvvmCommandCancellableAdpter(IMvvmCommand mvvmCommand)
            {
                m_mvvmCommand = mvvmCommand;
            }

            public void Cancel()
            {
                m_mvvmCommand.Cancel();
            }

            private readonly IMvvmCommand m_mvvmCommand;
        }

        /// <summary>
        /// Nothing is checked here. longDuration selects ToastLength.Long, otherwise
        /// ToastLength.Short.
        /// </summary>
        public void ShowToast(Context context, string msg, bool longDuration = false)
        {
            Toast.MakeText(context, msg, (longDuration == true) ? ToastLength.Long : ToastLength.Short).Show();
        }

        /// <summary>
        /// The context is cast to Activity in order to get its LayoutInflater, so any other Context
        /// throws InvalidCastException. The title and body are parsed as HTML. buttonText is not
        /// checked.
        /// </summary>
        public void ShowInfoWithImage(Context context, string title, int imageId, string body, string buttonText, Action onButtonClick = null)
        {
            Check.That<PreCondition>()
                .WithId("710201001311").IsNotNull(context)
                .WithId("710201001312").IsNotNullOrEmpty(title)
                .WithId("710201001313").IsNotNull(body);

            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            View dialogView = ((Activity)context).LayoutInflater.Inflate(Resource.Layout.InfoWithImageView, null);
            Button btnClose = dialogView.FindViewById<Button>(Resource.Id.btnClose);
            TextView tvTitle = dialogView.FindViewById<TextView>(Resource.Id.txt_title);
            TextView tvBody = dialogView.FindViewById<TextView>(Resource.Id.txt_body);
            ImageView imgInformation = dialogView.FindViewById<ImageView>(Resource.Id.img_information);
            tvTitle.SetText(Html.FromHtml(title), TextView.BufferType.Spannable);
            tvBody.SetText(Html.FromHtml(body), TextView.BufferType.Spannable);
            btnClose.Text = buttonText;
            // Only a positive resource id is loaded; for example, 0 hides the image view entirely.
            if(imageId > 0)
            {
                imgInformation.SetImageResource(imageId);
            }
            else
            {
                imgInformation.Visibility = ViewStates.Gone;
            }
            builder.SetView(dialogView);

            AlertDialog alert = builder.Create();
            OpenedPopups.Add(alert);

            // The callback runs before the dialog is dismissed and removed from OpenedPopups.
            btnClose.Click += (s, e) =>
            {
                onButtonClick?.Invoke();
                alert.Dismiss();
                OpenedPopups.Remove(alert);
            };

            alert.Show();
        }

        public void ShowInfoCustomView(Context context, View view)
        {
            Check.That<PreCondition>()
                .WithId("710201001311").IsNotNull(context)
                .WithId("710201001314").IsNotNull(view);

            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetView(view);
            AlertDialog alert = builder.Create();
            OpenedPopups.Add(alert);

            alert.Show();
            // The removal handler is attached right after Show, and it clears the set entry
            // however the dialog closes.
            alert.DismissEvent += (s, e) =>
            {
                OpenedPopups.Remove(alert);
            };
        }

        /// <summary>
        /// Starts MessageModalActivity instead of showing a dialog, so the content appears as its
        /// own screen.
        /// </summary>
        public void ShowModal(Context context, string title, int imageId, string body, bool hasBack = false)
        {
            Check.That<PreCondition>()
                 .WithId("710201001311").IsNotNull(context)
                 .WithId("710201001312").IsNotNullOrEmpty(title)
                 .WithId("710201001313").IsNotNullOrEmpty(body);

            MessageModalActivity.StartMe(context, title, imageId, body, hasBack);
        }

        public void ShowModalCustom(Context context, string title, int customViewId, bool hasBack = false)
        {
            // The positive-id rule is mapped onto a string check: a positive customViewId becomes
            // "ok", and any other value becomes a string that fails IsNotNullOrEmpty.
            Check.That<PreCondition>()
                 .WithId("710201001311").IsNotNull(context)
                 .WithId("710201001312").IsNotNullOrEmpty(title)
                 .WithId("710201001313").IsNotNullOrEmpty(customViewId > 0 ? "ok" : string.Empty);

            MessageModalActivity.StartMeWithCustomView(context, title, customViewId, hasBack);
        }
    }

    /// <summary>
    /// A transparent-background progress dialog that shows an optional message. It is made
    /// non-cancelable, so touching outside does not close it, and Back first cancels the
    /// ICancellable it was given.
    /// </summary>
    internal class WaitDialog : AlertDialog
    {
        public interface ICancellable
        {
            void Cancel();
        }

        private readonly string m_msg;
        private readonly ICancellable m_cancellable;

        /// <summary>
        /// The constructor is private, so instances come only from Create, which also sets the
        /// cancel flags.
        /// </summary>
        private WaitDialog(Context context, string msg, ICancellable cancellable) : base(context)
        {
            Check.That<PreCondition>()
                .WithId("710201000353").IsNotNull(context);
            m_msg = msg;
            m_cancellable = cancellable;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.WaitDialog);
            Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));

            // If the message is null or blank, the layout's own text is left in place.
            if(!m_msg.IsNullOrBlank())
            {
                FindViewById<TextView>(Resource.Id.txt_wait_message).Text = m_msg;
            }
        }

        /// <summary>
        /// Both the context and cancellable are required, and the dialog is returned without being
        /// shown.
        /// </summary>
        internal static WaitDialog Create(Context context, ICancellable cancellable, string msg)
        {
            Check.That<PreCondition>()
                .WithId("190328102028").IsNotNull(context)
                .WithId("190328102050").IsNotNull(cancellable);

            var waitDialog = new WaitDialog(context, msg, cancellable);
            waitDialog.SetCancelable(false);
            waitDialog.SetCanceledOnTouchOutside(false);

            return waitDialog;
        }

        public override void OnBackPressed()
        {
            // This cancel runs before the base handler, so the work is cancelled even when the
            // non-cancelable dialog stays on screen.
            m_cancellable?.Cancel();
            base.OnBackPressed();
        }
    }
}
