/*
 * A top bar with Cancel and Save buttons, with its background colour taken from the injected style
 * sheet. Each click is reported in a fixed order: first to the hosting activity, if it implements
 * IBarCommandHandler, then to SaveClick or CancelClick subscribers. The save label is stored in
 * the fragment's Arguments under "saveText", so instances should come from NewInstance. The
 * SaveText getter and setter both read Arguments directly.
 */
using Android.OS;
using Android.Views;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Styles;
using System;
using UtilsLite;
using UtilsLite.Patterns;
using UtilsLite.Droid;
using Android.Widget;

namespace BrineNex.Mobile.Infrastructure
{
	public class SaveCancelTopBarFragment : FragmentBase
	{
		private Button m_btnCancel;
		private Button m_btnSave;
		private RelativeLayout m_body;
		
		[Inject]
		public IStyleSheet StyleSheet { get; set; }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, 
			Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.SaveCancelTopBarFragment, container, false);
			m_body = view.FindViewById<RelativeLayout>(Resource.Id.CancelSaveTopBar_Body);
			// StyleSheet.TopBarColor is a hex colour string, converted by ColorHelper.
			m_body.SetBackgroundColor(ColorHelper.FromHexString(StyleSheet.TopBarColor));
			m_btnCancel = view.FindViewById<Button>(Resource.Id.CancelSaveTopBar_Cancel);
			m_btnSave = view.FindViewById<Button>(Resource.Id.CancelSaveTopBar_Save);
			FontManager.SetTypeface(m_btnCancel);
			FontManager.SetTypeface(m_btnSave);
            m_btnCancel.Click += _Handle_BtnCancel_Click;
			m_btnSave.Click += _HandleBtnSaveClick;
			// The label is read from Arguments, so a SaveText set before the view existed is
			// applied here.
			m_btnSave.Text = SaveText;
			FontManager.SetTypefaceRecursive(view);
			return view;
		}

		private void _Handle_BtnCancel_Click(object sender, EventArgs e)
		{
			// If there is no activity or it does not implement the interface, the as-cast yields
			// null and this step is skipped.
			var barCommandHandler = Activity as IBarCommandHandler;
			if (barCommandHandler != null)
			{
				barCommandHandler.OnCommand(eBarCommand.Cancel);
			}

			// Copying the event to a local prevents it from changing between the null check and
			// the call.
			var handler = CancelClick;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}


		private void _HandleBtnSaveClick(object sender, EventArgs e)
		{
			var barCommandHandler = Activity as IBarCommandHandler;
			if (barCommandHandler != null)
			{
				barCommandHandler.OnCommand(eBarCommand.Save);
			}

			var handler = SaveClick;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		public event EventHandler SaveClick;

		public event EventHandler CancelClick;

		public string SaveText
		{
			get
			{
				// If the "saveText" key is missing, an empty string is returned instead of null.
				return Arguments.GetString("saveText") ?? string.Empty;
			}
			set
			{
				// The text is saved in Arguments first so it outlives the view. The button is
				// updated at once only if OnCreateView has already run.
				Arguments.PutString("saveText", value);
				if (m_btnSave != null)
				{
					m_btnSave.Text = value;
				}
			}
		}

		public static SaveCancelTopBarFragment
			NewInstance(string saveText)
		{
			// Arguments are set here, before the fragment is attached, so SaveText can be read
			// when the view is created.
			var fragment = new SaveCancelTopBarFragment();
			var args = new Bundle();
			args.PutString("saveText", saveText);
			fragment.Arguments = args;
			return fragment;
		}
	}
}
