/*
 * Shows and edits the hot water settings of a heat-pump cascade plant, choosing which temperature
 * fields appear from the plant's cascade configuration and the current hot water mode. _DataItems
 * lists the data item ids that the configuration supports. _Refresh loads those items from the
 * database into the bound properties, then works out the summary temperature and which fields are
 * visible. _SaveTemp queues a write of the visible temperatures, using the same visibility helpers
 * so that the fields saved match the fields shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Operations;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Presentation.Infrastructure;
using BrineNex.Common.TimeProg;

namespace BrineNex.Mobile.Presentation.Heating
{
public class HpCascadeDhwSettingsViewModel
  : DhwSettingsViewModel
  {
  //==================================================================================================================== Constructors
  internal HpCascadeDhwSettingsViewModel () {}

  //==================================================================================================================== Protected methods
  protected override void _SaveTemp (object [] obj)
    {
    // A single snapshot is used for both the gateway lookup and the queued operation, so they
    // refer to the same state.
    var snap = AppState.Value.TakeSnapshot();
    var config = Database.Value.PlantFeatures.Get(snap.CurrentGatewayId).HpCascadeConfigAsEnum();
    var mode = (eDhwMode) DhwMode.Value;

    // The program pair is checked first, so when both program and manual fields are visible, only
    // comfort and reduced are written and manual stays dirty.
    if(_ProgramTempVisible(config,mode))
      {
      var op = new SetDhwTemperatureAsyncOperation(snap,SetDhwTemperatureAsyncOperation.eTempKind.TimeProg,Comfort.Value,Reduced.Value);
      
      // Dirty flags are cleared only in the completion callback, so edits stay marked as dirty
      // until the queued operation completes.
      OperationQueue.Value.Enqueue(op,_ => { Comfort.IsDirty.Value = false; Reduced.IsDirty.Value = false; });
      }
    else if(_ManualVisible(config,mode))
      {
      // A manual write carries a single temperature, so the second value is null.
      var op = new SetDhwTemperatureAsyncOperation(snap,SetDhwTemperatureAsyncOperation.eTempKind.Manual,Manual.Value, null);

      OperationQueue.Value.Enqueue(op,_ => Manual.IsDirty.Value = false);
      }
    }

  protected override IEnumerable<eDataItemId> _DataItems (PlantFeatures features)
    {
    // The configuration below is read from features, so null is rejected here.
    Check.That<PreCondition>().WithId("191104150100").IsNotNull(features);

    var config = features.HpCascadeConfigAsEnum();

    // Mode and manual set point are always requested; the remaining ids depend on the cascade
    // configuration.
    yield return eDataItemId.TDhwMode;

    yield return eDataItemId.THotWaterSet;

    if(HpCascadeHelper.HasStorageTemperature(config))
      yield return eDataItemId.TDhw;

    if(HpCascadeHelper.HasDhwBoost(config))
      yield return eDataItemId.AalborgBoostSet;

    if(HpCascadeHelper.HasTimeProgTemperatures(config))
      {
      yield return eDataItemId.TDhwSet;

      yield return eDataItemId.TDhwSetOverride;
      }
    }

  protected override void _Refresh(PlantFeatures feats, params eDataItemId[] itemsFilter)
    {
    ReducedControl.Value = feats.BmsActive.ValueOrDefault();

    var config = feats.HpCascadeConfigAsEnum();
    AccordionTemp.IsVisible.Value = HpCascadeHelper.HasTemperatureSetPoints(config);

    var ids = _DataItems(feats);
    var dataItems = Database.Value.DataItems.Where(feats.GatewayId,ids);
    var limits = AppSettings.Value.DhwTempRange.ToDecimal();

    foreach(var item in dataItems)
      {
      // Items in error, invalid or hidden are skipped and keep their previous values; a null
      // itemsFilter refreshes every item, otherwise only the listed ids.
      if(item.IsError || item.IsInvalid || item.IsHidden || (itemsFilter != null && !itemsFilter.Contains(item.ItemId)))
        continue;

      switch (item.ItemId)
        {
        case eDataItemId.TDhwMode:
          {
          var options = item.OptionDictionary();

          // Key 0 and the two HcHp modes are left out of the selectable list, but the accordion
          // label below still comes from the full dictionary.
          DhwModeOptions.Value = new CompareableList<int,string>(from x in options
                                                            where x.Key != 0 && x.Key != (int)eDhwMode.HcHp && x.Key != (int)eDhwMode.HcHp40
                                                            select x);

          var val = (int) item.Value;

          DhwMode.Value = val;
          DhwMode.IsVisible.Value = true;
          AccordionMode.Value = options[val];

          // Values just loaded from the device are marked clean so they are not taken for user
          // edits.
          DhwMode.ResetDirty(false);

          break;
          }

        case eDataItemId.THotWaterSet:
          {
          // The device range is narrowed to the app's hot water limits and becomes empty when the
          // two do not overlap.
          ManualRange.Value = item.Range().IntersectOrEmpty(limits);

          Manual.Label.Value = item.UnitLabel;
          Manual.Value = item.Value;

          Manual.ResetDirty(false);

          break;
          }

        case eDataItemId.TDhw:
          {
          StorageTemp.Value = item.Value;
          StorageTemp.IsVisible.Value = true;

          StorageTemp.Label.Value = item.UnitLabel;
          break;
          }

        case eDataItemId.TDhwSet:
          {
          ComfortRange.Value = item.Range().IntersectOrEmpty(limits);

          Comfort.Label.Value = item.UnitLabel;
          Comfort.Value = item.Value;

          Comfort.ResetDirty(false);

          break;
          }

        case eDataItemId.TDhwSetOverride:
          {
          ReducedRange.Value = item.Range().IntersectOrEmpty(limits);

          Reduced.Label.Value = item.UnitLabel;
          Reduced.Value = item.Value;

          Reduced.ResetDirty(false);
          break;
          }

        case eDataItemId.AalborgBoostSet:
          {
          // Any non-zero value counts as boost on.
          IsBoost.Value = item.Value != Decimal.Zero;
          IsBoost.IsVisible.Value = true;  
          break;
          }
        }
      }

    var plant = Database.Value.Plants.Get(feats.GatewayId);
    // Read after the loop, so it is the refreshed mode, or the previous one if the mode item was
    // skipped.
    var mode = (eDhwMode) DhwMode.Value;

    if(HpCascadeHelper.HasTimeProgTemperatures(config) && _ProgramTempVisible(config,mode))
      {
      var localTime = plant.LocalTime(Clock.Value);
      WeeklyPlan plan = Database.Value.TimeProgs.GetOrDefault(feats.GatewayId,eProgId.Dhw).WeeklyPlan;

      // In comfort/reduced plans a current temperature id of 0 selects the reduced value and any
      // other id selects comfort; other plan modes supply a temperature directly.
      if(plan.Mode == eTimeProgMode.ComfortOrReduced)
        AccordionTemp.Value = plan.CurrentTemperatureId(localTime) == 0 ? Reduced.Value : Comfort.Value;
      else
        AccordionTemp.Value = plan.CurrentTemperature(localTime);
      }
    else
      {
      AccordionTemp.Value = Manual.Value;
      }

    Manual.IsVisible.Value = _ManualVisible(config,mode);
    Comfort.IsVisible.Value = _ComfortVisible(config,mode);
    Reduced.IsVisible.Value = _ReducedVisible(config,mode);
    }

  private static bool _ProgramTempVisible (eHpCascadeConfig config, eDhwMode mode)
    { return _ComfortVisible(config,mode) || _ReducedVisible(config,mode); }

  private static bool _ComfortVisible (eHpCascadeConfig config, eDhwMode mode)
    {
    // The HcHp modes show only comfort, while TimeBased shows comfort and reduced.
    var value = mode == eDhwMode.TimeBased || mode == eDhwMode.HcHp || mode == eDhwMode.HcHp40;

    value = value && HpCascadeHelper.HasTimeProgTemperatures(config);

    return value;
    }

  private static bool _ReducedVisible (eHpCascadeConfig config, eDhwMode mode)
    {
    var value = mode == eDhwMode.TimeBased;

    value = value && HpCascadeHelper.HasTimeProgTemperatures(config);

    return value;
    }

  private static bool _ManualVisible (eHpCascadeConfig config, eDhwMode mode)
    {
    // A mode value outside the enum also shows the manual field.
    var value = mode == eDhwMode.AlwaysActive || mode == eDhwMode.Green || mode == eDhwMode.Disabled || EnumUtils.IsInvalid(mode);

    value = value && HpCascadeHelper.HasTemperatureSetPoints(config);

    // TimeBased replaces the earlier result: for example, with TimeProgSimple the manual field is
    // shown whatever HasTemperatureSetPoints returns, and with any other configuration it is
    // hidden.
    if(mode == eDhwMode.TimeBased)
      value = config == eHpCascadeConfig.TimeProgSimple;

    return value;
    }
  }
}
