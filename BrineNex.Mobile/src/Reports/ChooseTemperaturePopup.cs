/*
 * Shows a dialog for choosing report temperatures: either a comfort and economy pair or a single
 * hot-water value, depending on which constructor was used. Tapping a value opens a temperature
 * bottom sheet, and each pick is written both to the fields here and into the NumericVariable
 * passed in. OK hands the current values to onConfirm as decimals. Cancel writes back the values
 * held when ShowPopup was called and then calls onCancel.
 */
using Android.Widget;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using Google.Android.Material.TextField;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;

namespace BrineNex.Mobile.Reports
{
	public class ChooseTemperaturePopup
	{
		/// <summary>
		/// Unit suffix added to every displayed value: °C for metric and °F for any other
		/// measurement system.
		/// </summary>
		private string _CorF;

		private eMeasurementSystem _unitOfMeasure;

		private eType _type;
		
		private double _comfortTemperature;
		private NumericVariable _comfort;

		private double _economyTemperature;
		private NumericVariable _economy;

		private double _waterTemperature;
		private NumericVariable _dhw;
		
		/// <summary>
		/// Chooses only which pair of title strings is shown.
		/// </summary>
		private bool _isDhw = true;
		
		/// <summary>
		/// Reads Value from both variables immediately, so neither may be null. Only _comfort and
		/// _economy are set, which leaves _dhw null.
		/// </summary>
		public ChooseTemperaturePopup(NumericVariable comfort, NumericVariable economy, eMeasurementSystem unitOfMeasure, bool isDhw = false)
		{
			_type = eType.ComfortEconomy;
			_comfortTemperature = comfort.Value;
			_comfort = comfort;
			_economyTemperature = economy.Value;
			_economy = economy;
			_unitOfMeasure = unitOfMeasure;
			_CorF = unitOfMeasure == eMeasurementSystem.Metric ? "°C" : "°F";
			_isDhw = isDhw;
		}
		
		/// <summary>
		/// Only _dhw is set here, so _comfort and _economy stay null, and _isDhw is always true.
		/// </summary>
		public ChooseTemperaturePopup(NumericVariable dhw, eMeasurementSystem unitOfMeasure)
		{
			_type = eType.HotWater;
			_waterTemperature = dhw.Value;
			_dhw = dhw;
			_unitOfMeasure = unitOfMeasure;
			_CorF = unitOfMeasure == eMeasurementSystem.Metric ? "°C" : "°F";
			_isDhw = true;
		}

