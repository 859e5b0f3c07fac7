/*
 * Shows last month's energy consumption report for the current gateway. OnCreate caches the views,
 * hides the gas rows for heat-pump systems and the cooling row when the plant mode lacks cooling,
 * and lowercases each row's label. It then fills the values from the local database. The heating,
 * hot water and cooling rows each take the first last-month account for that usage, the CO2
 * savings come from the CO2 report, and the subtitle ends with the month being reported.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Patterns;

using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;

using OxyPlot;
using OxyPlot.Series;

namespace BrineNex.Mobile.Reports
{
	[Activity(
		Theme = "@style/Theme.Default",
		ScreenOrientation = ScreenOrientation.Portrait
	)]
	public class EnergyConsumpionActivity : FragmentActivityBase
	{
		[Inject]
		public IDatabase Database
		{ get; set; }

		[Inject]
		public IClock Clock
		{ get; set; }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.EnergyConsumpionActivity);

			_SetToolbarAsActionBar(true);
			SupportActionBar.SetTitle(Resource.String.EnergyConsumpionActivity_Title);

			m_gasHeatingGroup = FindViewById<RelativeLayout>(Resource.Id.EnergyConsumption_grpGasHeatingUsage);
			m_elecHeatingGroup = FindViewById<RelativeLayout>(Resource.Id.EnergyConsumption_grpElecHeatingUsage);
			m_gasDhwGroup = FindViewById<RelativeLayout>(Resource.Id.EnergyConsumption_grpGasWaterUsage);
			m_elecDhwGroup = FindViewById<RelativeLayout>(Resource.Id.EnergyConsumption_grpElecWaterUsage);
			m_elecCoolingGroup = FindViewById<RelativeLayout>(Resource.Id.EnergyConsumption_grpElecCoolingUsage);
			m_co2Saved = FindViewById<TextView>(Resource.Id.EnergyConsumption_txtKg);
			m_aboutKm = FindViewById<TextView>(Resource.Id.EnergyConsumption_txtAboutKm);
			m_gasHeatingValue = FindViewById<TextView>(Resource.Id.EnergyConsumption_txtGasHeatingUsageValue);
			m_eletrHeatingValue = FindViewById<TextView>(Resource.Id.EnergyConsumption_txtElecHeatingUsageValue);
			m_gasWaterValue = FindViewById<TextView>(Resource.Id.EnergyConsumption_txtGasWaterUsageValue);
			m_eletrWaterValue = FindViewById<TextView>(Resource.Id.EnergyConsumption_txtElecWaterUsageValue);
			m_eletrCoolingValue = FindViewById<TextView>(Resource.Id.EnergyConsumption_txtElecCoolingUsageValue);
			m_titleConsumption = FindViewById<TextView>(Resource.Id.EnergyConsumption_txtTitoloPeriodo);

			FindViewById<ImageView>(Resource.Id.EnergyConsumption_btnInfo).Click += _Handle_ButtonInfo_Click;

			FontManager.Current.SetTypefaceRecursive(FindViewById<View>(Resource.Id.content_area));
			// Features and plant data are read with Get rather than TryGet and are dereferenced
			// directly.
			var plant = Database.PlantFeatures.Get(AppState.Value.CurrentGatewayId);
			// For heat-pump systems both gas rows are collapsed with Gone, so they take no space.
			if(plant.IsHpSystem)
			{
				m_gasHeatingGroup.Visibility = ViewStates.Gone;
				m_gasDhwGroup.Visibility = ViewStates.Gone;
			}

			var data = Database.PlantData.Get(AppState.Value.CurrentGatewayId);
			bool isCoolingSupported = PlantModeHelper.IsCoolingSupported(data.PlantMode);
			// The cooling row is visible only when the plant mode supports cooling.
			m_elecCoolingGroup.Visibility = isCoolingSupported ? ViewStates.Visible : ViewStates.Gone;

			_AdjustInnerTexts(m_gasHeatingGroup);
			_AdjustInnerTexts(m_elecHeatingGroup);
			_AdjustInnerTexts(m_gasDhwGroup);
			_AdjustInnerTexts(m_elecDhwGroup);
			_AdjustInnerTexts(m_elecCoolingGroup);

			_FillValues();
		}

		/// <summary>
		/// Lowercases the label of a row, taken as the row's second child view; a row with fewer
		/// than two children, or with a non-TextView in that position, throws.
		/// </summary>
		private void _AdjustInnerTexts(ViewGroup grp)
		{
			var txtView = (TextView)grp.Children<View>().ElementAt(1);
			txtView.Text = txtView.Text.ToLower();
		}

		private void _Handle_ButtonInfo_Click(object sender, EventArgs e)
		{
			var text = this.Resources.GetString(Resource.String.String_P5);
			MessageBox.Value.ShowInfo(this, text);
		}

		private void _FillValues()
		{
			// Accounts are filtered to the current gateway and the last-month period; if several
			// share a usage, only the first one is shown.
			var energyAccounts = Database.EnergyAccounts.Where(AppState.Value.CurrentGatewayId, eEnergyAccountPeriod.LastMonth);
			var statusHeatingCh = energyAccounts.FirstOrDefault(e => e.Usage == eEnergyUsage.Ch);
			var statusDHW = energyAccounts.FirstOrDefault(e => e.Usage == eEnergyUsage.Dhw);
			var statusCooling = energyAccounts.FirstOrDefault(e => e.Usage == eEnergyUsage.Cooling);

			var co2Report = Database.CO2Reports.TryGet(AppState.Value.CurrentGatewayId);
			// A missing CO2 report leaves just the unit " Kg" and an empty kilometre text.
			m_co2Saved.Text = (co2Report != null ? (co2Report.SavedAsKilograms + k_co2SavedUnit) : k_co2SavedUnit);
			m_aboutKm.Text = (co2Report != null ? co2Report.SavedCarKilometers.ToString() : string.Empty);

			// A missing account shows only the unit " kWh"; the gas and electric values for a
			// usage come from the same account.
			m_gasHeatingValue.Text = (statusHeatingCh != null ? statusHeatingCh.Gas + k_energyUnit: k_energyUnit);
			m_eletrHeatingValue.Text = (statusHeatingCh != null ? statusHeatingCh.Electric + k_energyUnit : k_energyUnit);
			m_gasWaterValue.Text = (statusDHW != null ? statusDHW.Gas + k_energyUnit : k_energyUnit);
			m_eletrWaterValue.Text = (statusDHW != null ? statusDHW.Electric + k_energyUnit : k_energyUnit);
			m_eletrCoolingValue.Text = (statusCooling != null ? statusCooling.Electric + k_energyUnit : k_energyUnit);
			// The subtitle is reset here before the month is appended, so calling this again does
			// not repeat the month.
			m_titleConsumption.Text = Resources.GetText(Resource.String.EnergyConsumption_SubTitle);

			var plant = Database.Plants.Get(AppState.Value.CurrentGatewayId);
			// The default month is the one before the plant's local time, taken from the injected
			// clock.
			DateTime curr = plant.LocalTime(Clock);
			DateTime prevMonth = curr.AddMonths(-1);

			if (statusDHW != null)
			{
				// A hot-water account overrides it with the month before its last update;
				// AddMonths rolls January back to December of the previous year.
				prevMonth = statusDHW.LastUpdate.AddMonths(-1);
			}

			// Format "y" gives the system culture's year-month pattern, joined to the subtitle by
			// one space.
			m_titleConsumption.Text += " " + prevMonth.ToString("y", SystemCulture.Current);
		}

		/// <summary>
		/// Units are appended to the raw values with a leading space, so a value of 12 becomes "12
		/// kWh".
		/// </summary>
		private const string k_energyUnit = " kWh";
		private const string k_co2SavedUnit = " Kg";
		private TextView m_co2Saved;
		private TextView m_aboutKm;
		private TextView m_titleConsumption;
		private TextView m_gasHeatingValue;
		private TextView m_eletrHeatingValue;
		private TextView m_gasWaterValue;
		private TextView m_eletrWaterValue;
		private TextView m_eletrCoolingValue;
		private ViewGroup m_gasHeatingGroup;
		private ViewGroup m_elecHeatingGroup;
		private ViewGroup m_gasDhwGroup;
		private ViewGroup m_elecDhwGroup;
		private ViewGroup m_elecCoolingGroup;
	}
}
