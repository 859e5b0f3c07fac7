/*
 * Builds the rows of a zone summary: one row per zone with a display mode, plus optional hot-water
 * and buffer rows. Refresh reads the current gateway's plant and takes one of two paths. The BSB
 * path reads stored BSB zone and plant data. The other path reads data items keyed by zone and
 * item id. Each path first assigns a new list to ZoneItems with the zone rows, then Adds the
 * hot-water and buffer rows to that same list, so the zone step must run first. Overloads of
 * _ConvertToMode map each device mode enum onto eMode. Database updates to relevant data items are
 * routed through a suppressor whose Survived event calls Refresh.
 */
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Presentation.Infrastructure;
using BrineNex.Mobile.Infrastructure;
using SQLite.Repos;
using System;
using System.Collections.Generic;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using System.Linq;

namespace BrineNex.Mobile.Presentation.Heating
{
  public class ZoneSummaryViewModel : VwModelBase
  {
    /// <summary>
    /// Deriving from Tuple gives rows value equality over zone number, name and mode.
    /// </summary>
    public class Item : Tuple<int, string, eMode>
    {
      public Item(int zoneNumber, string name, eMode mode) : base(zoneNumber, name, mode)
      {
      }

      public int ZoneNumber { get { return Item1; } }
      public string Name { get { return Item2; } }
      public eMode Mode { get { return Item3; } }

      public virtual bool IsDhw
      {
        get { return false; }
      }

      public virtual bool IsBuffer
      {
        get { return false; }
      }
    }

    public class BufferItem : Item
    {
      /// <summary>
      /// Buffer and hot-water rows carry zone number 0, so consumers tell them apart from zones by
      /// IsBuffer and IsDhw, not by number.
      /// </summary>
      public BufferItem(string name, eMode mode) : base(0, name, mode)
      {
      }

      public override bool IsBuffer
      {
        get { return true; }
      }
    }

    public class DhwItem : Item
    {
      public DhwItem(string name, eMode mode) : base(0, name, mode)
      {
      }

      public override bool IsDhw
      {
        get { return true; }
      }
    }

    /// <summary>
    /// Aliased members share values: Auto is 3 like Program, and SummerOn is 1 like Off. A BSB zone
    /// in Auto therefore yields the same value as a zone on its time program.
    /// </summary>
    public enum eMode
    {
      Off = 1,
      Manual = 2,
      Program = 3,
      Smart = 4,

      On = 5,
      Eco = 6,

      Reduced = 7,
      Comfort = 8,
      // The zones summary screen reads the program and off modes as Auto and SummerOn.
      Auto = Program,
      DhwOff = 10,
      Holiday = 11,
      NoTimedProg = 12,
      SummerOn = Off,
      ZoneHoliday = 14,
    }

    /// <summary>
    /// Supplies the hot-water and buffer names and the zone name format strings read during every
    /// refresh.
    /// </summary>
    public readonly Injectable<IZoneSummaryTextProvider> TextProvider = new Injectable<IZoneSummaryTextProvider>();

    /// <summary>
    /// Each zone step assigns a new list here; the hot-water and buffer steps call Add on that
    /// already assigned list.
    /// </summary>
    public ObservableProperty<CompareableList<Item>> ZoneItems { get; protected set; }

    /// <summary>
    /// Relevant data item updates are passed to this suppressor instead of refreshing directly; its
    /// Survived event, wired in the constructor, is what calls Refresh.
    /// </summary>
    protected readonly RepeatedEventSuppressor<Null, EventArgs> m_dbEventSuppressor =
      new RepeatedEventSuppressor<Null, EventArgs>(500);

    public ZoneSummaryViewModel() : base(false)
    {
      m_dbEventSuppressor.Survived += _Handle_DbEventSuppressor_Survived;
    }

    public override void Refresh()
    {
      // The gateway is read from AppState on every call, and the plant's IsBsb flag alone picks
      // the path.
      var gatewayId = AppState._.CurrentGatewayId;
      var plant = Database._.Plants.Get(gatewayId);
      var zones = Database._.Zones.Where(gatewayId);

      if (plant.IsBsb)
      {
        _RefreshBsb(gatewayId, zones);
        return;
      }

      _RefreshGalevo(gatewayId, zones);
    }

