/*
 * Shows one paged help topic, chosen by an eTopQuestion value in the intent. OnCreate reads the
 * topic (FirstUse when absent), sets the action bar title from _PageTitle and builds the pages
 * with _GetCorrectItems. Those pages come from the plant and features of the app's current
 * gateway. They go to a HowToPagerAdapter, with one indicator image added per page. This pager is
 * a stock ViewPager, so swiping works, and PageSelected moves the selected indicator. A topic
 * value outside the five handled ones throws from _PageTitle before any page is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Support;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using UtilsLite.Extensions;


namespace BrineNex.Mobile.Support
{
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class HowToActivity : FragmentActivityBase
	{
		#region Private fields
		/// <summary>
		/// Topic read from the intent; it drives both the title and the page list.
		/// </summary>
		eTopQuestion		m_question;
		List<ImageView>		m_controls;
		#endregion

		#region Private UI Handlers

		AndroidX.ViewPager.Widget.ViewPager		_ViewPager			{ get { return FindViewById<AndroidX.ViewPager.Widget.ViewPager>(Resource.Id.container); } }
		LinearLayout		_PageIndicator			{ get { return FindViewById<LinearLayout>(Resource.Id.page_indicator); } }

		/// <summary>
		/// Maps the five handled topics to their titles. Any other value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		string _PageTitle
		{
			get
			{
				switch (m_question)
				{
					case eTopQuestion.FirstUse:
						return Resources.GetString(Resource.String.Activating_systems);
					case eTopQuestion.Monitoring:
						return Resources.GetString(Resource.String.Monitor_your_heating_);
					case eTopQuestion.Programming:
						return Resources.GetString(Resource.String.PROGRAM_THE_CONTROLS);
					case eTopQuestion.Economic:
						return Resources.GetString(Resource.String.ECO_Solution);
					case eTopQuestion.Confortable:
						return Resources.GetString(Resource.String.HEAT_PRODUCTION);
					default: 
						throw new ArgumentOutOfRangeException();
				}
			}
		}
		
		#endregion

		#region Public interface

		public override string ScreenName { get { return ScreenClassName.@_.HowTo; } }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.HowToView);

			// The topic travels as an int, with FirstUse converted via Number() as the default.
			// The cast accepts any int, so unknown values reach the switches.
			m_question = (eTopQuestion)Intent.GetIntExtra(IntentKeys.Question, eTopQuestion.FirstUse.Number());

			_SetToolbarAsActionBar(true);

			_SetActionBarTitle(_PageTitle);
			// ToList runs the iterator once, and the database lookups inside it happen here.
			var items = _GetCorrectItems().ToList();

			_ViewPager.Adapter = new HowToPagerAdapter(SupportFragmentManager, items);
			_ViewPager.PageSelected += _Handle_PageSelected;

			m_controls = items.Select(x => new ImageView(this)).ToList();
			m_controls.ForEach(image =>
			{
				image.SetPadding(30, 30, 30, 30);
				image.SetImageResource(Resource.Drawable.indicator_selector);
				_PageIndicator.AddView(image);
			});

			// Marks the first page's indicator, since PageSelected is not raised for the initial
			// page.
			m_controls[_ViewPager.CurrentItem].Selected = true;
		}

		protected override bool _IgnoreOperationFailed { get { return true; } }
		protected override bool _CheckBlockingErrorsOnStart { get { return false; } }
		#endregion

		#region Event Handlers
		/// <summary>
		/// Clears every indicator and selects the one at the pager's current item.
		/// </summary>
		void _Handle_PageSelected(object sender, AndroidX.ViewPager.Widget.ViewPager.PageSelectedEventArgs e)
		{
			m_controls.ForEach(x => x.Selected = false);
			m_controls[_ViewPager.CurrentItem].Selected = true;
		}
		#endregion

		#region Constants and Data members

		/// <summary>
		/// Shorthand for building a HowToItem.
		/// </summary>
		HowToItem _Item(string title, string subtitle, int icon)
		{
			return new HowToItem(title, subtitle, icon);
		}

		/// <summary>
		/// Uses AppState's current gateway, not an intent extra. Missing records are replaced by
		/// empty ones that carry the gateway id. Page counts per topic: FirstUse 2, Monitoring 2 or
		/// 3, Programming 2 or 4, Economic 3, Confortable 2. Because this is an iterator, nothing
		/// runs until enumeration.
		/// </summary>
		IEnumerable<HowToItem> _GetCorrectItems()
		{
			var currentGatewayId	= AppState.@_.CurrentGatewayId;

			var plant				= Database.@_.Plants.TryGet(currentGatewayId) ?? new Plant { GatewayId = currentGatewayId };
			var features			= Database.@_.PlantFeatures.TryGet(currentGatewayId) ?? new PlantFeatures { GatewayId = currentGatewayId };
			
			switch (m_question)
			{
				case eTopQuestion.FirstUse:
					/* start */
					yield return plant.IsBsb
						? _Item(Resources.GetString(Resource.String.two_otestits_are), Resources.GetString(Resource.String.you_cam_s), Resource.Drawable.install_1_bsb)
						: _Item(Resources.GetString(Resource.String.one_otestits_control), Resources.GetString(Resource.String.you_car), Resource.Drawable.install_1_non_bsb);

					yield return features.HasVirtualZones
						? _Item(Resources.GetString(Resource.String.four_nareep), Resources.GetString(Resource.String.the_zon_fol), Resource.Drawable.install_3_hptp)
						: _Item(Resources.GetString(Resource.String.three_nareep), Resources.GetString(Resource.String.all_yo_in), Resource.Drawable.install_2_no_hptp);
					break;

				case eTopQuestion.Monitoring:
					yield return _Item(Resources.GetString(Resource.String.navigating_the_status), Resources.GetString(Resource.String.homepage), Resource.Drawable.homepage);

					yield return _Item(Resources.GetString(Resource.String.monitor_your_temperat), Resources.GetString(Resource.String.enery_manag), Resource.Drawable.temp);

					// The hot-water page is added only when ValueOrDefault returns true for the
					// nullable IsDhwBoilerPresent.
					if (UtilsLite.Extensions.NullableEx.ValueOrDefault(features.IsDhwBoilerPresent))
					{
						yield return _Item(Resources.GetString(Resource.String.measure_hotwater), Resources.GetString(Resource.String.synptomatic_anomal), Resource.Drawable.water);
					}
					break;

				case eTopQuestion.Programming:
					/* start */
					yield return _Item(Resources.GetString(Resource.String.preset_seasonal_enter), Resources.GetString(Resource.String.the_statu_portal), Resource.Drawable.programming_start);

					// The two comfort pages appear only when the plant has neither a conventional
					// boiler nor BSB. For example, such a plant gets 4 Programming pages, and any
					// other plant gets 2.
					if (!features.HasConventionalBoiler && !plant.IsBsb)
					{
						yield return _Item(Resources.GetString(Resource.String.burning_designed_for_you), Resources.GetString(Resource.String.switch_mode), Resource.Drawable.programming_comfort);
						yield return _Item(Resources.GetString(Resource.String.programming_comfort_2_title), Resources.GetString(Resource.String.programming_comfort_2_subtitle), Resource.Drawable.programming_comfort_2);
					}
					yield return _Item(Resources.GetString(Resource.String.custom_mode_cutom_commands), Resources.GetString(Resource.String.sec_page_temp), Resource.Drawable.programming_custom);
					break;

				case eTopQuestion.Economic:
					yield return _Item(Resources.GetString(Resource.String.free_energy), Resources.GetString(Resource.String.about_free_energy), Resource.Drawable.economy_free_energy);
					yield return _Item(Resources.GetString(Resource.String.flues_and_looks), Resources.GetString(Resource.String.big_flues), Resource.Drawable.economy_flues);
					yield return _Item(Resources.GetString(Resource.String.anticampinto), Resources.GetString(Resource.String.anticapinto_is_the), Resource.Drawable.economy_anticapinto);
					break;

				case eTopQuestion.Confortable:
					/* start */
					yield return _Item(Resources.GetString(Resource.String.how_to_achuete_comfort), Resources.GetString(Resource.String.the_main_aim), Resource.Drawable.heating_comfort);

					// Exactly one second page is picked: heat pump first, then hybrid, otherwise
					// the temperature-regime page.
					if (features.IsHpSystem)
					{
						yield return _Item(Resources.GetString(Resource.String.termodinma_envirement), Resources.GetString(Resource.String.these_are), Resource.Drawable.heating_hp);
					}
					else if (features.IsHybridSystem)
					{
						yield return _Item(Resources.GetString(Resource.String.linguo_hybrid), Resources.GetString(Resource.String.you_are), Resource.Drawable.heating_linguo);
					}
					else
					{
						yield return _Item(Resources.GetString(Resource.String.temperature_ranges), Resources.GetString(Resource.String.select_temp_range), Resource.Drawable.heating_regime);
					}
					break;

				default:
					// OnCreate evaluates _PageTitle first, which throws for the same values, so
					// through OnCreate this branch is not reached.
					throw new IndexOutOfRangeException();
			}
		}
		
		#endregion
	}
}
