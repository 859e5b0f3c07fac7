/*
 * Shows one radio-button row for an operating mode, configured only through the Arguments bundle
 * that NewIstance fills. Show or Hide calls made before the view is inflated are saved in
 * MyState.IsVisible and applied in OnCreateView; after that they change the root view directly.
 * OnViewCreated sets the title and subtitle. It also wires clicks on both the row and its radio
 * button to send the mode to the host activity, which must implement IItemClickListener.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;
using UtilsLite.Droid;

namespace BrineNex.Mobile
{
	public class SlpDhwOperativeModeItemFragment : FragmentBase<SlpDhwOperativeModeItemFragment.MyState>
	{
		public static class IntentKeys
		{
			public static string OperativeMode  = "OperativeMode";
			public static string Title          = "Title";
			public static string Subtitle       = "Subtitle";
			public static string IsChecked      = "IsChecked";
		}

		public interface IItemClickListener
		{
			void OnItemClick(eSlpOperMode opMode);
		}

		/// <summary>
		/// The mode is stored as its enum name and parsed back on every read.
		/// </summary>
		public eSlpOperMode OperativeMode => EnumHelper<eSlpOperMode>.Parse(Arguments.GetString(IntentKeys.OperativeMode));
		public string       Title         => Arguments.GetString(IntentKeys.Title);
		public string       Subtitle      => Arguments.GetString(IntentKeys.Subtitle);
		public bool         IsChecked     => Arguments.GetBoolean(IntentKeys.IsChecked);

		/// <summary>
		/// Null until OnCreateView runs; Show and Hide use this to decide whether to apply
		/// visibility now or save it.
		/// </summary>
		private Android.Views.View  m_rootView;
		private string              m_subtitle;

		/// <summary>
		/// Needs the fragment's view to exist, otherwise View is null.
		/// </summary>
		public void SetChecked(bool value) => View.FindViewById<RadioButton>(Resource.Id.radioButtonOperativeMode).Checked = value;
		public void Show()
		{
			if (m_rootView == null)
			{
				_State.IsVisible = true;
				return;
			}
			m_rootView.VisibleOrGone(true);
		}

		public void Hide ()
		{
			if (m_rootView == null)
			{
				_State.IsVisible = false;
				return;
			}
			m_rootView.VisibleOrGone(false);
		}

		public void ShowOrHide(bool show)
		{
			if (show)
				Show();
			else
				Hide();
		}

		public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView (inflater, container, savedInstanceState);
			var view = inflater.Inflate(Resource.Layout.SlpDhwmOperativeModeView, container, false);
			m_rootView = view;

			// A null value means Show or Hide was never called before inflation, so the layout's
			// default visibility stays.
			if (_State.IsVisible != null)
				ShowOrHide(_State.IsVisible.Value);

			// Only sets the button to checked; unchecked rows keep the layout's default state.
			if (IsChecked)
				view.FindViewById<RadioButton> (Resource.Id.radioButtonOperativeMode).Checked = true;

			return view;
		}

		public override void OnViewCreated(Android.Views.View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			view.FindViewById<TextView>(Resource.Id.title).Text    = Title;
			view.FindViewById<TextView>(Resource.Id.subtitle).Text = m_subtitle ?? Subtitle;
			// Attaching the handler to the whole row as well as the radio button means a tap
			// anywhere on the row reports the mode.
			view.FindViewById<Android.Views.ViewGroup>(Resource.Id.root).Click += _OnRadioButtonClick;
			view.FindViewById<RadioButton>(Resource.Id.radioButtonOperativeMode).Click += _OnRadioButtonClick;
		}

		//
		// Events
		//

		private void _OnRadioButtonClick(object sender, EventArgs e)
		{
			((IItemClickListener)Activity).OnItemClick(OperativeMode);
		}

		/// <summary>
		/// Builds the fragment with all its data in Arguments, so the properties above can read it
		/// back after the fragment is recreated.
		/// </summary>
		public static SlpDhwOperativeModeItemFragment NewIstance(eSlpOperMode opMode, string title, string description, bool isChecked)
		{
			var frag = new SlpDhwOperativeModeItemFragment
			{
				Arguments = new Bundle()
			};
			frag.Arguments.PutString(IntentKeys.OperativeMode,  opMode.ToString());
			frag.Arguments.PutString(IntentKeys.Title,          title);
			frag.Arguments.PutString(IntentKeys.Subtitle,       description);
			frag.Arguments.PutBoolean(IntentKeys.IsChecked,     isChecked);
			return frag;
		}

		public class MyState
		{
			/// <summary>
			/// Nullable so that "not requested" (null) can be told apart from an explicit hide
			/// (false).
			/// </summary>
			public bool? IsVisible { get; set; }
		}
	}
}