		public void ShowPopup(FragmentActivityBase activity, System.Action<decimal, decimal> onConfirm, System.Action onCancel)
		{
			Check.That<PreCondition>().WithId("710201001311").IsNotNull(activity);

			// These are the field values at call time, including picks kept from an earlier
			// showing of the same instance, so Cancel undoes only the picks made in this showing.
			var originalComfort = _comfortTemperature;
			var originalEconomy = _economyTemperature;
			var originalWater = _waterTemperature;

			var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(activity);

			var inflater = activity.LayoutInflater;
			var layout = inflater.Inflate(Resource.Layout.ReportTemperatureDialog, null);

			var okButton = layout.FindViewById<Button>(Resource.Id.btnDiaOk);
			var cancelButton = layout.FindViewById<Button>(Resource.Id.btnDiaCancel);

			var txtTextTitle = layout.FindViewById<TextView>(Resource.Id.txtTextTitle);
			var txtTextTitle2 = layout.FindViewById<TextView>(Resource.Id.txtTextTitle2);

			var llComfort = layout.FindViewById<RelativeLayout>(Resource.Id.llComfort);
			var llEconomy = layout.FindViewById<RelativeLayout>(Resource.Id.llEconomy);
			var llWater = layout.FindViewById<RelativeLayout>(Resource.Id.llWater);

			var txtComfortTemp = layout.FindViewById<TextInputEditText>(Resource.Id.txtComfortTemp);
			var txtEconomyTemp = layout.FindViewById<TextInputEditText>(Resource.Id.txtEconomyTemp);
			var txtWaterTemp = layout.FindViewById<TextInputEditText>(Resource.Id.txtWaterTemp);


			// Picks between the plain and heating versions of both titles.
			if (_isDhw)
			{
				txtTextTitle.Text = layout.Context.GetString(Resource.String.LBL_ChooseReportComfortTemperatureTitle);
				txtTextTitle2.Text = layout.Context.GetString(Resource.String.LBL_ChooseReportEconomyTemperatureTitle);
			}
			else
			{
				txtTextTitle.Text = layout.Context.GetString(Resource.String.LBL_ChooseReportComfortTemperatureTitle_Heating);
				txtTextTitle2.Text = layout.Context.GetString(Resource.String.LBL_ChooseReportEconomyTemperatureTitle_Heating);
			}
			
			switch (_type)
			{
				case eType.ComfortEconomy:
					llWater.VisibleOrGone(false);
					txtComfortTemp.Text = $"{_comfortTemperature}{_CorF}";
					txtEconomyTemp.Text = $"{_economyTemperature}{_CorF}";
					
					// A new bottom sheet is created on each tap, and the chosen value is written
					// straight into the passed NumericVariable; Cancel puts the earlier value back.
					txtComfortTemp.Click += (s, e) =>
					{
						var bottomSheet = new TemperatureBottomSheetFragment(_comfort, _unitOfMeasure);
						bottomSheet.Show(activity.SupportFragmentManager, "TemperatureBottomSheetFragment");
						bottomSheet.OnTemperatureSelected += (a, v) =>
						{
							_comfort.Value = v;
							_comfortTemperature = v;
							txtComfortTemp.Text = $"{_comfortTemperature}{_CorF}";
						};
					};
					
					txtEconomyTemp.Click += (s, e) =>
					{
						var bottomSheet = new TemperatureBottomSheetFragment(_economy, _unitOfMeasure);
						bottomSheet.Show(activity.SupportFragmentManager, "TemperatureBottomSheetFragment");
						bottomSheet.OnTemperatureSelected += (a, v) =>
						{
							_economy.Value = v;
							_economyTemperature = v;
							txtEconomyTemp.Text = $"{_economyTemperature}{_CorF}";
						};
					};
					break;
				
				case eType.HotWater:
					llComfort.VisibleOrGone(false);
					llEconomy.VisibleOrGone(false);
					txtWaterTemp.Text = $"{_waterTemperature}{_CorF}";
					
					txtWaterTemp.Click += (s, e) =>
					{
						var bottomSheet = new TemperatureBottomSheetFragment(_dhw, _unitOfMeasure);
						bottomSheet.Show(activity.SupportFragmentManager, "TemperatureBottomSheetFragment");
						bottomSheet.OnTemperatureSelected += (a, v) =>
						{
							_dhw.Value = v;
							_waterTemperature = v;
							txtWaterTemp.Text = $"{_waterTemperature}{_CorF}";
						};
					};
					break;
			}

			// The dialog is created before the OK and Cancel handlers are attached because both
			// handlers capture alert to close it.
			builder.SetView(layout);
			var alert = builder.Create();

			switch (_type)
			{
				case eType.ComfortEconomy:
					okButton.Click += (s, e) =>
					{
						// The double fields are converted for the callback; for example, 21.5 and
						// 18 are passed as 21.5m and 18m.
						onConfirm?.Invoke((decimal)_comfortTemperature, (decimal)_economyTemperature);
						alert.Dismiss();

					};
					break;
				
				case eType.HotWater:
					okButton.Click += (s, e) =>
					{
						// Hot water has a single value, so the second argument is always 0m.
						onConfirm?.Invoke((decimal)_waterTemperature, 0m);
						alert.Dismiss();

					};
					break;
			}
            
			// The null checks restore only the variables the chosen constructor supplied; in
			// hot-water mode, for example, only _dhw is written back.
			cancelButton.Click += (s, e) =>
			{
				if (_comfort != null)
				{
					_comfort.Value = originalComfort;
					_comfortTemperature = originalComfort;
				}
				if (_economy != null)
				{
					_economy.Value = originalEconomy;
					_economyTemperature = originalEconomy;
				}
				if (_dhw != null)
				{
					_dhw.Value = originalWater;
					_waterTemperature = originalWater;
				}
				alert.Dismiss();
				onCancel?.Invoke();
				
			};

			alert.Show();
		}
		
		private enum eType
		{
			ComfortEconomy,
			HotWater
		}
	}
}
