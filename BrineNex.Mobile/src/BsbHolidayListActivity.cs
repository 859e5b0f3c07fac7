/*
 * Lists every zone of the current gateway with its holiday status, one ItemWithArrowFragment per
 * zone. OnStart rebuilds the list on each start: one transaction removes the old fragments and a
 * second adds fresh ones. Tapping an item passes its zone number to OnClick, which opens the
 * holiday screen for that zone.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using System.Linq;
using UtilsLite;
using UtilsLite.Extensions;
using static BrineNex.Mobile.Entities.ZoneHelper;

using AndroidX.Fragment.App;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
	[Activity(
		Theme = "@style/AppTheme",
		ScreenOrientation = ScreenOrientation.Portrait)]
	public class BsbHolidayListActivity : ActivityWithDrawerBase,
		ItemWithArrowFragment.IItemClickListener
	{
		public Injectable<IBsbHolidayService>   HolidayService = new Injectable<IBsbHolidayService>();
		public readonly Injectable<IAppEnvironment>      AppEnvironment = new Injectable<IAppEnvironment>();

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.activity_BsbHolidayList);
			_SetToolbarWithDrawer();
			_SetAndShowToolbarTitle(Resources.GetString(Resource.String.holiday_toolbarTitle_holidaylist));
		}

		protected override void OnStart()
		{
			base.OnStart();
			// Refreshing on each start, not only on creation, picks up holidays changed on the
			// detail screen when the user returns.
			_Refresh();
		}

		#region Implementation of IScreenActivity

		public override string ScreenName => ScreenClassName._.BsbHolidayList;

		#endregion

		private void _Refresh()
		{
			// Maps zone number to (title, status). Add throws if two zones share a number.
			var textMap = new System.Collections.Generic.Dictionary<int, System.Tuple<string, string>>();
			foreach (var z in Database._.Zones.Where(AppState._.CurrentGatewayId))
			{
				var holiday = HolidayService._.TryGetActiveHoliday(AppState._.CurrentGatewayId, z.ZoneNumber);
				string activeHoliday;
				if (holiday != null)
				{
					var culture = AppEnvironment._.SystemCulture;
					// The end of the active period is printed with the system culture's short date
					// pattern, for example "M/d/yyyy" under en-US.
					var until = holiday.Period.UpperBound.ToString(culture.DateTimeFormat.ShortDatePattern);
					activeHoliday = Resources.GetString(Resource.String.holiday_label_active).FormatMe(until);
				}
				else
				{
					activeHoliday = Resources.GetString(Resource.String.holiday_label_Disable);
				}

				textMap.Add(z.ZoneNumber,
					System.Tuple.Create(Resources.GetString(Resource.String.holiday_label_title)
						.FormatMe(z.NameOrDefault()), activeHoliday));
			}

			var linearList = FindViewById<LinearLayout>(Resource.Id.linearList);

			// first remove actual
			var transaction = SupportFragmentManager.BeginTransaction();
			var fragments   = this.SupportFragmentManager.Fragments;
			// Fragments may be null, which the null-conditional skips. Removal is committed before
			// the add transaction so that stale items are cleared.
			fragments?.OfType<ItemWithArrowFragment>()
												.Each(f => transaction.Remove(f));
			transaction.Commit();

			// Then add new items
			transaction = SupportFragmentManager.BeginTransaction();
			textMap.Each(x =>
			{
				ItemWithArrowFragment newItemWithArrowFragment =
					ItemWithArrowFragment.NewIstance(x.Key,
						textMap[x.Key].Item1, textMap[x.Key].Item2, false);
				// Each fragment goes into linearList, tagged with the pair's ToString, for example
				// "[2, (title, status)]".
				transaction.Add(linearList.Id, newItemWithArrowFragment, x.ToString());
			});
			transaction.Commit();
		}

		public void OnClick(int zoneNumber)
		{
			// The zone number comes from the item clicked, which was created with its dictionary
			// key.
			BsbHolidayActivity.StartMe(this, zoneNumber);
		}

		public static void StartMe(Android.Content.Context context)
		{
			var intent = new Android.Content.Intent(context, typeof(BsbHolidayListActivity));
			// ClearTop and ClearTask start this list as the root of a new task.
			intent.AddFlags(Android.Content.ActivityFlags.ClearTop);
			intent.AddFlags(Android.Content.ActivityFlags.ClearTask);
			context.StartActivity(intent);
		}
	}
}
