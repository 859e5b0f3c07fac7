/*
 * Builds a portrait menu screen listing three arrow items (boiler diagnostics, system information,
 * thermostat information), each of which opens its own activity when tapped. OnCreate adds the
 * three ItemWithArrowFragment instances to the layout container in one transaction, and only when
 * _State.RunOnce is still false. Each fragment is given an ItemIds value as its id, and that same
 * value comes back through the click listener, where OnClick maps it to the activity to start.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using BrineNex.Mobile.Support;
using UtilsLite.Patterns;
using BrineNex.Mobile.RaldetraDiagnostics;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;

namespace BrineNex.Mobile
{
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class RaldetraAdvancedSettingsListActivity : FragmentActivityBase<RaldetraAdvancedSettingsListActivity.State>,
		ItemWithArrowFragment.IItemClickListener
	{
		public readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();
		public readonly Injectable<IZoneService> ZoneService = new Injectable<IZoneService>();

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.RaldetraAdvancedSettingsActivityLayout);

			// The culture is stored in _State on every OnCreate, even when the RunOnce guard skips
			// adding the fragments.
			_State.Culture = AppEnvironment._.SystemCulture.Name;

			var container = FindViewById<LinearLayout>(Resource.Id.layout_container);

			_SetToolbarAsActionBar();
			_SetActionBarTitle(Resources.GetString(Resource.String.system_information_options));

			// RunOnce keeps the three fragments from being added a second time when OnCreate runs
			// again with the same _State.
			if (!_State.RunOnce)
			{
				_State.RunOnce = true;

				var tr = SupportFragmentManager.BeginTransaction();

				// The enum value is passed as an int and reused as the fragment tag, so
				// BoilerDiagnostics is added under the tag "1".
				var fragment = ItemWithArrowFragment.NewIstance(
					(int)ItemIds.BoilerDiagnostics,
					GetString(Resource.String.boiler_diagnostics),
                    null);

				tr.Add(container.Id, fragment, ((int)ItemIds.BoilerDiagnostics).ToString());

                fragment = ItemWithArrowFragment.NewIstance(
                    (int)ItemIds.SystemInfo,
                    GetString(Resource.String.system_information_boiler),
                    null);

                tr.Add(container.Id, fragment, ((int)ItemIds.SystemInfo).ToString());

                fragment = ItemWithArrowFragment.NewIstance(
                    (int)ItemIds.ThermostatInfo,
                    GetString(Resource.String.system_information_thermostat),
                    null);

                tr.Add(container.Id, fragment, ((int)ItemIds.ThermostatInfo).ToString());
                // A single commit after all three adds places the items in the container in the
                // order they were added.
                tr.Commit();
			}
		}

		public override string ScreenName
		{
			get
			{
				return ScreenClassName._.RaldetraAdvancedSettingsList;
			}
		}

		void ItemWithArrowFragment.IItemClickListener.OnClick(int itemId)
		{
			// The id returned by the fragment is cast back to ItemIds, and any value other than
			// the three listed ones throws.
			switch ((ItemIds)itemId)
			{
				case ItemIds.BoilerDiagnostics:
					StartActivity(typeof(RaldetraBoilerDiagnosticActivity));
					break;
                case ItemIds.SystemInfo:
					StartActivity(typeof(RaldetraSystemInfoActivity));
					break;
                case ItemIds.ThermostatInfo:
					StartActivity(typeof(RaldetraThermostatInfoActivity));
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public class State
		{
			public string Culture { get; set; }
			public bool RunOnce { get; set; }
		}

		/// <summary>
		/// Numbering starts at 1, so the three items are 1, 2 and 3, and these are the ints the
		/// fragments carry and hand back to OnClick.
		/// </summary>
		enum ItemIds
		{
			BoilerDiagnostics = 1,
            SystemInfo,
            ThermostatInfo,
		}
	}
}
