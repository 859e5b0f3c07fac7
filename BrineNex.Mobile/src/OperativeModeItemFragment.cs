/*
 * Shows one operative-mode choice as a row with a radio button, a title and a subtitle. Its values
 * live in the Arguments bundle that NewIstance fills, so they are read back from there on every
 * access. Show, Hide and SetSubtitle may be called before the view exists: visibility is kept in
 * MyState and the subtitle in a field until OnCreateView and OnViewCreated apply them. A tap on
 * the row or on the radio button reports the item's mode to the host activity, which must
 * implement IItemClickListener.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using UtilsLite;
using UtilsLite.Droid;

namespace BrineNex.Mobile
{
	public class OperativeModeItemFragment : FragmentBase<OperativeModeItemFragment.MyState>
	{
		#region Interface

		public interface IItemClickListener
		{
			void OnItemClick(OperativeModeViewModel.eOperMode opMode);
		}

		#endregion

		#region Intent keys

		public static class IntentKeys
		{
            /// <summary>
            /// Bundle keys for the arguments NewIstance stores; each key is the text of its field
            /// name.
            /// </summary>
            public static String Operation = nameof(Operation);
            public static String Title = nameof(Title);
            public static String Subtitle = nameof(Subtitle);
			public static String IsChecked = nameof(IsChecked);
            public static string ContentDescription = nameof(ContentDescription);
        }
		#endregion

		private View m_rootView;
		private string m_subtitle;

		/// <summary>
		/// Parses the mode back from the enum name that NewIstance wrote with ToString.
		/// </summary>
		public OperativeModeViewModel.eOperMode Operation => EnumHelper<OperativeModeViewModel.eOperMode>.Parse(Arguments.GetString(IntentKeys.Operation));
		public string Title => Arguments.GetString(IntentKeys.Title);
		public string Subtitle => Arguments.GetString(IntentKeys.Subtitle);
        public string ContentDescription => Arguments.GetString(IntentKeys.ContentDescription);
        public bool IsChecked => Arguments.GetBoolean(IntentKeys.IsChecked, false);

		/// <summary>
		/// Works only after the view exists, because the fragment's View is null before
		/// OnCreateView.
		/// </summary>
		public void SetChecked(bool value)
		{
			View.FindViewById<RadioButton>(Resource.Id.Operative_mode_item_RadioButton).Checked = value;
		}

		public void Show()
		{
			// Before the view exists, the requested visibility is stored in MyState, and
			// OnCreateView applies it.
			if(m_rootView == null)
			{
				_State.IsVisible = true;
				return;
			}

            m_rootView.VisibleOrGone(true);
		}

		public void Hide()
		{
			if(m_rootView == null)
			{
				_State.IsVisible = false;
				return;
			}

            m_rootView.VisibleOrGone(false);
        }

		public void ShowOrHide(bool show)
		{
			if(show)
				Show();
			else
				Hide();
		}

		public void SetSubtitle(string value)
		{
			// Before the view exists, the value is kept in m_subtitle, and OnViewCreated then
			// prefers it over the Subtitle argument.
			if(m_rootView == null)
			{
				m_subtitle = value;
				return;
			}

			m_rootView.FindViewById<TextView>(Resource.Id.Operative_mode_item_Subtitle).Text = value;
		}

		public class MyState
		{
			/// <summary>
			/// Null means no visibility was requested, so the row keeps its layout default.
			/// </summary>
			public bool? IsVisible { get; set; }
		}

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			View view = inflater.Inflate(Resource.Layout.screen_home_operative_mode_item, container, false);

			m_rootView = view;

			// The description comes from OperModeToContentDescr; for example, Holiday gives
			// "btn-vacancy".
			view.FindViewById<RadioButton>(Resource.Id.Operative_mode_item_RadioButton).ContentDescription = ContentDescription;

			if(_State.IsVisible.HasValue)
				ShowOrHide(_State.IsVisible.Value);

			// Only a true flag changes the radio button; false leaves it at its layout default.
			if(IsChecked)
				view.FindViewById<RadioButton>(Resource.Id.Operative_mode_item_RadioButton).Checked = true;

			return view;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			view.FindViewById<TextView>(Resource.Id.Operative_mode_item_Title).Text = Title;
			// A subtitle set before the view existed takes priority over the one passed to
			// NewIstance.
			view.FindViewById<TextView>(Resource.Id.Operative_mode_item_Subtitle).Text = m_subtitle ?? Subtitle;

			// The container and the radio button share one handler, so a tap anywhere on the row
			// reports this item.
			view.FindViewById<ViewGroup>(Resource.Id.Operative_mode_item_container).Click += _OnRadioButtonClick;
			view.FindViewById<RadioButton>(Resource.Id.Operative_mode_item_RadioButton).Click += _OnRadioButtonClick;
		}

		/// <summary>
		/// Casts the host activity to IItemClickListener, which throws InvalidCastException if it
		/// does not implement it.
		/// </summary>
		private void _OnRadioButtonClick(object sender, EventArgs e)
		{
			((IItemClickListener) Activity).OnItemClick(Operation);
		}

		/// <summary>
		/// Builds the fragment with all its values in Arguments, which the property getters read
		/// back later.
		/// </summary>
		public static OperativeModeItemFragment NewIstance(OperativeModeViewModel.eOperMode opMode, string title, string description, bool isChecked)
		{
			OperativeModeItemFragment f = new OperativeModeItemFragment();
			f.Arguments = new Bundle();
			f.Arguments.PutString(IntentKeys.Operation, opMode.ToString());
			f.Arguments.PutString(IntentKeys.ContentDescription, OperModeToContentDescr(opMode));
			f.Arguments.PutString(IntentKeys.Title, title);
			f.Arguments.PutString(IntentKeys.Subtitle, description);
			f.Arguments.PutBoolean(IntentKeys.IsChecked, isChecked);

			return f;
		}

        /// <summary>
        /// Maps each known mode to a fixed content-description string; any mode not listed gets an
        /// empty string.
        /// </summary>
        private static string OperModeToContentDescr(OperativeModeViewModel.eOperMode opMode)
        {
            switch (opMode)
            {
                case OperativeModeViewModel.eOperMode.Cooling:
                    return "btn-cooling";
                case OperativeModeViewModel.eOperMode.Heating:
                    return "btn-only-heating";
                case OperativeModeViewModel.eOperMode.Winter:
                    return "btn-winter";
                case OperativeModeViewModel.eOperMode.Summer:
                    return "btn-summer";
                case OperativeModeViewModel.eOperMode.Off:
                    return "btn-off";
                case OperativeModeViewModel.eOperMode.Holiday:
                    return "btn-vacancy";
                default:
                    return string.Empty;
            }
        }
    }
}