    /// <summary>
    /// Skips entities that are not data items, belong to another gateway, or have an id outside
    /// _DataItems for the gateway's features. For example, a DhwMode update on an Slp plant is
    /// skipped, because only the Slp ids are listed there.
    /// </summary>
    protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e)
    {
      var entity = e.Value;
      var dataItem = entity as DataItem;
      if (dataItem != null)
      {
        if (dataItem.GatewayId != AppState._.CurrentGatewayId)
        {
          return;
        }

        var plantFeatures = Database._.PlantFeatures.GetOrDefault(dataItem.GatewayId);
        var dataItems = _DataItems(plantFeatures);

        if (dataItems.Any(x => x == dataItem.ItemId))
        {
          m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
        }
      }
    }

    private void _RefreshGalevo(string gatewayId, IEnumerable<Zone> zones)
    {
      // A missing features record becomes an empty one, so flags read through ValueOrDefault are
      // false and neither the hot-water branch nor the Slp ids apply.
      var plantFeatures = Database._.PlantFeatures.TryGet(gatewayId) ?? new PlantFeatures { GatewayId = gatewayId};
      var dataItemIds = _DataItems(plantFeatures);

      // Keyed by (zone, item id); ToDictionary throws on duplicate keys. Plant-wide items are
      // looked up under zone 0.
      var dataItemMap = Database._.DataItems
          .Where(gatewayId, dataItemIds)
          .ToDictionary(x => Tuple.Create(x.Zone, x.ItemId));

      _RefreshGalevoZones(gatewayId, zones, dataItemMap);

      // Slp plants take the hot-water mode from SlpManualOrProgram and others from DhwMode,
      // matching the ids that _DataItems requested.
      if (plantFeatures.IsDhwProgSupported.ValueOrDefault())
      {
        if (plantFeatures.HasSlp.ValueOrDefault())
        {
          _RefreshGalevoSlpDhw(dataItemMap);
        }
        else
        {
          _RefreshGalevoDhw(dataItemMap);
        }
      }

      if (plantFeatures.BufferTimeProgAvailable)
      {
        _RefreshGalevoBuffer(dataItemMap);
      }
    }

    private void _RefreshGalevoZones(string gatewayId, IEnumerable<Zone> zones, IDictionary<Tuple<int, eDataItemId>, DataItem> dataItems)
    {
      var items = new CompareableList<Item>();
      foreach (var zone in zones)
      {
        // A zone without a ZoneMode item keeps EnumHelper's Invalid mode and is still listed.
        var dataItem = dataItems.GetValueOrDefault(Tuple.Create(zone.ZoneNumber, eDataItemId.ZoneMode), Null.OfType<DataItem>);

        var zoneDataMap = Database._.ZoneData
            .Where(gatewayId)
            .ToDictionary(x => x.ZoneNumber, x => x);

        var plantFeatures = Database._.PlantFeatures.GetOrDefault(gatewayId);
        var plantData = Database._.PlantData.TryGet(gatewayId);
        var pilotIsOn = false;
        ZoneData zoneData;
        // Pilot state needs both this zone's ZoneData and the plant data; if either is missing, a
        // time-program zone shows Program rather than Smart.
        if (zoneDataMap.TryGetValue(zone.ZoneNumber, out zoneData) && plantData != null)
        {
          pilotIsOn = PilotHelper.IsPilotActive(plantData, zoneData);
        }

        var mode = EnumHelper<eMode>.Invalid;
        if (dataItem != null)
        {
          // The stored value is cast through int to eZoneMode; values other than the four handled
          // there throw.
          mode = _ConvertToMode((eZoneMode)(int)dataItem.Value, pilotIsOn);
        }

        // Plants with virtual zones use a separate name format for default names.
        var nameFormatString = plantFeatures.HasVirtualZones
          ? TextProvider._.VirtualZoneNameFormatted
          : TextProvider._.ZoneNameFormatted;

        items.Add(new Item(zone.ZoneNumber, ZoneHelper.NameOrDefault(zone, nameFormatString), mode));
      }

      ZoneItems.Value = items;
    }

