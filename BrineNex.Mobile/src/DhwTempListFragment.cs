/*
 * Shows a scrollable list of temperatures built from the current gateway's plant data and passes
 * the user's choice to the host. OnCreateView reads DhwComfortTemp, gives it to a DhwTempAdapter
 * and scrolls the list so that value is in view. A tap stores the chosen value in
 * SelectedTemperature and then raises TempSelected.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Entities;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Configuration;

namespace BrineNex.Mobile
{
	public class DhwTempListFragment : FragmentBase
	{
		DhwTempAdapter m_adapter;

		public double? SelectedTemperature { get; private set; }

		public EventHandler TempSelected;

		[Inject]
		public IDatabase Database { get; set; }

		[Inject]
		public IAppSettings AppSettings { get; set; }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// The plant data for the current gateway supplies the adapter's starting value and
			// also the row the list scrolls to.
			var plantData = Database.PlantData.Get(AppState.Value.CurrentGatewayId);

			var view = inflater.Inflate(Resource.Layout.DhwTempListFragment, container, false);

			var lvTemperatureList = view.FindViewById<ListView>(Resource.Id.DayProg_DhwTempListFragment_lvTemperatureList);
			m_adapter = new DhwTempAdapter(Activity, plantData.DhwComfortTemp, AppSettings);
			lvTemperatureList.Adapter = m_adapter;
			// The adapter serves as the data source and also receives the list's scroll events.
			lvTemperatureList.SetOnScrollListener(m_adapter);

			lvTemperatureList.ItemClick += _Handle_ListView_ItemClick;
			setListViewIndex(lvTemperatureList, m_adapter.GetIndexOf((int)plantData.DhwComfortTemp.Value));

			return view;
		}

		void _Handle_ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// The value is stored before TempSelected fires, so handlers that read
			// SelectedTemperature see the tapped row.
			SelectedTemperature = m_adapter[e.Position];
			if (TempSelected != null)
			{
				TempSelected(sender, EventArgs.Empty);
			}
		}

		private void setListViewIndex(AdapterView listView, int index)
		{
			// Selects the row before the target so one row shows above it. For example, index 5
			// selects row 4; index 0 or -1 is clamped to 0.
			listView.SetSelection((index - 1) < 0 ? 0 : (index - 1));
		}
	}
}
