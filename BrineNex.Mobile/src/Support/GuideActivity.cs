/*
 * Shows a paged walkthrough for one gateway id, with pages chosen from the stored plant and plant
 * features of that gateway. OnCreate reads the intent extras, builds the page list from _GetItems
 * and hands it to a HowToPagerAdapter. It also adds one indicator image per page to the indicator
 * strip. The pager ignores touches, so the continue button moves it forward, and on the last page
 * that button becomes the close button; the skip button closes at any time. On close, the intent
 * flag decides between saving the "never show" preference and restarting the launcher as root, or
 * simply going back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.ViewPager.Widget;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;


namespace BrineNex.Mobile.Support
{
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class GuideActivity : FragmentActivityBase
	{
		#region Private fields
		/// <summary>
		/// Comes from the FirstAccessOrFromWifiConfig extra. When true, _CloseActivity takes the
		/// preference-saving, launcher-restarting path, and _SetToolbarAsActionBar receives the
		/// negated value.
		/// </summary>
		bool			m_isFromWifi;
		/// <summary>
		/// Comes from the intent. Used to look up the plant and its features, and passed on to
		/// AppLauncherActivity.StartAsRoot.
		/// </summary>
		string			m_gatewayId;
		/// <summary>
		/// One indicator image per page, in page order, so index i always matches pager position i.
		/// </summary>
		private List<ImageView>		m_controls;
		#endregion

		#region Public interface

		public override string ScreenName { get { return ScreenClassName.@_.Guide; } }

		public readonly Injectable<IVirtualZonesHelper>	VirtualZonesHelper		= new Injectable<IVirtualZonesHelper>();

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.GuideView);

			// When the extra is missing it defaults to false, so the activity closes by going back
			// instead of restarting the launcher.
			m_isFromWifi = Intent.GetBooleanExtra(IntentKeys.FirstAccessOrFromWifiConfig, false);
			m_gatewayId  = Intent.GetStringExtra(IntentKeys.GatewayId);
			
			_SetToolbarAsActionBar(!m_isFromWifi);
			_SetActionBarTitle(Resources.GetString(Resource.String.How_to___));

			// ToList runs the iterator, and the database reads inside it, once. The adapter and
			// the indicator strip therefore share the same six items.
			var items = _GetItems().ToList();

			_ViewPager.Adapter = new HowToPagerAdapter(SupportFragmentManager, items);
			_ViewPager.PageSelected += _Handle_PageSelected;
			
			_BtnContinue.Click += _Handle_BtnContinue_Click;
			_BtnSkip.Click += _Handle_BtnSkip_Click;
			
			m_controls = items.Select(x => new ImageView(this)).ToList();
			m_controls.ForEach(image =>
			{
				image.SetPadding(30, 30, 30, 30);
				image.SetImageResource(Resource.Drawable.indicator_selector);
				_PageIndicator.AddView(image);
			});
			// Marks the indicator for the page shown at start, because ViewPager does not raise
			// PageSelected for the initial page.
			m_controls[_ViewPager.CurrentItem].Selected = true;
		}
		
		protected override bool _IgnoreOperationFailed { get { return true; } }
		protected override bool _CheckBlockingErrorsOnStart { get { return false; } }
		#endregion

		#region Event Handlers

		void _Handle_BtnSkip_Click(object sender, EventArgs e)
		{
			_CloseActivity();
		}

		/// <summary>
		/// Each press moves one page forward; NextOrStay does nothing on the last page. When the
		/// page reached is the last one, the button switches to closing. For example, with six
		/// pages, after five presses CurrentItem is 5, which equals 6 - 1.
		/// </summary>
		void _Handle_BtnContinue_Click(object sender, EventArgs eventArgs)
		{
			_ViewPager.NextOrStay();

			if (_ViewPager.CurrentItem == _ViewPager.Adapter.Count - 1)
			{
				_BtnSkip.Visibility = ViewStates.Invisible;
				
				_BtnContinue.Text = Resources.GetString(Resource.String.OK_);
				// Removing this handler before adding the closing lambda means a later press only
				// closes, without also calling NextOrStay.
				_BtnContinue.Click -= _Handle_BtnContinue_Click;
				_BtnContinue.Click += (s, a) => _CloseActivity();
			}
		}


		/// <summary>
		/// Shared exit for the skip button and the final OK press.
		/// </summary>
		void _CloseActivity()
		{
			if (m_isFromWifi)
			{
				// Reads the whole default preferences record and writes it back, so only
				// NeverShowGuidedTour changes.
				var preferences = Database.@_.Preferences.GetDefault();

				preferences.NeverShowGuidedTour = true;

				Database.@_.Preferences.AddOrUpdate(preferences);

				AppLauncherActivity.StartAsRoot(this, m_gatewayId, false);
			}
			else
			{
				OnBackPressed();
			}
		}

		/// <summary>
		/// Clears every indicator, then selects the one at the pager's current item rather than
		/// reading the position from the event args.
		/// </summary>
		void _Handle_PageSelected(object sender, ViewPager.PageSelectedEventArgs pageSelectedEventArgs)
		{
			m_controls.ForEach(x => x.Selected = false);
			m_controls[_ViewPager.CurrentItem].Selected = true;
		}


		/// <summary>
		/// Lazily yields exactly six pages, whatever the data. If the database has no record for
		/// the gateway id, empty Plant and PlantFeatures instances stand in, and the conditional
		/// pages take whichever branch their default values select. Page 1 depends on
		/// HasVirtualZones, page 3 on IsBsb or HasConventionalBoiler, and only the image of page 4
		/// varies.
		/// </summary>
		IEnumerable<HowToItem> _GetItems()
		{
			var plant = Database.@_.Plants.TryGet(m_gatewayId) ?? new Plant();
			var features = Database.@_.PlantFeatures.TryGet(m_gatewayId) ?? new PlantFeatures();

			/* 1 */
			yield return features.HasVirtualZones
				? new HowToItem(Resources.GetString(Resource.String.nearest_to_now), Resources.GetString(Resource.String.guided_zones_virt), Resource.Drawable.activation_2_virtual)
				: new HowToItem(Resources.GetString(Resource.String.nearest_to_today), Resources.GetString(Resource.String.guided_zones_normal), Resource.Drawable.activation_1_no_virtual);

			/* 2 */
			yield return new HowToItem(Resources.GetString(Resource.String.two_preferniti_), Resources.GetString(Resource.String.medium_priority_), Resource.Drawable.activation_3_boost);

			// BSB plants and plants with a conventional boiler share the monotemperature page; all
			// others get the dual-temperature page.
			yield return plant.IsBsb || features.HasConventionalBoiler
				? new HowToItem(Resources.GetString(Resource.String.slaves), Resources.GetString(Resource.String.Set_your_heating), Resource.Drawable.activation_5_monotemperature)
				: new HowToItem(Resources.GetString(Resource.String.boost), Resources.GetString(Resource.String.raises), Resource.Drawable.activation_4_dual_temp);

			// The image is chosen by asking VirtualZonesHelper about plant.GatewayId with 0, so it
			// takes the id from the plant object rather than from m_gatewayId.
			yield return new HowToItem(Resources.GetString(Resource.String.get_you_comfortable), Resources.GetString(Resource.String.set_a_home_away), VirtualZonesHelper.@_.IsOpModeFlowOffsetTemp(plant.GatewayId, 0) ? Resource.Drawable.activation_5_flow_offset : Resource.Drawable.activation_5_offset_from_cl);

			yield return new HowToItem(Resources.GetString(Resource.String._2zones_w_thermistat), Resources.GetString(Resource.String.thermostatic_valves_), Resource.Drawable.activation_6_tpvalves);

			yield return new HowToItem(Resources.GetString(Resource.String.Benifit_of_monitor), Resources.GetString(Resource.String.appdescription), Resource.Drawable.activation_7_end);
		}


		HowToItem _Add(string title, string subtitle, int icon)
		{
			return new HowToItem(title, subtitle, icon);
		}
		#endregion

		#region API
		/// <summary>
		/// Starts the walkthrough as a first-access flow: the flag is forced to true, and ClearTask
		/// with NewTask makes this the only activity in a fresh task. That is why closing restarts
		/// the launcher instead of going back. The preconditions require a non-null context and a
		/// non-empty gateway id.
		/// </summary>
		internal static void StartAsRoot(Context context, String gatewayId)
		{
			Check.That<PreCondition>().WithId("170424141556").IsNotNull(context)
				.WithId("170424155141").IsNotNullOrEmpty(gatewayId, true);
			
			var intent = new Intent(context, typeof(GuideActivity));

			intent.PutExtra(IntentKeys.FirstAccessOrFromWifiConfig, true);
			intent.PutExtra(IntentKeys.GatewayId, gatewayId);

			intent.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);

			context.StartActivity(intent);
		}

		/// <summary>
		/// Starts the walkthrough on top of the calling activity with the caller's flag. No task
		/// flags are set, so going back returns to the caller.
		/// </summary>
		public static void StartMe(Activity context, string gatewayId, bool firstAccessOrFromWifiConfig)
		{
			Check.That<PreCondition>().WithId("191010103229").IsNotNull(context)
				.WithId("191010103246").IsNotNullOrEmpty(gatewayId);

			var intent = new Intent(context, typeof(GuideActivity));
			intent.PutExtra(IntentKeys.FirstAccessOrFromWifiConfig, firstAccessOrFromWifiConfig);
			intent.PutExtra(IntentKeys.GatewayId, gatewayId);

			context.StartActivity(intent);
		}
		#endregion

		#region Implementation

		/// <summary>
		/// Extra names shared by OnCreate and both start methods.
		/// </summary>
		static class IntentKeys
		{
			public const string FirstAccessOrFromWifiConfig = "FirstAccessOrFromWifiConfig";
			public const string GatewayId = "GatewayId";
		}

		/// <summary>
		/// Each of these properties calls FindViewById on every access; the result is not cached.
		/// </summary>
		GuideViewPager		_ViewPager				{ get { return FindViewById<GuideViewPager>(Resource.Id.container); } }
		LinearLayout		_PageIndicator			{ get { return FindViewById<LinearLayout>(Resource.Id.page_indicator); } }
		Button				_BtnContinue			{ get { return FindViewById<Button>(Resource.Id.button_continue); } }
		Button				_BtnSkip				{ get { return FindViewById<Button>(Resource.Id.button_skip); } }		
		#endregion
	}
}
