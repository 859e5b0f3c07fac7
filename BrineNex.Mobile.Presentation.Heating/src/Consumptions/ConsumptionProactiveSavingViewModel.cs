/*
 * Drives a screen of four energy-saving cards for the current gateway: economy zone setpoints,
 * time programming of zones, geofencing and hot-water temperature. Refresh loads the plant, its
 * features, zones and data from the local database and decides which cards are visible. For each
 * visible card it computes an on/off state by comparing stored setpoints or modes with thresholds
 * in the plant's unit. The Change methods rely on those states and on values Refresh cached. When
 * a card is off they write recommended values; when it is on they write the caller's values.
 * Writes go through operations enqueued on the shared operation queue, and any database entity
 * change reruns Refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.TimeProg;
using UtilsLite;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using ObservableProperty = UtilsLite.Patterns.Mvvm.ObservableProperty<decimal>;
using ObservableBool = UtilsLite.Patterns.Mvvm.ObservableProperty<bool>;

namespace BrineNex.Mobile.Presentation.Heating.Consumptions
{
  public class ConsumptionProactiveSavingViewModel : VwModelBase
  {
    #region Instance fields

    string m_gatewayId;

    /// <summary>
    /// Plant, features and user are loaded on the first Refresh and then reused, while zones and
    /// plant data are reloaded on every Refresh.
    /// </summary>
    Plant m_plant;
    PlantFeatures m_features;
    Login m_user;
    /// <summary>
    /// Ordered by zone number, so First() is the lowest-numbered zone; it is used for snapshots and
    /// the geofencing state.
    /// </summary>
    IEnumerable<Zone> m_zones;

    PlantData m_plantData;

    #endregion

    #region Public properties

    public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();

    public ObservablePropertyEx<bool> EcoTempState { get; private set; }
    public ObservablePropertyEx<bool> ProgState { get; private set; }
    public ObservablePropertyEx<bool> GeoState { get; private set; }
    public ObservablePropertyEx<bool> DhwState { get; private set; }

    /// <summary>
    /// Zero means not yet computed; Refresh fills it once from the plant's country.
    /// </summary>
    public ObservableProperty DhwRecommendedTemp { get; private set; }
    public ObservableBool IsDhwProgSupported { get; private set; }

    public ObservableProperty<ZoneData> FirstZone { get; private set; }

    /// <summary>
    /// Filled by _RefreshDhw from plant data; ChangeDhw reads these cached variables instead of
    /// querying again.
    /// </summary>
    public ObservableProperty<NumericVariable> DhwTemp { get; private set; }
    public ObservableProperty<NumericVariable> DhwComfortTemp { get; private set; }
    public ObservableProperty<NumericVariable> DhwEconomyTemp { get; private set; }

    public ObservableProperty<eMeasurementSystem> UnitOfMeasure { get; protected set; }

    /// <summary>
    /// Unit suffix chosen alongside the thresholds below.
    /// </summary>
    public string CorF { get; private set; }
    /// <summary>
    /// Limits in the plant's unit, used both to judge the states and as the values written when a
    /// saving is turned on.
    /// </summary>
    public decimal Celsius10 { get; private set; }
    public decimal Celsius18 { get; private set; }
    public decimal Celsius20 { get; private set; }

    #endregion

    /// <summary>
    /// Gives the base class a getter and a private-setter lambda for each observable. Refresh
    /// dereferences these properties without null checks, so they must be populated before it runs.
    /// </summary>
    protected override void _DoInitObservables()
    {
      base._DoInitObservables();

      _AddObservable(this, x => x.EcoTempState, (self, val) => self.EcoTempState = val, nameof(EcoTempState));
      _AddObservable(this, x => x.ProgState, (self, val) => self.ProgState = val, nameof(ProgState));
      _AddObservable(this, x => x.GeoState, (self, val) => self.GeoState = val, nameof(GeoState));
      _AddObservable(this, x => x.DhwState, (self, val) => self.DhwState = val, nameof(DhwState));

      _AddObservable(this, x => x.DhwRecommendedTemp, (self, val) => self.DhwRecommendedTemp = val, nameof(DhwRecommendedTemp));
      _AddObservable(this, x => x.IsDhwProgSupported, (self, val) => self.IsDhwProgSupported = val, nameof(IsDhwProgSupported));

      _AddObservable(this, x => x.FirstZone, (self, val) => self.FirstZone = val, nameof(FirstZone));

      _AddObservable(this, x => x.UnitOfMeasure, (self, val) => self.UnitOfMeasure = val, nameof(UnitOfMeasure));

      _AddObservable(this, x => x.DhwTemp, (self, val) => self.DhwTemp = val, nameof(DhwTemp));
      _AddObservable(this, x => x.DhwComfortTemp, (self, val) => self.DhwComfortTemp = val, nameof(DhwComfortTemp));
      _AddObservable(this, x => x.DhwEconomyTemp, (self, val) => self.DhwEconomyTemp = val, nameof(DhwEconomyTemp));
    }

    public override void Refresh()
    {
      m_gatewayId = AppState._.CurrentGatewayId;

      // The null-coalescing means a later gateway switch still reuses the plant, features and user
      // of the first gateway loaded.
      m_plant = m_plant ?? Database._.Plants.Get(m_gatewayId);
      m_features = m_features ?? Database._.PlantFeatures.Get(m_gatewayId);
      m_user = m_user ?? Database._.Logins.TryGetMostRecent();
      m_zones = Database._.Zones.Where(m_gatewayId).OrderBy(x => x.ZoneNumber);

      m_plantData = Database._.PlantData.Get(m_gatewayId);

      // Requires a plant row for the gateway; a missing one throws here.
      UnitOfMeasure.Value = m_plant.MeasurementSystem;

      CorF = UnitOfMeasure.Value == eMeasurementSystem.Metric ? "°C" : "°F";
      // Thresholds are given in the plant's unit: 20/18 °C map to 68/64 °F. The 10 is a
      // difference added to the hot-water recommendation, so in Fahrenheit it becomes 18.
      Celsius10 = UnitOfMeasure == eMeasurementSystem.Metric ? 10 : 18;
      Celsius20 = UnitOfMeasure == eMeasurementSystem.Metric ? 20 : 68;
      // Example: a Fahrenheit plant gets 68 comfort and 64 economy limits, and a recommended
      // hot-water temperature of 118 gives a comfort limit of 118 + 18 = 136.
      Celsius18 = UnitOfMeasure == eMeasurementSystem.Metric ? 18 : 64;

      // If the observable is null, the comparison is false and nothing is computed. A nonzero
      // value, including one set elsewhere, is kept.
      if (DhwRecommendedTemp?.Value == 0)
        DhwRecommendedTemp.Value = _getDhwRecommendedTemp();

      IsDhwProgSupported.Value = m_features.IsDhwProgSupported == true;
      // Requires at least one zone; First() throws on an empty zone list.
      FirstZone.Value = Database._.ZoneData.Get(m_gatewayId, m_zones.First().ZoneNumber);

      bool userIsInChina = m_user?.CountryCode == "CN" || m_user?.CountryCode == "CNH";

      // The economy-temperature card is hidden in cooling mode and on plants with virtual zones or
      // extended time programs.
      EcoTempState.IsVisible.Value =
        m_plantData.PlantMode.Value != ePlantMode.Cooling &&
        !m_features.HasVirtualZones &&
        !m_features.HasExtendedTimeProg;

      ProgState.IsVisible.Value = true;

      // A null BmsActive or IsDhwHidden flag counts as false.
      GeoState.IsVisible.Value =
        !userIsInChina &&
        !m_features.ZigbeeActive &&
        !(m_features.BmsActive ?? false) &&
        m_features.IsPilotSupported;

      DhwState.IsVisible.Value = !(m_features.IsDhwHidden ?? false);

      // Only visible cards recompute their state, so a hidden card keeps whatever Value it had
      // before.
      if (EcoTempState.IsVisible)
        _RefreshEcoTemp(m_gatewayId);

      if (ProgState.IsVisible)
        _RefreshProg(m_gatewayId);

      if (GeoState.IsVisible)
        _RefreshGeo(m_gatewayId);

      if (DhwState.IsVisible)
        _RefreshDhw(m_gatewayId);
    }

    /// <summary>
    /// A zone is economical unless its comfort setpoint exceeds Celsius20 or its economy setpoint
    /// exceeds Celsius18. Example (metric): comfort 21 makes the card false; comfort 20 and economy
    /// 18 keep it true. A missing item compares as false, so it never turns the card off.
    /// </summary>
    void _RefreshEcoTemp(string gatewayId)
    {
      var dataItems = Database._.DataItems.Where(gatewayId).OrderBy(x => x.Zone);

      var isEconomy = true;

      foreach (var zone in m_zones)
      {
        var comfortItem = dataItems.FirstOrDefault(x => x.Zone == zone.ZoneNumber && x.ItemId == eDataItemId.TempComfort);
        var economyItem = dataItems.FirstOrDefault(x => x.Zone == zone.ZoneNumber && x.ItemId == eDataItemId.TempEconomy);

        if (comfortItem?.Value > Celsius20 || economyItem?.Value > Celsius18)
        {
          isEconomy = false;
          break;
        }
      }

      EcoTempState.Value = isEconomy;
    }

    /// <summary>
    /// True only if every zone's mode is TimeProg. With no zones it stays true. Once false, the
    /// &amp;&amp; short-circuits, so later zones are not looked up. A zone without zone data makes
    /// First throw.
    /// </summary>
    void _RefreshProg(string gatewayId)
    {
      var zoneData = Database._.ZoneData.Where(gatewayId).OrderBy(x => x.ZoneNumber);

      var isProg = true;

      foreach (var zone in m_zones)
      {
        isProg = isProg && zoneData.First(x => x.ZoneNumber == zone.ZoneNumber).Mode.Value == eZoneMode.TimeProg;
      }

      ProgState.Value = isProg;
    }

    /// <summary>
    /// Needs both the lowest zone's geofence flag and the gateway's presence in the preference list
    /// of geofenced plants.
    /// </summary>
    void _RefreshGeo(string gatewayId)
    {
      GeoState.Value = m_zones.First().GeofenceDerogaEnabled && Database._.Preferences.GetDefault().PlantsWithGeofencing.Contains(m_gatewayId);
    }

    void _RefreshDhw(string gatewayId)
    {
      // This feature does not belong to zone. It is father of every zones.
      var isDhwProg = true;

      // With DHW programming, comfort may be at most recommended + Celsius10 and economy at most
      // recommended. Example: recommended 48 °C allows comfort 58 and economy 48, so comfort 60
      // makes the state false.
      if (IsDhwProgSupported.Value)
      {
        var comfortTemp = Convert.ToDecimal(m_plantData.DhwTimeProgComfortTemp.Value);
        var economyTemp = Convert.ToDecimal(m_plantData.DhwTimeProgEconomyTemp.Value);

        if (comfortTemp > DhwRecommendedTemp.Value + Celsius10 || economyTemp > DhwRecommendedTemp.Value)
          isDhwProg = false;

        DhwComfortTemp.Value = m_plantData.DhwTimeProgComfortTemp;
        DhwEconomyTemp.Value = m_plantData.DhwTimeProgEconomyTemp;
      }
      else
      {
        // Without programming, only the manual comfort temperature is checked against the
        // recommendation.
        if (Convert.ToDecimal(m_plantData.DhwComfortTemp.Value) > DhwRecommendedTemp.Value)
          isDhwProg = false;

        DhwTemp.Value = m_plantData.DhwComfortTemp;
      }

      DhwState.Value = isDhwProg;
    }

    #region Implementation

    /// <summary>
    /// Picks a metric and a Fahrenheit value by the plant location's country code, with a fallback
    /// pair for every other country.
    /// </summary>
    decimal _getDhwRecommendedTemp()
    {
      switch (m_plant.Location.CountryCode)
      {
        case "DE":
          return m_plant.MeasurementSystem == eMeasurementSystem.Metric ? 60 : 140;

        case "DK":
          return m_plant.MeasurementSystem == eMeasurementSystem.Metric ? 50 : 120;

        case "NL":
          return m_plant.MeasurementSystem == eMeasurementSystem.Metric ? 55 : 130;

        default:
          return m_plant.MeasurementSystem == eMeasurementSystem.Metric ? 48 : 118;
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// When the card is off, it writes the 20/18 (or 68/64) defaults only to zones currently above
    /// a limit. When on, it needs both arguments and writes them to every zone that has both
    /// setpoint items. All writes go in one batch, and the batch is enqueued even when it is empty.
    /// </summary>
    public async Task ChangeEcoTemp(decimal? newComfortTemp = null, decimal? newEconomyTemp = null)
    {
      var dataItems = Database._.DataItems.Where(m_gatewayId).OrderBy(x => x.Zone);
      var items = new List<SetDataItem>();

      // A missing argument while the card is on ends the call with no operation enqueued.
      if (!EcoTempState.Value)
      {
        newComfortTemp = Celsius20;
        newEconomyTemp = Celsius18;
      }
      else if (newComfortTemp == null || newEconomyTemp == null)
        return;

      foreach (var zone in m_zones)
      {
        var comfortItem = dataItems.FirstOrDefault(x => x.Zone == zone.ZoneNumber && x.ItemId == eDataItemId.TempComfort);
        var economyItem = dataItems.FirstOrDefault(x => x.Zone == zone.ZoneNumber && x.ItemId == eDataItemId.TempEconomy);

        // A zone already within both limits is skipped when defaults are applied; a null item
        // compares as false here too.
        if (!EcoTempState.Value)
        {
          if (!(comfortItem?.Value > Celsius20) && !(economyItem?.Value > Celsius18))
            continue;
        }

        // A zone without both setpoints counts as economical, as in the refresh, and is not written.
        if (comfortItem == null || economyItem == null)
          continue;

        var setComfort = SetDataItem.New(comfortItem, newComfortTemp.Value);
        var setEconomy = SetDataItem.New(economyItem, newEconomyTemp.Value);

        items.Add(setComfort);
        items.Add(setEconomy);
      }

      // The snapshot is taken for the lowest-numbered zone, and the call awaits the queued
      // operation's completion.
      var op = new DataSynchronizationTaskAsyncOperation(AppState._.TakeSnapshot(m_zones.First().ZoneNumber), false, x => DataItemService._.SetItems(AppState._.AuthToken, m_gatewayId, items, CancellationToken.None));

      OperationQueue._.Enqueue(op);

      await op.Task;
    }

    /// <summary>
    /// If programming is off, it sets each zone not already in TimeProg to TimeProg. If it is on,
    /// it sets every zone to Off. The state is captured before the loop so that every zone follows
    /// the same branch.
    /// </summary>
    public async Task ChangeProg()
    {
      var items = new List<SetDataItem>();
      var zones = new List<int>();

      var prog = ProgState.Value;

      foreach (var zone in m_zones)
      {
        var progItem = Database._.DataItems.TryGet(m_gatewayId, zone.ZoneNumber, eDataItemId.ZoneMode);

        var item = SetDataItem.New(progItem, !ProgState.Value ? ((decimal)(int)eZoneMode.TimeProg) : ((decimal)(int)eZoneMode.Off));

        // The item is built before this check, so the zone-mode item must exist even for zones
        // that get skipped.
        if (!prog && progItem.Value == ((decimal)(int)eZoneMode.TimeProg)) continue;

        zones.Add(zone.ZoneNumber);
        items.Add(item);
      }

      var op = new DataSynchronizationTaskAsyncOperation(AppState._.TakeSnapshot(m_zones.First().ZoneNumber), false, x => DataItemService._.SetItems(AppState._.AuthToken, m_gatewayId, items, CancellationToken.None));

      OperationQueue._.Enqueue(op);

      await op.Task;

      // Only after zones were newly switched to TimeProg, and only on plants without extended time
      // programs, are their weekly plans replaced by the family scenario, without awaiting.
      if (!m_features.HasExtendedTimeProg && !prog && zones.Any())
        _progScenarioToFamily(zones).FireAndForget();
    }

    /// <summary>
    /// A zone's plan is replaced only if each day has at most one slice and each day's first bar,
    /// Sunday excepted, has the same comfort flag as the day checked before it. In effect a flat
    /// plan is overwritten and a customised one is left untouched.
    /// </summary>
    public async Task _progScenarioToFamily(IEnumerable<int> zones)
    {
      var weeklyPlan = StandardScenarioFactory.CreateFamily();
      var scenario = new Scenario { Name = "__Family__", WeeklyPlan = weeklyPlan, Hash = weeklyPlan.ShallowHashCode() };

      foreach (var zone in zones)
      {
        // The zone number doubles as the heating program id. It is switched to the cooling program
        // from the plant mode on non-BSB plants, or from the zone's own BSB data on BSB plants.
        var progId = (eProgId)zone;

        if (!m_plant.IsBsb)
        {
          if (PlantModeHelper.IsCooling(m_plantData.PlantMode))
            progId = ProgIdHelper.ToCoolingProg(progId);
        }
        else
        {
          var bsbZoneData = Database._.BsbZoneData.TryGet(AppState._.CurrentGatewayId, zone);

          if (bsbZoneData?.IsCoolingActive == true)
            progId = ProgIdHelper.ToCoolingProg(progId);
        }

        var timeProg = Database._.TimeProgs.GetOrDefault(m_gatewayId, progId);

        var plan = timeProg.WeeklyPlan;

        var dataItems = Database._.DataItems.Where(m_gatewayId).OrderBy(x => x.Zone);

        var comfortItem = dataItems.FirstOrDefault(x => x.Zone == zone && x.ItemId == eDataItemId.TempComfort);
        var economyItem = dataItems.FirstOrDefault(x => x.Zone == zone && x.ItemId == eDataItemId.TempEconomy);

        var allDaysMatch = true;
        var prevLastItem = false;

        foreach (var day in EnumHelper<DayOfWeek>.Values)
        {
          var dailyPlan = plan[day];

          if (dailyPlan.Slices.Count() > 1)
          {
            allDaysMatch = false;
            break;
          }

          // Comfort and economy setpoints are required here to turn the daily plan into bars; a
          // missing item throws.
          var bar = WeeklyProgViewModel.TimebarConverter.FromDailyPlan(dailyPlan, comfortItem.Value, economyItem.Value);

          if (day != DayOfWeek.Sunday && prevLastItem != bar.First().IsComfort)
          {
            allDaysMatch = false;
            break;
          }

          prevLastItem = bar.First().IsComfort;
        }

        if (!allDaysMatch)
          continue;

        // The scenario is applied to the loaded plan, which is then written back and sent with the
        // operation type matching the plant bus.
        scenario.Apply(plan, timeProg.MeasurementSystem);

        timeProg.WeeklyPlan = plan;

        if (m_plant.IsBsb)
          OperationQueue._.Enqueue(new SetBsbTimeProgAsyncOperation(AppState._.TakeSnapshot(zone), timeProg));
        else
          OperationQueue._.Enqueue(new SetTimeProgAsyncOperation(AppState._.TakeSnapshot(zone), timeProg));

        // Operations are only enqueued here, not awaited; the 150 ms delay spaces the enqueues
        // from one zone to the next.
        await TaskEx.Delay(150);
      }
    }

    /// <summary>
    /// If the card is off, it writes the recommendation: 48 °C as the manual value, or comfort 48 +
    /// 10 = 58 and economy 48 with programming. If it is on, it needs the arguments for the active
    /// mode.
    /// </summary>
    public async Task ChangeDhw(decimal? newDhwTemp = null, decimal? newComfortTemp = null, decimal? newEconomyTemp = null)
    {
      var dataItems = Database._.DataItems.Where(m_gatewayId).OrderBy(x => x.Zone);
      var items = new List<SetDataItem>();

      if (!DhwState.Value)
      {
        newDhwTemp = DhwRecommendedTemp.Value;
        newComfortTemp = DhwRecommendedTemp.Value + Celsius10;
        newEconomyTemp = DhwRecommendedTemp.Value;
      }
      else
      {
        if (IsDhwProgSupported.Value && (newComfortTemp == null || newEconomyTemp == null))
          return;
        if (!IsDhwProgSupported.Value && newDhwTemp == null)
          return;
      }

      // The snapshot uses FirstZone, set by Refresh, and the cached DHW variables used below come
      // from the last _RefreshDhw.
      var snapshot = AppState._.TakeSnapshot(FirstZone.Value.ZoneNumber);

      if (IsDhwProgSupported.Value)
      {
        var comfortTemp = (decimal)DhwComfortTemp.Value.Value;
        var economyTemp = (decimal)DhwEconomyTemp.Value.Value;

        // A write happens when DhwState is true (the saving turned off, with the chosen values) or
        // the cached setpoints exceed the limits; otherwise nothing is sent. Passed values win over
        // the cached ones, so an argument of null keeps the current setting.
        if (DhwState.Value || comfortTemp > DhwRecommendedTemp.Value + Celsius10 || economyTemp > DhwRecommendedTemp.Value)
        {
          var op = new SetDhwTemperatureAsyncOperation(snapshot, SetDhwTemperatureAsyncOperation.eTempKind.TimeProg, newComfortTemp ?? comfortTemp, newEconomyTemp ?? economyTemp);

          OperationQueue._.Enqueue(op);

          await op.Task;
        }
      }
      else
      {
        // Manual mode sends a single temperature, with no second value.
        var cachedLogic = (decimal)DhwTemp.Value.Value;

        if (DhwState.Value || cachedLogic > DhwRecommendedTemp.Value)
        {
          {
            var op = new SetDhwTemperatureAsyncOperation(snapshot, SetDhwTemperatureAsyncOperation.eTempKind.Manual, newDhwTemp ?? cachedLogic, null);

            OperationQueue._.Enqueue(op);

            await op.Task;
          }
        }
      }
    }

    #endregion

    #region Event handlers

    /// <summary>
    /// Every entity added or updated reruns the whole Refresh, which rereads zones and plant data
    /// and recomputes the visible states.
    /// </summary>
    protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e)
    {
      Refresh();
    }

    #endregion

    #region Construction

    public ConsumptionProactiveSavingViewModel() : base(false) { }

    #endregion
  }
}
