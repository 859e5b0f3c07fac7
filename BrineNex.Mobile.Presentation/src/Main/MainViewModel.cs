using System.Linq;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;

namespace BrineNex.Mobile.Presentation.Main
{
	/// <summary>
	/// Anzeigelogik des Hauptschirmes.
	/// </summary>
	public class MainViewModel : IMainViewModel
	{
		private readonly AppState m_appState;
		private readonly IDatabase m_database;

		/// <summary>
		/// Soll das Flammensymbol angezeigt werden?
		/// </summary>
		public bool IsIconFlameVisible { get; private set; }

		/// <summary>
		/// Soll das Flamme/Vent-Symbol angezeigt werden?
		/// </summary>
		public bool IsIconFlameVentVisible { get; private set; }

		/// <summary>
		/// Soll das Blockingerror-Symbol angezeigt werden?
		/// </summary>
		public bool IsIconBlockingErrorVisible { get; private set; }

		/// <summary>
		/// Soll das Heizwiderstand-Symbol angezeigt werden?
		/// </summary>
		public bool IsIconResistorVisible { get; private set; }

		/// <summary>
		/// Soll das Ventilator-Symbol angezeigt werden?
		/// </summary>
		public bool IsIconFanVisible { get; private set; }

		/// <summary>
		/// Ctor.
		/// </summary>
		public MainViewModel(AppState appState, IDatabase database)
		{
			m_appState = appState;
			m_database = database;
		}

		/// <summary>
		/// Refresh the view-model.
		/// </summary>
		public void Refresh()
		{
			// All flags are reset here, so no value from a previous refresh remains.
			IsIconFlameVisible = false;
			IsIconFlameVentVisible = false;
			IsIconBlockingErrorVisible = false;
			IsIconResistorVisible = false;
			IsIconFanVisible = false;
			AppStateSnapshot snapshot = m_appState.TakeSnapshot();
			if (snapshot.CurrentGatewayId.IsNullOrBlank())
			{
				return;
			}

			// A blocking error hides all operating icons, so the plant data is only read when
			// there is no error.
			IsIconBlockingErrorVisible = m_database.BlockingErrors.Where(snapshot.CurrentGatewayId).Any();
			if (IsIconBlockingErrorVisible)
			{
				return;
			}

			PlantData plantData = m_database.PlantData.Get(snapshot.CurrentGatewayId);
			IsIconFlameVisible = plantData.FlameSensor;
			IsIconFanVisible = plantData.HeatingPumpOn;

			// When both are on, the flame/vent flag is set too; the single icons stay set.
			if (plantData.FlameSensor && plantData.HeatingPumpOn)
			{
				IsIconFlameVentVisible = true;
				IsIconFlameVisible = true;
				IsIconFanVisible = true;
			}

			IsIconResistorVisible = plantData.HeatingPumpResistorOn;
		}
	}
}
