/*
 * One help page as a fragment. NewIstance stores the title, subtitle and icon id in Arguments, and
 * OnViewCreated reads them back into the inflated HowToPageView layout. Because the data lives in
 * Arguments rather than in fields, it survives when Android recreates the fragment. HowToItem is
 * the immutable triple that the activities build and the adapter turns into these fragments.
 */
using BrineNex.Mobile.Infrastructure;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using UtilsLite.Extensions;


namespace BrineNex.Mobile.Support
{
	public class HowToCardFragment : FragmentBase
	{
		#region Private bindings

		/// <summary>
		/// These properties look up views under View, so they only work once OnCreateView has
		/// returned a view, which is why they are used from OnViewCreated.
		/// </summary>
		TextView				_TxtTitle			{ get { return View.FindViewById<TextView>(Resource.Id.title); } }
		ImageView				_Icon				{ get { return View.FindViewById<ImageView>(Resource.Id.icon); } }
		TextView				_TxtSubtitle		{ get { return View.FindViewById<TextView>(Resource.Id.subtitle); } }
		#endregion

		#region Public interface
		public static HowToCardFragment NewIstance(string title, string subtitle, int iconDesignerId)
		{
			var fragment = new HowToCardFragment {Arguments = new Bundle()};

			fragment.Arguments.PutString(IntentKeys.Title, title);
			fragment.Arguments.PutInt(IntentKeys.Icon, iconDesignerId);
			fragment.Arguments.PutString(IntentKeys.Subtitle, subtitle);

			return fragment;
		}

		override public View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// attachToRoot is false because the pager adds the returned view to its container
			// itself.
			return inflater.Inflate(Resource.Layout.HowToPageView, container, false);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			_TxtTitle.Text = Arguments.GetString(IntentKeys.Title);
			_TxtSubtitle.Text = Arguments.GetString(IntentKeys.Subtitle);
			// The stored drawable id is resolved against the hosting activity's theme through
			// DroidResourcesHelper.
			var drawable = DroidResourcesHelper.GetDrawable(Arguments.GetInt(IntentKeys.Icon), Activity.Theme);
			
			_Icon.SetImageDrawable(drawable);
		}
		#endregion

		#region Implementation
		/// <summary>
		/// Argument keys shared by NewIstance and OnViewCreated.
		/// </summary>
		static class IntentKeys
		{
			public const string Title = "Title";
			public const string Subtitle = "Subtitle";
			public const string Icon = "Icon";
		}
		#endregion
	}

	public class HowToItem
	{
		public readonly string Title;
		public readonly string Subtitle;
		public readonly int IconDesignerId;

		public HowToItem(string title, string subtitle, int iconDesignerId)
		{
			Title = title;
			Subtitle = subtitle;
			IconDesignerId = iconDesignerId;
		}
	}
}
