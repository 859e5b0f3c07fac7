/*
 * Builds a cancelable alert dialog from AppAlertDialogFragment, with a title, a message, a close
 * button and an optional never-show button. Instances come from the static factories, which check
 * their arguments and let the dialog be cancelled by Back or an outside touch. OnCreate fills the
 * views, hides a blank title or message, and hides the second button when it has no text. Each
 * button raises its event before dismissing, so subscribers run while the dialog is still showing.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile
{
	public class DiscaimerDialog : AlertDialog
	{
		private readonly string m_message;
		private readonly string m_closeText;
		private readonly string m_neverShowText;
		private readonly string m_title;

		public event System.EventHandler NeverShowClick;
		public event System.EventHandler CloseClick;

		/// <summary>
		/// A null or empty neverShowText makes OnCreate hide the second button.
		/// </summary>
		protected DiscaimerDialog(Context context, string title, string message, string closeText, string neverShowText = null)
		   : base(context)
		{
			m_title = title;
			m_message = message;
			m_closeText = closeText;
			m_neverShowText = neverShowText;
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.AppAlertDialogFragment);

			this.FindViewById<TextView>(BrineNex.Mobile.Resource.Id.txtAlertHeader).Text = m_title;
			// IsNullOrWhiteSpace also hides a whitespace-only title or message, which the
			// factories' not-empty checks let through.
			if (string.IsNullOrWhiteSpace(this.m_title))
				this.FindViewById<TextView>(BrineNex.Mobile.Resource.Id.txtAlertHeader).Visibility = Android.Views.ViewStates.Gone;
			this.FindViewById<TextView>(BrineNex.Mobile.Resource.Id.txtAlertContent).Text = m_message;
			if (string.IsNullOrWhiteSpace(this.m_message))
				this.FindViewById<TextView>(BrineNex.Mobile.Resource.Id.txtAlertContent).Visibility = Android.Views.ViewStates.Gone;

			var btnClose = this.FindViewById<Button>(BrineNex.Mobile.Resource.Id.btnClose);
			btnClose.Text = this.m_closeText;
			btnClose.Click += (sender, args) =>
			{
				CloseClick?.Invoke(sender, args);
				Dismiss();
			};

			var btnNeverShowAgain = this.FindViewById<Button>(BrineNex.Mobile.Resource.Id.btnNeverShowAgain);
			// Only null or empty text hides the button; whitespace text still shows it.
			if (m_neverShowText.IsNullOrEmpty())
			{
				btnNeverShowAgain.Visibility = ViewStates.Gone;
			}
			else
			{
				btnNeverShowAgain.Text = this.m_neverShowText;
				btnNeverShowAgain.Click += (o, e) =>
				{
					NeverShowClick?.Invoke(o, e);
					Dismiss();
				};
			}
		}
		/// <summary>
		/// This overload requires the never-show text, so the second button is always shown.
		/// </summary>
		internal static DiscaimerDialog Create(Context context, string title, string message, string closeText, string neverShowText)
		{
			Check.That<PreCondition>()
				 .WithId("150921130645").IsNotNull(context)
				 .WithId("200219151451").IsNotNullOrEmpty(title)
				 .WithId("150921130708").IsNotNullOrEmpty(message)
				 .WithId("150921130744").IsNotNullOrEmpty(closeText)
				 .WithId("150921130800").IsNotNullOrEmpty(neverShowText);

			var dialog = new DiscaimerDialog(context, title, message, closeText, neverShowText);
			dialog.SetCancelable(true);
			dialog.SetCanceledOnTouchOutside(true);

			return dialog;
		}

		/// <summary>
		/// The title is passed as the message with an empty header, so the text appears in the
		/// content area and the header is hidden.
		/// </summary>
		internal static DiscaimerDialog CreateNoMsg(Context context, string title, string closeText, string neverShowText)
		{
			Check.That<PreCondition>()
				 .WithId("150921130645").IsNotNull(context)
				 .WithId("150921130708").IsNotNullOrEmpty(title)
				 .WithId("150921130744").IsNotNullOrEmpty(closeText)
				 .WithId("150921130800").IsNotNullOrEmpty(neverShowText);

			var dialog = new DiscaimerDialog(context, string.Empty, title, closeText, neverShowText);
			dialog.SetCancelable(true);
			dialog.SetCanceledOnTouchOutside(true);

			return dialog;
		}

		/// <summary>
		/// Passes null for the never-show text, so only the close button appears.
		/// </summary>
		public static DiscaimerDialog Create(Context context, string title, string message, string closeText)
		{
			Check.That<PreCondition>()
				 .WithId("150921130645").IsNotNull(context)
				 .WithId("200219151451").IsNotNullOrEmpty(title)
				 .WithId("150921130708").IsNotNullOrEmpty(message)
				 .WithId("150921130744").IsNotNullOrEmpty(closeText);

			var dialog = new DiscaimerDialog(context, title, message, closeText, null);
			dialog.SetCancelable(true);
			dialog.SetCanceledOnTouchOutside(true);

			return dialog;
		}
	}
}
