// Stand-in for Android.App.Dialog and AlertDialog of Mono.Android (not served here): a shown
// dialog is listed by ActivityHost.Dialogs; its buttons are views whose PerformClick answers.
using System;
using Android.Content;
using Android.Runtime;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context) { Context = context; ContentRoot = new FrameLayout(context); }
        /// <summary>
        /// The theme argument is ignored, where Android styles the dialog with that theme.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context) { }
        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal Android.Support.V4.App.DialogFragment OwnerFragment;
        bool m_created;

        public Context Context { get; }
        /// <summary>The dialog's content.</summary>
        public FrameLayout ContentRoot { get; }
        /// <summary>
        /// Each dialog gets its own new Window object that nothing draws into; on Android this is
        /// the window the dialog is shown in.
        /// </summary>
        public virtual Window Window { get; } = new Window();
        public virtual bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public virtual string Title { get; private set; }
        public virtual LayoutInflater LayoutInflater => new LayoutInflater(Context);

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;
        IDialogInterfaceOnDismissListener m_dismissListener;
        IDialogInterfaceOnCancelListener m_cancelListener;
        public virtual void SetOnDismissListener(IDialogInterfaceOnDismissListener l) => m_dismissListener = l;
        public virtual void SetOnCancelListener(IDialogInterfaceOnCancelListener l) => m_cancelListener = l;

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }
        public virtual void OnBackPressed() { if (Cancelable) Cancel(); }

        public virtual void SetTitle(int titleId) => Title = Context.Resources.GetString(titleId);
        public virtual void SetTitle(string title) => Title = title;
        public virtual void SetCancelable(bool flag) => Cancelable = flag;
        /// <summary>
        /// Ignored: a touch outside never cancels the dialog here, while Android cancels on such a
        /// touch when this is set to true.
        /// </summary>
        public virtual void SetCanceledOnTouchOutside(bool cancel) { }
        public virtual void RequestWindowFeature(int featureId) { }
        public virtual void SetContentView(int layoutResID) { ContentRoot.RemoveAllViews(); ContentRoot.AddView(new LayoutRoot(Context, layoutResID)); }
        public virtual void SetContentView(View view) { ContentRoot.RemoveAllViews(); ContentRoot.AddView(view); }
        public virtual View FindViewById(int id) => FindViewById<View>(id);
        public virtual T FindViewById<T>(int id) where T : View =>
            (ContentRoot.ChildCount == 1 && ContentRoot.GetChildAt(0) is ViewGroup g ? g : ContentRoot).FindViewById<T>(id);

        public virtual void Create() { if (m_created) return; m_created = true; OnCreate(null); }

        public virtual void Show()
        {
            Create();
            if (IsShowing) return;
            IsShowing = true;
            ActivityHost.DialogShown(this);
            OnStart();
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Hide() { IsShowing = false; ActivityHost.DialogGone(this); }

        public virtual void Dismiss()
        {
            bool wasShowing = IsShowing;
            IsShowing = false;
            ActivityHost.DialogGone(this);
            // The dismiss listener, DismissEvent and the owning fragment are told of a dismiss
            // even when the dialog was not showing; on Android, dismissing a dialog that is not
            // showing does nothing.
            if (wasShowing) OnStop();
            m_dismissListener?.OnDismiss(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
            OwnerFragment?.OnDismiss(this);
        }

        public virtual void Cancel()
        {
            m_cancelListener?.OnCancel(this);
            CancelEvent?.Invoke(this, EventArgs.Empty);
            OwnerFragment?.OnCancel(this);
            Dismiss();
        }
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public class AlertDialog : Dialog
    {
        protected AlertDialog(Context context) : base(context) { }
        protected AlertDialog(Context context, int themeResId) : base(context) { }
        /// <summary>
        /// The cancel listener argument is dropped, whereas Android's constructor registers it
        /// along with the cancelable flag.
        /// </summary>
        protected AlertDialog(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener) : base(context) { SetCancelable(cancelable); }

        public virtual string Message { get; private set; }
        public virtual void SetMessage(string message) => Message = message;
        public virtual void SetView(View view) => SetContentView(view);
        /// <summary>
        /// Ignored: no icon is set.
        /// </summary>
        public virtual void SetIcon(int resId) { }

        /// <summary>The dialog's buttons (ids android:button1..3), made when set.</summary>
        public virtual Button GetButton(int whichButton) => ContentRoot.FindViewById<Button>(_ButtonId(whichButton));

        public virtual void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var button = ContentRoot.FindViewById<Button>(_ButtonId(whichButton));
            button.Text = text;
            button.Click += (s, e) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs(whichButton));
                Dismiss();
            };
        }

        public virtual void SetButton(DialogButtonType whichButton, string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)whichButton, text, handler);

        internal void SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
        {
            var list = new ListView(Context) { Adapter = new ArrayAdapter<string>(Context, 0, items) };
            list.ItemClick += (s, e) => { handler?.Invoke(this, new DialogClickEventArgs(e.Position)); Dismiss(); };
            ContentRoot.AddView(list);
        }

        static int _ButtonId(int which) => which == -1 ? Android.Resource.Id.Button1 : which == -2 ? Android.Resource.Id.Button2 : Android.Resource.Id.Button3;

        public class Builder : Java.Lang.Object
        {
            readonly Context m_context;
            string m_title, m_message;
            bool m_cancelable = true;
            View m_view;
            string[] m_items;
            EventHandler<DialogClickEventArgs> m_itemsHandler;
            readonly (string text, EventHandler<DialogClickEventArgs> handler)?[] m_buttons = new (string, EventHandler<DialogClickEventArgs>)?[3];
            EventHandler m_onDismiss, m_onCancel;

            public Builder(Context context) { m_context = context; }
            /// <summary>
            /// The theme argument is ignored.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context) { }
            public Context Context => m_context;

            public virtual Builder SetTitle(string title) { m_title = title; return this; }
            public virtual Builder SetTitle(int titleId) => SetTitle(m_context.Resources.GetString(titleId));
            public virtual Builder SetMessage(string message) { m_message = message; return this; }
            public virtual Builder SetMessage(int messageId) => SetMessage(m_context.Resources.GetString(messageId));
            public virtual Builder SetCancelable(bool cancelable) { m_cancelable = cancelable; return this; }
            public virtual Builder SetView(View view) { m_view = view; return this; }
            public virtual Builder SetView(int layoutResId) { m_view = new LayoutRoot(m_context, layoutResId); return this; }
            /// <summary>
            /// SetIcon and SetCustomTitle return the builder unchanged, where Android's builder
            /// shows the given icon or title view.
            /// </summary>
            public virtual Builder SetIcon(int iconId) => this;
            public virtual Builder SetCustomTitle(View customTitleView) => this;
            public virtual Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { m_buttons[0] = (text, handler); return this; }
            public virtual Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(m_context.Resources.GetString(textId), handler);
            public virtual Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { m_buttons[1] = (text, handler); return this; }
            public virtual Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(m_context.Resources.GetString(textId), handler);
            public virtual Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { m_buttons[2] = (text, handler); return this; }
            public virtual Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNeutralButton(m_context.Resources.GetString(textId), handler);
            public virtual Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { m_items = items; m_itemsHandler = handler; return this; }
            public virtual Builder SetOnDismissListener(IDialogInterfaceOnDismissListener l) { m_onDismiss = (s, e) => l.OnDismiss((IDialogInterface)s); return this; }
            public virtual Builder SetOnCancelListener(IDialogInterfaceOnCancelListener l) { m_onCancel = (s, e) => l.OnCancel((IDialogInterface)s); return this; }

            public virtual AlertDialog Create()
            {
                var dialog = new AlertDialog(m_context);
                dialog.SetTitle(m_title);
                dialog.SetMessage(m_message);
                dialog.SetCancelable(m_cancelable);
                if (m_view != null) dialog.SetView(m_view);
                if (m_items != null) dialog.SetItems(m_items, m_itemsHandler);
                for (int i = 0; i < 3; i++)
                    if (m_buttons[i] is var (text, handler)) dialog.SetButton(-1 - i, text, handler);
                if (m_onDismiss != null) dialog.DismissEvent += m_onDismiss;
                if (m_onCancel != null) dialog.CancelEvent += m_onCancel;
                return dialog;
            }

            public virtual AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}
