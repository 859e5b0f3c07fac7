/*
 * Fragment showing a list of heating temperatures. NewInstance stores the variable, the current
 * value and the recommended value, and OnCreateView passes them to the adapter. A tap stores the
 * tapped value in SelectedTemperature and then raises TempSelected, so handlers can read the
 * value.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Entities;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Configuration;

namespace BrineNex.Mobile
{
	/// <summary>
	/// List of heating temperatures (ChTemperatureListAdapter) that opens scrolled near the selected
	/// value and exposes the tapped value through SelectedTemperature and TempSelected, as
	/// DhwTempListFragment does for hot water.
	/// </summary>
	public class TemperatureListFragment : FragmentBase
	{
		/// <summary>
		/// Created in OnCreateView, so it is null until the view exists.
		/// </summary>
		ChTemperatureListAdapter m_adapter;
		NumericVariable m_temperature;
		double m_selectedTemp;
		double m_recommendedTemp;

		public double? SelectedTemperature { get; private set; }

		/// <summary>
		/// A public delegate field rather than an event, so a caller can also replace it by
		/// assignment.
		/// </summary>
		public EventHandler TempSelected;

		[Inject]
		public IAppSettings AppSettings { get; set; }

		/// <summary>
		/// Sets fields directly rather than through an arguments bundle, so they exist only on the
		/// instance built here.
		/// </summary>
		public static TemperatureListFragment NewInstance(NumericVariable temperature, double selectedTemp, double recommendedTemp)
		{
			return new TemperatureListFragment
			{
				m_temperature = temperature,
				m_selectedTemp = selectedTemp,
				m_recommendedTemp = recommendedTemp
			};
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.TemperatureListFragment, container, false);

			var lvTemperatureList = view.FindViewById<ListView>(Resource.Id.TemperatureListFragment_lvTemperatureList);
			m_adapter = new ChTemperatureListAdapter(Activity, m_temperature, m_selectedTemp, AppSettings, m_recommendedTemp);
			lvTemperatureList.Adapter = m_adapter;

			lvTemperatureList.ItemClick += _Handle_ListView_ItemClick;
			// Finds the current value's row so the list can open near it.
			var index = m_adapter.GetIndexOf(m_selectedTemp);
			// Scrolls to the row above the selected one, so the selection is not at the top edge.
			// For example, index 5 shows from row 4, and index 0 or any negative index shows from
			// row 0.
			lvTemperatureList.SetSelection((index - 1) < 0 ? 0 : (index - 1));

			return view;
		}

		void _Handle_ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// Set before the event is raised so subscribers can read it.
			SelectedTemperature = m_adapter[e.Position];
			TempSelected?.Invoke(this, EventArgs.Empty);
		}
	}
}