    private void _RefreshGalevoDhw(IDictionary<Tuple<int, eDataItemId>, DataItem> dataItems)
    {
      var dataItem = dataItems
        .GetValueOrDefault(Tuple.Create(0, eDataItemId.DhwMode), Null.OfType<DataItem>);

      // A missing item defaults to Manual, and unlisted values also map to Manual, so this row
      // never throws on an unknown mode.
      var mode = eMode.Manual;
      if (dataItem != null)
      {
        mode = _ConvertToMode((eDhwMode)(int)dataItem.Value);
      }

      // Added after all zone rows, to the list _RefreshGalevoZones just assigned.
      ZoneItems.Value.Add(new DhwItem(TextProvider._.DhwName, mode));
    }

    private void _RefreshGalevoBuffer(IDictionary<Tuple<int, eDataItemId>, DataItem> dataItems)
    {
      var dataItem = dataItems
        .GetValueOrDefault(Tuple.Create(0, eDataItemId.BufferTimeProgMode), Null.OfType<DataItem>);

      // Same defaulting as the hot-water row: absent or unknown values give Manual.
      var mode = eMode.Manual;
      if (dataItem != null)
      {
        mode = _ConvertToMode((eBufferControlMode)(int)dataItem.Value);
      }

      ZoneItems.Value.Add(new BufferItem(TextProvider._.BufferName, mode));
    }

    private void _RefreshGalevoSlpDhw(IDictionary<Tuple<int, eDataItemId>, DataItem> dataItems)
    {
      var dataItem = dataItems
        .GetValueOrDefault(Tuple.Create(0, eDataItemId.SlpManualOrProgram), Null.OfType<DataItem>);

      var mode = eMode.Manual;
      if (dataItem != null)
      {
        mode = _ConvertToMode((eSlpManualOrProgram)(int)dataItem.Value);
      }

      ZoneItems.Value.Add(new DhwItem(TextProvider._.DhwName, mode));
    }

    private void _RefreshBsb(string gatewayId, IEnumerable<Zone> zones)
    {
      // ToDictionary throws if two BSB records share a zone number.
      var zoneDataMap = Database._.BsbZoneData
          .Where(gatewayId)
          .ToDictionary(x => x.ZoneNumber, x => x);

      var plantFeatures = Database._.PlantFeatures.GetOrDefault(gatewayId);

      _RefreshBsbZones(zones, zoneDataMap);

      if (plantFeatures.IsDhwProgSupported.ValueOrDefault())
      {
        _RefreshBsbDhw(gatewayId);
      }
    }

    private void _RefreshBsbZones(IEnumerable<Zone> zones, IDictionary<int, BsbZoneData> zoneDataMap)
    {
      var items = new CompareableList<Item>();
      foreach (var zone in zones)
      {
        BsbZoneData zoneData;
        // Unlike the other path, a BSB zone without stored zone data is left out entirely rather
        // than listed with an invalid mode.
        if (!zoneDataMap.TryGetValue(zone.ZoneNumber, out zoneData))
        {
          continue;
        }

        // Throws for any mode other than Off, Auto, Reduced and Comfort.
        var mode = _ConvertToMode(zoneData.Mode.Value);

        items.Add(new Item(zone.ZoneNumber, ZoneHelper.NameOrDefault(zone, TextProvider._.ZoneNameFormatted), mode));
      }

      ZoneItems.Value = items;
    }

    private void _RefreshBsbDhw(string gatewayId)
    {
      // Reads the hot-water mode from the BSB plant data record for the gateway.
      var dhwMode = Database._.BsbPlantData.Get(gatewayId).DhwMode.Value;
      var mode = _ConvertToMode(dhwMode);

      ZoneItems.Value.Add(new DhwItem(TextProvider._.DhwName, mode));
    }

    /// <summary>
    /// Strict mapping: a BSB hot-water mode outside Off, On and Eco throws, so one bad value aborts
    /// the whole refresh.
    /// </summary>
    private eMode _ConvertToMode(eBsbDhwMode mode)
    {
      switch (mode)
      {
        case eBsbDhwMode.Off:
          return eMode.Off;
        case eBsbDhwMode.On:
          return eMode.On;
        case eBsbDhwMode.Eco:
          return eMode.Eco;
        default:
          throw new ArgumentOutOfRangeException("mode");
      }
    }

