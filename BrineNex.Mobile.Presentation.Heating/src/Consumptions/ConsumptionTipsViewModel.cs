/*
 * Picks the consumption tips shown for the current gateway. Three generators build candidate lists
 * from app state, stored data items, zones and preferences. Refresh takes one default, one base
 * and one advanced tip, each chosen by the rotation counter modulo that list's length. When the
 * base or advanced list is empty, it falls back to a later default tip.
 */
using System.Collections.Generic;
using System.Linq;
using BrineNex.Common.Communications;
using BrineNex.Common.TimeProg;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Presentation.Heating.Consumptions
{
	public class ConsumptionTipsViewModel : VwModelBase
	{
		public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();

		private readonly int m_tipsCounter;

		public ConsumptionTipsViewModel()
			: base(false)
		{
		}

		public ObservableProperty<eTip> DefaultTip { get; protected set; }

		public ObservableProperty<eTip> BaseTip { get; protected set; }

		public ObservableProperty<eTip> AdvancedTip { get; protected set; }

		public ObservableProperty<eTip> FixedTip { get; protected set; }

		public ObservableProperty<List<eTip>> Tips { get; protected set; }

		/// <summary>
		/// With seven default tips and a counter of 9, DefaultTip is index 2. If no base tip
		/// applies, i is pre-incremented to 10 and BaseTip takes default index 3, so that fallback
		/// never repeats the default pick.
		/// </summary>
		public override void Refresh()
		{
			var currId = AppState.Get().CurrentGatewayId;
			var plantFeatures = Database.Get().PlantFeatures.Get(currId);
			var defaultTips = _DefaultTips().ToArray();
			DefaultTip.Value = defaultTips.ElementAt(m_tipsCounter%defaultTips.Count());
			var i = m_tipsCounter;
			var baseTips = _BaseTips().ToArray();
			BaseTip.Value = baseTips.Length == 0 ? defaultTips.ElementAt(++i%defaultTips.Count()) : baseTips[m_tipsCounter%baseTips.Length];
			var advancedTips = _AdvancedTips(plantFeatures).ToArray();
			AdvancedTip.Value = advancedTips.Length == 0 ? defaultTips.ElementAt(++i%defaultTips.Count()) : advancedTips.ElementAt(m_tipsCounter%advancedTips.Length);
			FixedTip.Value = eTip.Fixed;
			// Tips holds only the three rotated picks, in default, base, advanced order; FixedTip
			// stays outside it.
			Tips.Value = new List<eTip> {DefaultTip.Value, BaseTip.Value, AdvancedTip.Value};
		}

		/// <summary>
		/// This is a lazy iterator, so its database and app-state reads run when Refresh calls
		/// ToArray. The yield order decides which tip a given counter value selects.
		/// </summary>
		private IEnumerable<eTip> _AdvancedTips(PlantFeatures features)
		{
			var currZone = AppState.Get().CurrentZoneNumber;
			var currId = AppState.Get().CurrentGatewayId;
			var items = Database.Get().DataItems.Where(currId, new[] {eDataItemId.DhwMode, eDataItemId.DhwAutoZoneFollow, eDataItemId.DhwAntiLegio});
			if (items.Where(x => x.ItemId == eDataItemId.DhwMode).Any(_dhwGreenDisabled))
				yield return eTip.Advanced1;
			var weatherProvider = Database.Get().PlantFeatures.GetOrDefault(currId).WeatherProvider;
			var isAvsNotSet = weatherProvider == eWeatherProvider.None;
			yield return isAvsNotSet ? eTip.Advanced2_Probe : eTip.Advanced2_NoProbe;
			if (features.IsPilotSupported)
			{
				// First throws when the gateway has no zones, so a pilot-supported plant needs at
				// least one stored zone. Only the lowest-numbered zone's follow flag is checked.
				var firstZone = Database.Get().Zones.Where(currId).OrderBy(x => x.ZoneNumber).First();
				if (items.Where(x => x.ItemId == eDataItemId.DhwAutoZoneFollow && x.Zone == firstZone.ZoneNumber).Any(x => !x.ValueAsBoolean()))
					yield return eTip.Advanced3;
			}
			var geofDisabled = Database.Get().Preferences.GetDefault().PlantsWithGeofencing.Contains(currId);
			var geofZoneDeroga = Database.Get().Zones.Where(currId).Any(x => x.GeofenceDerogaEnabled);
			if (geofDisabled && geofZoneDeroga)
				yield return eTip.Advanced4;
			if (items.Where(x => x.ItemId == eDataItemId.DhwAntiLegio).Any(x => x.ValueAsBoolean()))
				yield return eTip.Advanced5;
		}

		/// <summary>
		/// Always yields seven tips, so the modulo in Refresh never divides by zero. Only the
		/// seventh tip varies, depending on whether any zone of the gateway has a room sensor.
		/// </summary>
		private IEnumerable<eTip> _DefaultTips()
		{
			yield return eTip.Default1_TcTd;
			yield return eTip.Default2;
			yield return eTip.Default3;
			yield return eTip.Default4;
			yield return eTip.Default5;
			yield return eTip.Default6;
			yield return Database.Get().Zones.Where(AppState.Get().CurrentGatewayId).Any(x => x.HasRoomSensor) ? eTip.Default7_RoomSensor : eTip.Default7_NoRoomSensor;
		}

		/// <summary>
		/// Yields zero to four tips by comparing readings with fixed thresholds. For example, a
		/// Temperature of 21 gives Base3 and an ExternalTemperature of 18 gives Base1; Base4 also
		/// needs a brand other than Bsb.
		/// </summary>
		private IEnumerable<eTip> _BaseTips()
		{
			var currId = AppState.Get().CurrentGatewayId;
			var items = Database.Get().DataItems.Where(currId, new[] {eDataItemId.EnthalpyZoneMode, eDataItemId.Temperature, eDataItemId.ExternalTemperature, eDataItemId.InputPowerTotalHours});
			if (items.Where(x => x.ItemId == eDataItemId.EnthalpyZoneMode).Any(x => x.ToOptionVariable<eZoneMode>().Value.IsManual()))
				yield return eTip.Base2;
			if (items.Where(x => x.ItemId == eDataItemId.Temperature).Any(x => x.Value > 20))
				yield return eTip.Base3;
			if (items.Where(x => x.ItemId == eDataItemId.ExternalTemperature).Any(x => x.Value < 19))
				yield return eTip.Base1;
			if (AppSettings.Get().Brand != eBrand.Bsb && items.Where(x => x.ItemId == eDataItemId.InputPowerTotalHours).Any(x => x.Value > 48))
				yield return eTip.Base4;
		}
        /// <summary>
        /// True only when Green is an allowed option and the current mode differs from it.
        /// </summary>
        private bool _dhwGreenDisabled(DataItem x)
        {
            var dhw = x.ToOptionVariable<eDhwMode>();
            var green = dhw.AllowedOptions.Contains(eDhwMode.Green);
            return green && dhw.Value != eDhwMode.Green;
        }

		/// <summary>
		/// Entity change events are ignored here, so the tips change only when Refresh runs again.
		/// </summary>
		protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e)
		
			{
		}

		/// <summary>
		/// Members up to Bsb5 take implicit values 0 to 26, so AyudaAhorro = 27 continues without a
		/// gap. Adding a member above it would push Bsb5 onto 27.
		/// </summary>
		public enum eTip
		{
			Default1_TcTd,
			Default1_Tc,
			Default2,
			Default3,
			Default4,
			Default5,
			Default6,
			Default7_RoomSensor,
			Default7_NoRoomSensor,
			Base1,
			Base2,
			Base3,
			Base4,
			Advanced1,
			Advanced2_Probe,
			Advanced2_NoProbe,
			Advanced3,
			Advanced4,
			Advanced5,
			Fixed,
			None,
			Bsb6,
			Bsb1,
			Bsb2,
			Bsb3,
			Bsb4,
			Bsb5,
			AyudaAhorro = 27,
			BK_1 = 28,
			BK_13 = 29,
			BK_14 = 30,
			BK_15 = 31,
			BK_16 = 32,
			BK_17 = 33,
			BK_18 = 34,
			BK_2 = 35,
			BK_3 = 36,
			BK_4 = 37,
			BK_5 = 38,
			BK_6 = 39,
			BK_6_1 = 40,
			BK_7 = 41,
			BK_8 = 42,
			BK_9 = 43,
			CalefaccionXZonas = 44,
			ConfiguracionDia = 45,
			ConfiguracionEficiencia = 46,
			ConfiguracionNoche = 47,
			ConfiguracionVacaciones = 48,
			Humedad = 49,
			MasConfortConsumo = 50,
			MenosCalefaccion = 51,
			MenosConfortConsumo = 52,
			MismaConfortConsumo = 53,
		}
	}
}
