/*
 * Recomputes the heating home screen's state from stored plant data. _SetLeftTextOnHomeKnobHandler
 * picks the text left of the knob: in offset mode it shows the lowest allowed offset from the
 * zone's virtual-zone data item, and otherwise the unit label. _Refresh takes a plant, its runtime
 * data, one zone and the plant features, reads further records from Database (bus errors,
 * preferences, energy accounts, data items, time programs, remote control) and writes them into
 * the view model's observable values. Order matters there: the measurement system is set before
 * any range or label is converted, and IsOn, IsHoliday, IsZoneFireplace and IsZoneDeroga are
 * settled before the values derived from them.
 */
using BrineNex.Common.TimeProg;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Globalization;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using eMeasurementSystem = BrineNex.Mobile.Entities.eMeasurementSystem;

namespace BrineNex.Mobile.Presentation.Heating
{
  /// <summary>
  ///   This page shows room temperature and desired temperature
  /// </summary>
  public partial class HomeViewModel : VwModelBase, IPercToTempStrategyContext, ITutorialLifeCycle, ILoadableViewModel
  {
    #region [initialization]
    /// <summary>
    /// Takes the view model as its argument. In offset mode this also rewrites
    /// HomeKnobHandlerState: it stays OffsetText only if the zone's knob data item exists.
    /// Otherwise it falls back to Text, and the method goes on to the unit-label rule at the end.
    /// </summary>
    private static string _SetLeftTextOnHomeKnobHandler(HomeViewModel arg)
    {
      if (arg.HomeKnobHandlerState == KnobHandlerState.OffsetText)
      {
        PlantFeatures plantFeatures = arg.Database.Value.PlantFeatures.TryGet(arg.AppState.Value.CurrentGatewayId);
        ZoneData zoneData = arg.Database.Value.ZoneData.GetOrDefault(arg.AppState.Value.CurrentGatewayId, arg.m_zoneNum);
        eDataItemId eDataItemId = plantFeatures?.HasVirtualZones == true ?
          arg.VirtualZonesHelper.Value.KnobDataItem(zoneData.GatewayId, zoneData.ZoneNumber) :
          EnumHelper<eDataItemId>.Invalid;
        // Default offset minimum, converted when the plant does not use metric units.
        double num = arg.MeasurementSystem.Value == eMeasurementSystem.Metric ?
          k_defaultMinMetricVirt :
          TempOffsetValueConverter.ToUsCustomary(k_defaultMinMetricVirt, true, 0.5);
        DataItem dataItem = arg.Database.Value.DataItems
          .TryGet(zoneData.GatewayId, zoneData.ZoneNumber, eDataItemId);
        arg.HomeKnobHandlerState.Value = dataItem != null ?
          KnobHandlerState.OffsetText :
          KnobHandlerState.Text;
        if (dataItem != null)
        {
          NumericVariable numericVariable = dataItem.ToNumericVariable();
          // The shown minimum is the larger of the default and the item's own minimum. For
          // example, if the default were -3 and the item's minimum -5, the text would be "-3°".
          decimal outputMin = Convert.ToDecimal(Math.Max(num, numericVariable.Min));
          return $"{outputMin}°";
        }
      }
      // Reached outside offset mode or when no item exists. The unit label appears only when
      // neither the step buttons nor BMS control is active.
      return (arg.StepButtonsVisible == false && arg.BmsActive == false) ? arg.UnitLabel.Value.EmptyIfNull() : "";
    }
    /// <summary>
    /// Overwrites the view model from one snapshot. Several values are written only in some
    /// branches and otherwise keep their last value: FireplaceUntil, RangeTemp and StepTemp when
    /// the data item is missing, IsFirstOfMonthReport, NextComfortTime, RemoteControlRemainingTime,
    /// ZoneDerogaTemperature, IsFlameOn and IsHeatingPumpOn.
    /// </summary>
    private void _Refresh(Plant plant, PlantData plantData, ZoneData zoneData, PlantFeatures features)
    {
      IList<BusError> busErrors = Database.Value.BusErrors.Where(plant.GatewayId);
      // Only the first non-blocking error is exposed; blocking errors only raise a flag.
      NotBlockingError.Value = busErrors
        .FirstOrDefault(x => x.IsBlocking == false);
      AnyBlockingError.Value = busErrors
        .Any(x => x.IsBlocking);
      // Plant-local time drives every date rule below: holiday, derogation expiry, first of the
      // month and preheating.
      DateTime localTime = plant.LocalTime(Clock.Value);
      HasVirtualZones = features.HasVirtualZones;
      Preference defaultPref = Database.Value.Preferences.GetDefault();
      // The virtual-zone disclaimer shows only when all of these hold: the zone is not off, the
      // plant has virtual zones, the user has not dismissed it for good, and the plant is located
      // neither in Portugal nor in France.
      ShowVirtZoneBottomSheetNotification.Value = zoneData.Mode.Value != eZoneMode.Off
                                                  && HasVirtualZones
                                                  && defaultPref.NeverShowVirtZonesDisclaimer == false
                                                  && plant.Location.CountryCode != CountryHelper.TwoLettersCode(eCountry.Portugal)
                                                  && plant.Location.CountryCode != CountryHelper.TwoLettersCode(eCountry.France);
      ZigbeeActive.Value = features.ZigbeeActive;

      eDataItemId eDataItemId = features.HasVirtualZones ?
        VirtualZonesHelper.Value.KnobDataItem(zoneData.GatewayId, zoneData.ZoneNumber) :
        EnumHelper<eDataItemId>.Invalid;
      // The mode derived from the knob item id selects which range branch below applies.
      eVirtOperativeMode eVirtOperativeMode = VirtualZonesHelper.Value.EvalueateOperativeMode(eDataItemId);

      // Compared before MeasurementSystem is overwritten, so it is true only on the refresh in
      // which the plant's unit system changed. On that refresh it hides the eco icon.
      bool includeTempOffsetChanged = MeasurementSystem.Value != plant.MeasurementSystem;
      MeasurementSystem.Value = plant.MeasurementSystem;
      // FireplaceUntil is updated only while fireplace is set and keeps its old value afterwards,
      // so IsZoneFireplace is the flag to check.
      if (zoneData.FireplaceUntil != null)
      {
        IsZoneFireplace.Value = true;
        FireplaceUntil.Value = zoneData.FireplaceUntil;
      }
      else
      {
        IsZoneFireplace.Value = false;
      }

      switch (eVirtOperativeMode)
      {
        // Flow and offset modes clamp the knob range between the default limits and the data
        // item's own Min and Max. They hide the knob handler and take the step from the item. If
        // the item is absent, RangeTemp and StepTemp stay as before.
        case eVirtOperativeMode.FlowTemp:
          {
            double num3 = (MeasurementSystem.Value == eMeasurementSystem.Metric) ? k_defaultMinMetricNoAutoThermo : TempOffsetValueConverter.ToUsCustomary(k_defaultMinMetricNoAutoThermo, true, 0.5);
            double num4 = (MeasurementSystem.Value == eMeasurementSystem.Metric) ? k_defaultMaxMetricNoAutoThermo : TempOffsetValueConverter.ToUsCustomary(k_defaultMaxMetricNoAutoThermo, true, 0.5);
            DataItem dataItem2 = Database.Value.DataItems.TryGet(zoneData.GatewayId, zoneData.ZoneNumber, eDataItemId);
            HomeKnobHandlerState.Value = KnobHandlerState.None;
            if (dataItem2 != null)
            {
              NumericVariable numericVariable = dataItem2.ToNumericVariable();
              decimal outputMin = Convert.ToDecimal(Math.Max(num3, numericVariable.Min));
              decimal outputMax = Convert.ToDecimal(Math.Min(num4, numericVariable.Max));
              // For example, if the default limits were 20 and 60 and the item reported 25 to 80,
              // the range would be 25 to 60.
              RangeTemp.Value = new Range<decimal>(outputMin, outputMax);
              StepTemp.Value = Convert.ToDecimal(numericVariable.Step);
            }
          }
          break;
        case eVirtOperativeMode.OffsetTemp:
          {
            double num5 = (MeasurementSystem.Value == eMeasurementSystem.Metric) ? k_defaultMinMetricVirt : TempOffsetValueConverter.ToUsCustomary(k_defaultMinMetricVirt, true, 0.5);
            double num6 = (MeasurementSystem.Value == eMeasurementSystem.Metric) ? k_defaultMaxMetricVirt : TempOffsetValueConverter.ToUsCustomary(k_defaultMaxMetricVirt, true, 0.5);
            DataItem dataItem3 = Database.Value.DataItems.TryGet(zoneData.GatewayId, zoneData.ZoneNumber, eDataItemId);
            HomeKnobHandlerState.Value = KnobHandlerState.None;
            if (dataItem3 != null)
            {
              NumericVariable numericVariable2 = dataItem3.ToNumericVariable();
              decimal outputMin = Convert.ToDecimal(Math.Max(num5, numericVariable2.Min));
              decimal outputMax = Convert.ToDecimal(Math.Min(num6, numericVariable2.Max));
              RangeTemp.Value = new Range<decimal>(outputMin, outputMax);
              StepTemp.Value = Convert.ToDecimal(numericVariable2.Step);
            }
          }
          break;
        case eVirtOperativeMode.Temp:
        case eVirtOperativeMode.Undefined:
          // Plain temperature mode shows text on the knob under BMS control and arrows otherwise.
          HomeKnobHandlerState.Value = features.BmsActive == true ?
            KnobHandlerState.Text :
            KnobHandlerState.Arrow;
          double num1 = (MeasurementSystem.Value == eMeasurementSystem.Metric) ? k_defaultMinMetric : TemperatureValueConverter.ToUsCustomary(k_defaultMinMetric, true, 0.5);
          double num2 = (MeasurementSystem.Value == eMeasurementSystem.Metric) ? k_defaultMaxMetric : TemperatureValueConverter.ToUsCustomary(k_defaultMaxMetric, true, 0.5);
          // When defined, the comfort temperature's limits narrow the default range. Otherwise the
          // default range is used with a 0.5 step.
          if (NumericVariableHelper.IsDefined(zoneData.ComfortTemp))
          {
            decimal outputMin = Convert.ToDecimal(Math.Max(num1, zoneData.ComfortTemp.Min));
            decimal outputMax = Convert.ToDecimal(Math.Min(num2, zoneData.ComfortTemp.Max));
            RangeTemp.Value = new Range<decimal>(outputMin, outputMax);
            StepTemp.Value = Convert.ToDecimal(zoneData.ComfortTemp.Step);
          }
          else
          {
            decimal outputMin = Convert.ToDecimal(num1);
            decimal outputMax = Convert.ToDecimal(num2);
            RangeTemp.Value = new Range<decimal>(outputMin, outputMax);
            StepTemp.Value = Convert.ToDecimal(0.5);
          }
          break;
      }

      // The eco icon is hidden while cooling, while loading, and on the refresh where the unit
      // system changed.
      CanShowEcoIcon.Value = !(includeTempOffsetChanged)
                             && plantData.PlantMode.IsCooling() == false
                             && IsLoading.Value == false;
      HeatRequest.Value = zoneData.HeatRequest;
      UnitLabel.Value = MeasurementSystem.Value == eMeasurementSystem.Metric ? "°C" : "°F";

      IsOn.Value = plantData.PlantMode.Value != ePlantMode.Off;
      IsSummer.Value = plantData.PlantMode.Value == ePlantMode.Summer;
      // A missing HolidayUntil falls back to DateTimeConverter.Default.TimeReference. Because the
      // comparison is against today's date at midnight, holiday still holds on its last day.
      IsHoliday.Value = IsOn.Value
                        && plantData.HolidayUntil.ValueOrDefault(DateTimeConverter.Default.TimeReference) >= localTime.Date;
      IsZoneOff.Value = zoneData.Mode.Value == eZoneMode.Off;
      BmsActive.Value = features.BmsActive.ValueOrDefault();

      bool pilotActive = zoneData.PilotActive;
      // && binds tighter than ||, so this reads: a time program with pilot inactive, or a time
      // program with the plant in Automatic and no fireplace.
      IsZoneProgram.Value = zoneData.Mode.Value == eZoneMode.TimeProg && pilotActive == false
                            || zoneData.Mode.Value == eZoneMode.TimeProg
                            && plantData.PlantMode.Value == ePlantMode.Automatic
                            && IsZoneFireplace.Value == false;

      // The smart program is pilot mode outside Automatic plant mode and outside fireplace.
      IsZoneProgramSmart.Value = zoneData.PilotActive
                                 && plantData.PlantMode.Value != ePlantMode.Automatic
                                 && IsZoneFireplace.Value == false;

      IsZoneManual.Value = zoneData.Mode.Value.IsManual()
                           && IsZoneFireplace.Value == false;


      // The month report is evaluated only for a manual zone on day 1 of the month. On other days
      // IsFirstOfMonthReport keeps its last value.
      if (IsZoneManual.Value && localTime.Day == 1)
      {
        if (plant.IsGalileo || features.HasConventionalBoiler)
        {
          IsFirstOfMonthReport.Value = false;
        }
        else
        {
          IEnumerable<EnergyAccount> accounts = Database.Value.EnergyAccounts
            .Where(plant.GatewayId);
          // From MQTT API version 8 the current month's account also counts; older versions check
          // last month only.
          if (plant.MqttApiVersion >= 8)
          {
            accounts = accounts
              .Where(x => x.Period == eEnergyAccountPeriod.CurrentMonth || x.Period == eEnergyAccountPeriod.LastMonth);
          }
          else
          {
            accounts = accounts
              .Where(x => x.Period == eEnergyAccountPeriod.LastMonth);
          }
          bool result = accounts.Any(x => x.Electric > 0 || x.Gas > 0);
          if (result == true)
          {
            using (new CultureScope(AppEnvironment.Value.SystemCulture))
            {
              // The day before the first is the last day of the previous month. On March 1 this
              // yields that month's name, February, in the system culture.
              MonthReport.Value = localTime.Date.AddDays(-1).ToString("MMMM");
            }
            IsFirstOfMonthReport.Value = true;
          }
          else
          {
            IsFirstOfMonthReport.Value = false;
          }
        }
      }

      // A derogation counts only under these conditions: outside summer and holiday, for a
      // programmed or smart-programmed zone, while enabled, and before its expiry in plant-local
      // time.
      IsZoneDeroga.Value = IsSummer.Value == false
                           && IsHoliday.Value == false
                           && (IsZoneProgram.Value || IsZoneProgramSmart.Value)
                           && zoneData.Deroga.Enabled == true
                           && zoneData.Deroga.ExpiresOn > localTime;

      // Holiday takes precedence over cooling, and cooling over the plant mode. Time mode heats on
      // the zones' programs, so it shows as Winter. Any plant mode not listed below throws an
      // exception.
      if (IsHoliday.Value)
      {
        OperativeMode.Value = eOperMode.Holiday;
      }
      else if (plantData.PlantMode.IsCooling())
      {
        OperativeMode.Value = eOperMode.Cooling;
      }
      else
      {
        switch (plantData.PlantMode.Value)
        {
          case ePlantMode.Winter:
          case ePlantMode.Automatic:
            OperativeMode.Value = eOperMode.Winter;
            break;
          case ePlantMode.Summer:
            OperativeMode.Value = eOperMode.Summer;
            break;
          case ePlantMode.HeatingOnly:
            OperativeMode.Value = eOperMode.Heating;
            break;
          case ePlantMode.Off:
            OperativeMode.Value = eOperMode.Off;
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }

      // Rebuilt on every refresh with this view model as its context, after the range, step and
      // mode values above are updated.
      m_percToTempStrategy = PercToStrategyFactory.Create(this);
      MeasuredTemp.Value = Convert.ToDecimal(zoneData.RoomTemp);
      // An off plant, a holiday or an off zone shows 5 °C, converted for US customary. An active
      // derogation shows its temperature; otherwise the zone's desired temperature is shown.
      if (IsOn.Value == false || IsHoliday.Value || IsZoneOff.Value)
      {
        _SetDesiredTempAndKnobValue(MeasurementSystem.Value == eMeasurementSystem.Metric ? 5.0 : TemperatureValueConverter.ToUsCustomary(5.0, true, 0.5));
      }
      else if (IsZoneDeroga)
      {
        _SetDesiredTempAndKnobValue(Convert.ToDouble(zoneData.Deroga.Temperature));
      }
      else
      {
        _SetDesiredTempAndKnobValue(zoneData.DesiredRoomTemp);
      }
      bool isEco = false;
      if (OperativeMode == eOperMode.Winter || OperativeMode == eOperMode.Heating)
      {
        if (IsHoliday == false)
        {
          // Eco means the desired temperature exactly equals, as decimals, the recommended comfort
          // temperature from AppSettings. Only Winter and Heating modes qualify.
          isEco = DesiredTemp.Value == (decimal)AppSettings.Value.RecommendedComfortTemp;
        }
      }
      IsEco.Value = isEco;

      if (IsHoliday == false)
      {
        HolidayUntil.Value = string.Empty;
        HolidayUntilAsDate.Value = null;
      }
      else
      {
        CultureInfo culture = AppEnvironment.Value.SystemCulture;
        DateTime today = plant.LocalTime(Clock.Value).Date;
        // A null HolidayUntil shows today's date.
        DateTime up = plantData.HolidayUntil.ValueOrDefault(today);
        var text = up.ToString(culture.DateTimeFormat.ShortDatePattern);
        HolidayUntil.Value = text;
        HolidayUntilAsDate.Value = up;
      }

      if (IsZoneDeroga == false)
      {
        ZoneDerogaUntilAsText.Value = string.Empty;
        ZoneDerogaUntil.Value = null;
      }
      else
      {
        ZoneDerogaUntil.Value = zoneData.Deroga.ExpiresOn;
        // ZoneDerogaTemperature is written only while a derogation is active.
        ZoneDerogaTemperature.Value = zoneData.Deroga.Temperature;

        CultureInfo culture = AppEnvironment.Value.SystemCulture;
        // Only the time of day of the expiry is shown, not its date.
        string textome = zoneData.Deroga.ExpiresOn.TimeOfDay.ToShortTimeString();
        ZoneDerogaUntilAsText.Value = textome;
      }
      // The weather icon is used only when the plant has a weather provider.
      if (features.WeatherProvider != eWeatherProvider.None)
      {
        Weather.Value = plantData.Weather;
      }
      else
      {
        Weather.Value = eWeather.Unavailable;
      }
      // Convert.ToInt32 rounds halves to even, so 20.5 shows 20 and 21.5 shows 22.
      OutsideTemperature.Value = (plantData.OutsideTemp == null) ? (double?)null : (double)Convert.ToInt32(plantData.OutsideTemp.ValueOrDefault()); /* preferrable to display rounded integers */

      // Without a current time-program slice, the end time is cleared and the temperature set to
      // 0.
      Tuple<DateTime, DaySlice> currentTimeProgSlice = _CurrentTimeProgSlice(plant.GatewayId);
      if (currentTimeProgSlice == null)
      {
        CurrentTimeProgSliceUntil.Value = null;
        CurrentTimeProgSliceTemperature.Value = 0.0m;
      }
      else
      {
        CurrentTimeProgSliceUntil.Value = currentTimeProgSlice.Item1;
        DaySlice currentDaySlice = currentTimeProgSlice.Item2;
        var weeklyPlan = currentDaySlice.DailyPlan.WeeklyPlan;
        bool supportDhwCtl = true;
        if (features.HasVirtualZones)
        {
          // On virtual-zone plants only the VirtZoneValue2 and VirtZoneValue5 knob items resolve
          // the slice to a temperature; other items show the raw TemperatureId.
          supportDhwCtl = (eDataItemId == eDataItemId.VirtZoneValue2 || eDataItemId == eDataItemId.VirtZoneValue5);
        }
        if (supportDhwCtl)
        {
          // In comfort/reduced programs, TemperatureId 1 selects the comfort setpoint and any
          // other id the economy one. With distinct heat/cool setpoints they come from the heating
          // data items, or 0 when missing.
          if (weeklyPlan.Mode == eTimeProgMode.ComfortOrReduced)
          {
            if (features.HasDistinctHeatCoolSetpoints == true)
            {
              decimal realvalue;
              if (currentDaySlice.TemperatureId == 1)
              {
                realvalue = Database.Value.DataItems.TryGet(AppState.Value.CurrentGatewayId, zoneData.ZoneNumber, eDataItemId.ComfortSetHeat)?.Value ?? 0m;
              }
              else
              {
                realvalue = Database.Value.DataItems.TryGet(AppState.Value.CurrentGatewayId, zoneData.ZoneNumber, eDataItemId.EconomySetHeat)?.Value ?? 0m;
              }
              CurrentTimeProgSliceTemperature.Value = realvalue;
            }
            else
            {
              CurrentTimeProgSliceTemperature.Value = Convert.ToDecimal(currentDaySlice.TemperatureId == 1 ? zoneData.ComfortTemp.Value : zoneData.EconomyTemp.Value);
            }
          }
          else
          {
            // Other program modes map the id to a temperature through the weekly plan's converter.
            decimal realvalue = weeklyPlan.Convert.FromId(currentDaySlice.TemperatureId);
            CurrentTimeProgSliceTemperature.Value = realvalue;
          }
        }
        else
        {
          CurrentTimeProgSliceTemperature.Value = currentDaySlice.TemperatureId;
        }
      }


      RemoteControl gw = Database.Value.RemoteControls.TryGet(plant.GatewayId);
      // An active remote session shows its remaining time unless the user turned those notices
      // off. A pending session only sets the pending flag, and anything else clears both flags.
      if (gw != null && gw.IsSpecified)
      {
        if (gw.IsActive(Clock.Value))
        {
          TimeSpan remainingTime = gw.RemaningTime(Clock.Value);
          RemoteControlRemainingTime.Value = remainingTime;
          RemoteControlPending.Value = false;
          RemoteControlActiveVisible.Value = defaultPref.NeverShowRemoteControlRequests == false;
        }
        else if (gw.IsPending())
        {
          RemoteControlActiveVisible.Value = false;
          RemoteControlPending.Value = true;
        }
        else
        {
          RemoteControlActiveVisible.Value = false;
          RemoteControlPending.Value = false;
        }
      }
      else
      {
        RemoteControlActiveVisible.Value = false;
        RemoteControlPending.Value = false;
      }

      PreHeatingSupported.Value = features.PreHeatingSupported;
      // Preheat state is read for m_CurrentGatewayId and m_first_zoneNum, not for the zone being
      // refreshed. Missing items count as false.
      if (PreHeatingSupported.Value && PreHeatingEnabled != null && PreHeatingRunning != null)
      {
        bool c = Database.Value.DataItems.TryGet(m_CurrentGatewayId, m_first_zoneNum, eDataItemId.PreheatStatus)?.ValueAsBoolean() ?? false;
        bool c1 = Database.Value.DataItems.TryGet(m_CurrentGatewayId, m_first_zoneNum, eDataItemId.PreheatProcessStatus)?.ValueAsBoolean() ?? false;
        PreHeatingEnabled.Value = c;
        PreHeatingRunning.Value = c1;
        if (PreHeatingRunning.Value)
        {
          DateTime nextComfortIterator = localTime;
          eProgId progId = _GetProgId(m_first_zoneNum, features.IsDhwProgSupported);
          TimeProg timeprog = Database.Value.TimeProgs.GetOrDefault(m_CurrentGatewayId, progId);
          // The next comfort time uses the first comfort quota GetQuotas returns for now, or else
          // for midnight tomorrow, and adds the quota's time of day to that date. If neither day
          // has one, NextComfortTime keeps its old value.
          WeeklyProgViewModel.Quota quota = GetQuotas(timeprog, progId, localTime)
            .FirstOrDefault(x => x.IsComfort);
          if (quota == null)
          {
            DateTime tomorrow = new DateTime(localTime.Year, localTime.Month, localTime.Day, 0, 0, 0).AddDays(1);
            nextComfortIterator = tomorrow;
            quota = GetQuotas(timeprog, progId, tomorrow)
              .FirstOrDefault(x => x.IsComfort);
          }
          if (quota != null)
          {
            NextComfortTime.Value = nextComfortIterator.Date.AddTicks(quota.TimeOfDay.Ticks);
          }
        }
      }
      else
      {
        PreHeatingEnabled.Value = false;
        PreHeatingRunning.Value = false;
      }

      HasLowPressurePrediction.Value = (
        AppState.Value.HasLowPressurePrediction != null &&
        AppState.Value.HasLowPressurePrediction.IsLowPressurePrediction
      );

      PlantMode.Value = plantData.PlantMode.Value;
      HasBoiler.Value = features.HasBoiler;
      CascadeSys.Value = features.IsCascadeSystem;
      HybridSys.Value = features.IsHybridSystem;
      HpSys.Value = features.IsHpSystem;
      HpCascadeSys.Value = features.IsHpCascadeSystem;
      // The flame and heating-pump flags are updated only when their items are among those
      // _DataItems selects for these features; otherwise they keep their last value.
      IList<DataItem> s = Database.Value.DataItems.Where(AppState.Value.CurrentGatewayId, _DataItems(features));
      if (s.Any(x => x.ItemId == eDataItemId.FlameStatusBoiler))
      {
        DataItem item = s.First(x => x.ItemId == eDataItemId.FlameStatusBoiler);
        IsFlameOn.Value = item.ValueAsBoolean();
      }
      if (s.Any(x => x.ItemId == eDataItemId.HeatingPumpStatus))
      {
        DataItem item = s.First(x => x.ItemId == eDataItemId.HeatingPumpStatus);
        IsHeatingPumpOn.Value = item.ValueAsBoolean();
      }
    }
    #endregion
  }
}