    private eMode _ConvertToMode(eBsbZoneMode mode)
    {
      switch (mode)
      {
        case eBsbZoneMode.Off:
          return eMode.Off;
        case eBsbZoneMode.Auto:
          return eMode.Auto;
        case eBsbZoneMode.Reduced:
          return eMode.Reduced;
        case eBsbZoneMode.Comfort:
          return eMode.Comfort;
        default:
          throw new ArgumentOutOfRangeException("mode");
      }
    }

    /// <summary>
    /// For example, TimeProg with pilotOn true gives Smart and with false gives Program;
    /// ManualNight folds into Manual.
    /// </summary>
    private eMode _ConvertToMode(eZoneMode mode, bool pilotOn)
    {
      switch (mode)
      {
        case eZoneMode.Off:
          return eMode.Off;

        case eZoneMode.Manual:
        case eZoneMode.ManualNight:
          return eMode.Manual;

        case eZoneMode.TimeProg:
          if (pilotOn)
          {
            return eMode.Smart;
          }

          return eMode.Program;

        default:
          throw new ArgumentOutOfRangeException("mode");
      }
    }

    private eMode _ConvertToMode(eDhwMode mode)
    {
      switch (mode)
      {
        // Lenient mapping: only Disabled and TimeBased are distinguished; every other value shows
        // as Manual.
        case eDhwMode.Disabled:
          return eMode.Off;
        case eDhwMode.TimeBased:
          return eMode.Program;
        default:
          return eMode.Manual;
      }
    }

    private eMode _ConvertToMode(eBufferControlMode mode)
    {
      switch (mode)
      {
        case eBufferControlMode.Off:
          return eMode.Off;
        case eBufferControlMode.Timed:
          return eMode.Program;
        // Comfort shows as Manual, the same as any unlisted value.
        case eBufferControlMode.Comfort:
          return eMode.Manual;
        default: 
          return eMode.Manual;
      }
    }

    private eMode _ConvertToMode(eSlpManualOrProgram mode)
    {
      switch (mode)
      {
        // Only Disabled and Program are distinguished; every other value shows as Manual.
        case eSlpManualOrProgram.Disabled:
          return eMode.Off;
        case eSlpManualOrProgram.Program:
          return eMode.Program;
        default:
          return eMode.Manual;
      }
    }

    /// <summary>
    /// Lists the data item ids the summary depends on. It is used both to fetch items in
    /// _RefreshGalevo and to filter update events, which keeps the two in step. Slp wins over
    /// DhwProg, so a plant with both flags gets only the Slp ids. Some listed ids are read by no
    /// row here, but their updates still trigger a refresh. The flags are read lazily each time the
    /// sequence is enumerated.
    /// </summary>
    private IEnumerable<eDataItemId> _DataItems(PlantFeatures features)
    {
      yield return eDataItemId.ZoneMode;
      yield return eDataItemId.GlvAirRiduManual;
      yield return eDataItemId.GlvBbpCmdUiManual;

      if (features.HasSlp.ValueOrDefault())
      {
        yield return eDataItemId.ShpRipSummerManual;
        yield return eDataItemId.ShpManualOrProgram;
        yield return eDataItemId.SlpOnOff;
        yield return eDataItemId.SlpManualOrProgram;
      }
      else if (features.IsDhwProgSupported.ValueOrDefault())
      {
        yield return eDataItemId.WhOnOff;
        yield return eDataItemId.DhwComfortTemp;
        yield return eDataItemId.DhwReducedTemp;
        yield return eDataItemId.DhwMode;
      }

      if (features.BufferTimeProgAvailable)
      {
        yield return eDataItemId.BufferTimeProgMode;
        yield return eDataItemId.AnyBufferTemp;
        yield return eDataItemId.CondensationOrDewpointSetpoint;

        if (features.HasDistinctHeatCoolSetpoints)
        {
          yield return eDataItemId.CondensationSetpoint;
          yield return eDataItemId.DewpointSetpoint;
        }
      }
    }

    /// <summary>
    /// Each surviving notification rebuilds the whole list rather than patching the changed row.
    /// </summary>
    private void _Handle_DbEventSuppressor_Survived(object sender, SurvivedEventArgs<Null, EventArgs> e)
    {
      Refresh();
    }
  }
}
