/*
 * A header with Cancel and OK buttons whose taps are relayed through CancelClick and OkClick, with
 * this fragment as the sender. OkText can be called before or after the view exists.
 */
using BrineNex.Mobile.Infrastructure;
using System;
using Android.OS;
using Android.Views;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using Android.Widget;

namespace BrineNex.Mobile.TimeProgramming
{
	public  class TimeProgHeader : FragmentBase
	{
		string m_okText = null;
		Button m_btnCancel, m_btnOk;

		/// <summary>
		/// These are public delegate fields, not events. Other code can assign or invoke them
		/// directly, and += adds handlers.
		/// </summary>
		public EventHandler CancelClick;
		public EventHandler OkClick;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.TimeProgHeader, container, false);
			m_btnCancel = view.FindViewById<Button>(Resource.Id.TimeProgFooter_Cancel);
			m_btnOk = view.FindViewById<Button>(Resource.Id.TimeProgFooter_Ok);

			FontManager.Current.SetTypeface(m_btnCancel);
			FontManager.Current.SetTypeface(m_btnOk);

			m_btnCancel.Click += _Handle_Cancel_Click;
			m_btnOk.Click += _Handle_Ok_Click;

			// This applies text given to OkText before the view existed. If OkText was never
			// called, the label from the layout is kept.
			if (m_okText != null)
			{
				m_btnOk.Text = m_okText;
			}

			return view;
		}

		private void _Handle_Cancel_Click(object sender, EventArgs e)
		{
			if (CancelClick != null)
			{
				CancelClick(this, e);
			}
		}

		private void _Handle_Ok_Click(object sender, EventArgs e)
		{
			if (OkClick != null)
			{
				OkClick(this, e);
			}
		}

		public void OkText(string text)
		{
			// Null or empty text fails the precondition before anything is stored.
			Check.That<PreCondition>()
				.WithId("710201000431")
				.IsNotNullOrEmpty(text);

			m_okText = text;

			if (m_btnOk != null)
			{
				m_btnOk.Text = text;
			}
		}
	}
}
