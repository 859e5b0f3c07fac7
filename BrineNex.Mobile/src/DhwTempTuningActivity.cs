/*
 * A portrait screen that shows the stored comfort temperature above a list of selectable
 * temperatures. OnCreate adds both fragments in one transaction and subscribes to the list's
 * TempSelected. OnStart loads the current gateway's value into the indicator. When a temperature
 * is tapped, the activity returns it to its caller as a double extra with Result.Ok and finishes.
 */
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using Android.Content.PM;

namespace BrineNex.Mobile
{
	[Activity(Theme = "@style/Theme.Default", ScreenOrientation = ScreenOrientation.Portrait)]
	public class DhwTempTuningActivity : FragmentActivityBase
	{
		DhwTempListFragment m_tmpListFragment;
		TempIndicatorFragment m_tempIndicator;

		[Inject]
		public IDatabase Database { get; set; }

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.DhwTempTuningActivity);

			var fragmentTransaction = SupportFragmentManager.BeginTransaction();
			_SetToolbarAsActionBar(true);
			SupportActionBar.SetTitle(Resource.String.TiTempTuning);

			m_tempIndicator = new TempIndicatorFragment();
			fragmentTransaction.Add(Resource.Id.DhwTempTuning_TemperatureIndicatorFragment, m_tempIndicator);
			m_tmpListFragment = new DhwTempListFragment();
			fragmentTransaction.Add(Resource.Id.DhwTempTuning_TemperatureListFragment, m_tmpListFragment);
			fragmentTransaction.Commit();
			// This handler is the only route from the list back to this activity. Without it, a
			// tap would set SelectedTemperature but the screen would never close.
			m_tmpListFragment.TempSelected += _Handle_Temperature_Selected;
		}

		protected override void OnStart()
		{
			base.OnStart();
			var plantData = Database.PlantData.Get(AppState.Value.CurrentGatewayId);
			// This runs on every start, so the indicator shows the database value each time the
			// screen becomes visible.
			m_tempIndicator.SetTemperature(plantData.DhwComfortTemp.Value);
			m_tempIndicator.ShowOrHide(true);
		}

		public class IntentKeys
		{
			/// <summary>
			/// The key under which the chosen temperature is stored as a double in the result
			/// Intent. Callers read the extra with this same key.
			/// </summary>
			public const string DhwComfortTemperature = "DhwComfortTemperature";
		}

		private void _Handle_Temperature_Selected(object sender, EventArgs eventArgs)
		{
			// The list fragment sets SelectedTemperature before it raises TempSelected, so this
			// assertion holds for selections made in the list.
			Check.That<Assertion>()
				.WithId("710201000257")
				.IsNotNull(m_tmpListFragment.SelectedTemperature);

			Intent returnIntent = new Intent();
			returnIntent.PutExtra(IntentKeys.DhwComfortTemperature, m_tmpListFragment.SelectedTemperature.Value);

			SetResult(Result.Ok, returnIntent);
			Finish();
		}
	}
}
