/*
 * Holds the home screen's operations for one zone, identified by m_zoneNum: plant-local time,
 * tutorial mode, time-program lookups, knob conversion between percentage and temperature, and
 * zone mode commands. Commands receive an object[] of arguments, and each one enqueues an async
 * operation built from an AppState snapshot of the zone on OperationQueue. If an IConfirmMessage
 * is among those arguments, the command waits for the user to confirm before enqueuing. When the
 * user turns the knob, _SetTempByPercentage sets m_knobDirty. From then on,
 * _SetDesiredTempAndKnobValue skips its updates, so incoming values cannot move the knob.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Common.Communications;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Demo;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Presentation.Heating
{
  public partial class HomeViewModel : VwModelBase, IPercToTempStrategyContext, ITutorialLifeCycle, ILoadableViewModel
  {
    /// <summary>
    /// Static, so one value is shared by every HomeViewModel instance.
    /// </summary>
    public static readonly SettableOnce<bool> AskUserDerogaExpiration = new SettableOnce<bool>();

    public int ZoneNumber
    {
      get
      {
        return m_zoneNum;
      }
    }

    public DateTime FireplaceStarTime
    {
      get
      {
        AppStateSnapshot snap = AppState.Value.TakeSnapshot(m_zoneNum);
        // Without a current gateway, this falls back to UTC now relabelled as Unspecified.
        // Otherwise it takes the plant's local time, applies RoundToMinutes with 15 and Ceiling,
        // and then adds three hours.
        if (!snap.HasCurrentGateway)
          return Clock.Value.UtcNow.ToKind(DateTimeKind.Unspecified);
        else
          return Database.Value.Plants.Get(snap.CurrentGatewayId).LocalTime(Clock.Value).RoundToMinutes(15, eRoundMode.Ceiling).AddHours(3);
      }
    }

    public IEnumerable<eOperMode> AllowedOperativeModes()
    {
      // Always yields an empty sequence.
      yield break;
    }

    public DateTime PlantLocalTime()
    {
      AppStateSnapshot snap = AppState.Value.TakeSnapshot(m_zoneNum);
      // Uses the same fallback as FireplaceStarTime. The plant's local time is returned unrounded,
      // with Kind set to Unspecified.
      if (!snap.HasCurrentGateway)
        return Clock.Value.UtcNow.ToKind(DateTimeKind.Unspecified);
      else
        return Database.Value.Plants.Get(snap.CurrentGatewayId).LocalTime(Clock.Value).ToKind(DateTimeKind.Unspecified);
    }

    public void SetPointToNearestStep()
    {
      ((IPulsable)KnobPercentage).Pulse();
    }

    public bool HasVirtualZones { get; private set; }

    public bool IsCooling
    {
      get
      {
        return OperativeMode.Value == eOperMode.Cooling;
      }
    }

    public bool IsHeating
    {
      get
      {
        // True for every mode other than Cooling, so IsHeating and IsCooling are always opposites.
        return OperativeMode.Value != eOperMode.Cooling;
      }
    }

    public bool IsCelsius
    {
      get
      {
        return MeasurementSystem.Value == eMeasurementSystem.Metric;
      }
    }

    public Range<decimal> Range
    {
      get
      {
        return RangeTemp.Value;
      }
    }

    public void EnterTutorialMode()
    {
      m_tutorialMode = true;
      // Database events stop before the tutorial's fixed values are set, and ExitTutorialMode
      // starts listening again. The values below put the zone in a manual, winter, heating-only
      // state with no errors, no holiday and no special systems.
      base.StopListeningDbEvents();
      IsOn.Value = true;
      IsHoliday.Value = false;
      IsZoneManual.Value = true;
      IsZoneProgram.Value = false;
      IsZoneOff.Value = false;
      IsZoneDeroga.Value = false;
      IsZoneProgramSmart.Value = false;
      IsSummer.Value = false;
      IsZoneFireplace.IsVisible.Value = false;
      AnyBlockingError.Value = false;
      NotBlockingError.Value = null;
      IsHeatingPumpOn.Value = false;
      IsFlameOn.Value = false;
      PlantMode.Value = ePlantMode.Winter;
      HasBoiler.Value = false;
      CascadeSys.Value = false;
      HybridSys.Value = false;
      HpSys.Value = false;
      HpCascadeSys.Value = false;
    }

    public void ExitTutorialMode()
    {
      m_tutorialMode = false;
      StartListeningDbEvents();
    }

    /// <summary>
    /// Reads the Plant record before any checks, so that lookup happens even when the DHW program
    /// is chosen.
    /// </summary>
    private eProgId _GetProgId(int zoneNumber, bool? dhwProgSupported)
    {
      Plant plant = Database.Value.Plants.Get(AppState.Value.CurrentGatewayId);

      // Only an explicit true selects DHW; null and false both fall through to the zone program.
      if (dhwProgSupported == true)
        return eProgId.Dhw;

      // Casts the zone number directly to the program id of its heating program.
      eProgId progId = (eProgId)zoneNumber;

      if (!plant.IsBsb)
      {
        // Non-BSB plants decide cooling from the plant-wide PlantMode.
        var plantData = Database.Value.PlantData.Get(AppState.Value.CurrentGatewayId);
        if (plantData.PlantMode.IsCooling())
          progId = progId.ToCoolingProg();
      }
      else
      {
        // BSB plants decide per zone; if the zone has no BsbZoneData record, the heating id is
        // kept.
        var bsbZoneData = Database.Value.BsbZoneData.TryGet(AppState.Value.CurrentGatewayId, zoneNumber);
        if (bsbZoneData != null && bsbZoneData.IsCoolingActive)
          progId = progId.ToCoolingProg();
      }

      return progId;
    }

    private static IEnumerable<eDataItemId> _DataItems(PlantFeatures features)
    {
      // Builds a set of the items the plant can request. The result keeps _HomeItems' order, and
      // the Where is evaluated lazily.
      HashSet<eDataItemId> set = Enumerable.ToHashSet(features.RequestableItems());
      bool filter(eDataItemId x)
      {
        return set.Contains(x);
      }

      var all_items = _HomeItems.Where(filter);
      return all_items;
    }

    private Tuple<DateTime, DaySlice> _CurrentTimeProgSlice(string gatewayId)
    {
      // Picks the cooling variant of the zone's program while the zone is cooling.
      var progId = IsCooling ? ((eProgId)ZoneNumber).ToCoolingProg() : (eProgId)ZoneNumber;
      TimeProg timeProg = Database.Value.TimeProgs.TryGet(gatewayId, (eProgId)progId);
      if (timeProg == null)
        return null;

      Plant plant = Database.Value.Plants.Get(gatewayId);
      DateTime now = plant.LocalTime(Clock.Value);
      Tuple<Range<DateTime>, DaySlice, int>[] slices = timeProg.WeeklyPlan.TimedSlices(now).ToArray();
      // First throws if no slice contains the plant's current local time.
      Tuple<Range<DateTime>, DaySlice, int> currTempSlice = slices.First(x => x.Item1.Contains(now));
      int currTemp = currTempSlice.Item2.TemperatureId;
      // Item3 is the current slice's index. Skipping index + 1 slices searches only the slices
      // after it, for the first one with a different TemperatureId. For example, if the current
      // slice is at index 2 with id T, the search begins at index 3.
      int nextTempIx = currTempSlice.Item3 + 1;
      Tuple<Range<DateTime>, DaySlice, int> nextTempSlice =
        slices.Skip(nextTempIx).FirstOrDefault(x => x.Item2.TemperatureId != currTemp);

      // Returns when the current temperature ends, paired with the current slice. Returns null
      // when there is no program or no later change of temperature.
      if (nextTempSlice != null)
        return new Tuple<DateTime, DaySlice>(nextTempSlice.Item1.LowerBound, currTempSlice.Item2);
      else
        return null;
    }

    private void _SetDesiredTempAndKnobValue(double value)
    {
      // While the knob is dirty, incoming values are ignored so they don't overwrite the user's
      // pending knob change.
      if (m_knobDirty)
        return;

      decimal dTemp = Convert.ToDecimal(value);
      DesiredTemp.Value = dTemp;
      KnobPercentage.Value = TemperatureToPercentage(dTemp);
      KnobValue.Value = dTemp;
    }

    private void _DeleteHoliday(object[] obj)
    {
      // Resets the holiday for the shown zone only.
      OperationQueue.Value.Enqueue(new ResetHolidayAsyncOperation(EnumerableEx.Enumerate(AppState.Value.TakeSnapshot(m_zoneNum))));
    }

    private void _DeleteDeroga(object[] obj)
    {
      var zoneData = Database.Value.ZoneData.Get(AppState.Value.CurrentGatewayId, m_zoneNum);
      // Disables the deroga on the fetched zone data, then sends that deroga object with the
      // operation.
      zoneData.Deroga.Enabled = false;
      OperationQueue.Value.Enqueue(new SetDerogaAsyncOperation(AppState.Value.TakeSnapshot(m_zoneNum), zoneData.Deroga));
    }

    private void _SetZoneProgram(object[] obj)
    {
      // The three mode commands share one pattern: they show the confirmation if one was passed,
      // with a cancel that does nothing, and otherwise enqueue at once.
      void onConfirm()
      {
        OperationQueue.Value.Enqueue(new SetZoneProgramAsyncOperation(AppState.Value.TakeSnapshot(m_zoneNum)));
      }

      IConfirmMessage confMessage = obj.OfType<IConfirmMessage>().FirstOrDefault();
      if (confMessage != null)
      {
        confMessage.Show(onConfirm, () => { });
      }
      else
      {
        onConfirm();
      }
    }

    private void _SetZoneManual(object[] obj)
    {
      Action onConfirm = () => OperationQueue.Value.Enqueue(new SetZoneManualAsyncOperation(AppState.Value.TakeSnapshot(m_zoneNum)));
      IConfirmMessage confMessage = obj.OfType<IConfirmMessage>().FirstOrDefault();
      if (confMessage != null)
      {
        confMessage.Show(onConfirm, () => { });
      }
      else
      {
        onConfirm();
      }
    }

    private void _SetZoneOff(object[] obj)
    {
      Action onConfirm = () => OperationQueue.Value.Enqueue(new SetZoneOffAsyncOperation(AppState.Value.TakeSnapshot(m_zoneNum)));
      IConfirmMessage confMessage = obj.OfType<IConfirmMessage>().FirstOrDefault();
      if (confMessage != null)
      {
        confMessage.Show(onConfirm, () => { });
      }
      else
      {
        onConfirm();
      }
    }

    private void _SetTempByPercentage(double percentage)
    {
      Check.That<PreCondition>().WithId("191002184811")
            .IsTrue(percentage >= 0 && percentage <= 1);

      // Without a temperature range nothing changes, and the precondition is still checked first.
      if (RangeTemp.Value == null) 
        return;

      // The strategy's result is clamped to the range before it is snapped to StepTemp.
      double temp = m_percToTempStrategy.ToTemp(percentage, this);
      double min = Convert.ToDouble(RangeTemp.Value.LowerBound);
      double max = Convert.ToDouble(RangeTemp.Value.UpperBound);
      if (temp < min) temp = min;
      if (temp > max) temp = max;
      double step = Convert.ToDouble(StepTemp.Value);
      var intTemp = (int)temp;
      var decTemp = temp - intTemp;
      // Snapping works on the fraction above the truncated integer part. With a step of 0.5: 21.1
      // gives 21, 21.3 gives 21.5, and 21.8 gives 22.
      if (decTemp > 0)
      {
        if (decTemp < step / 2)
          temp = intTemp;
        else if (decTemp > step * 1.5)
          temp = intTemp + 2 * step;
        else
          temp = intTemp + step;
      }
      else
      {
        // This branch runs for whole numbers, where the fraction is 0, and for negative values,
        // because the cast truncates toward zero. With a step of 0.5, -3.4 has a fraction of -0.4,
        // whose absolute value exceeds 0.25, so the result is -3.5.
        if (Math.Abs(decTemp) > step / 2)
          temp = intTemp - step;
        else
          temp = intTemp;
      }

      decimal dTemp = Convert.ToDecimal(temp);
      // A value equal to the desired temperature leaves the knob and the dirty flag untouched.
      if (dTemp == DesiredTemp)
        return;

      decimal knobPerc = TemperatureToPercentage(Convert.ToDecimal(temp));
      KnobPercentage.Value = knobPerc;
      decimal decValue = Convert.ToDecimal(temp);
      KnobValue.Value = decValue;
      // Passes the new value to the knob event suppressor. The dirty flag set next blocks later
      // updates from _SetDesiredTempAndKnobValue.
      m_knobEventSuppressor.NotifyEvent(Null.Instance, decValue);
      m_knobDirty = true;
    }

    private void _CloseRemoteControlActiveNotification(object[] obj)
    {
      // Saves the default preferences with remote-control requests hidden permanently.
      var preference = Database.Value.Preferences.GetDefault();
      preference.NeverShowRemoteControlRequests = true;
      Database.Value.Preferences.AddOrUpdate(preference);
    }

    public decimal TemperatureToPercentage(decimal value)
    {
      // Returns 0 when there is no range, when the value is below the lower bound, or when it
      // equals the lower bound. Returns 1 above the upper bound. For a range of 10–30, 5 gives 0,
      // 35 gives 1, and 20 is passed to the strategy.
      if (RangeTemp.Value == null)
        return 0;

      if (value < RangeTemp.Value.LowerBound)
        return 0;

      if (value > RangeTemp.Value.UpperBound)
        return 1;

      if (value - RangeTemp.Value.LowerBound == 0)
        return 0;

      return Convert.ToDecimal(m_percToTempStrategy.ToPerc(Convert.ToDouble(value), this));
    }

    /// <summary>
    /// A reload of the home data of the zone shown, asked by the user.
    /// </summary>
    private AsyncOperationBase ReloadDataOperation
    {
      get
      {
        return new ReloadHomeDataAsyncOperation(AppState.Value.TakeSnapshot(m_zoneNum));
      }
    }

    /// <summary>
    /// The quotas of the program's day that holds the given time, from that time of day on.
    /// </summary>
    private IEnumerable<WeeklyProgViewModel.Quota> GetQuotas(TimeProg timeProg, eProgId progId, DateTime from)
    {
      // Uses the day of the week of from to choose the daily plan.
      DailyPlan dailyPlan = timeProg.WeeklyPlan[from.DayOfWeek];
      WeeklyProgViewModel.Timebar timebar;
      if (timeProg.WeeklyPlan.Mode == eTimeProgMode.ComfortOrReduced)
      {
        // Comfort/reduced programs take their temperatures from zone m_first_zoneNum rather than
        // m_zoneNum. GetOrDefault is used for that lookup.
        ZoneData zoneData = Database.Value.ZoneData.GetOrDefault(timeProg.GatewayId, m_first_zoneNum);
        timebar = WeeklyProgViewModel.TimebarConverter.FromDailyPlan(dailyPlan, Convert.ToDecimal(zoneData.ComfortTemp.Value), Convert.ToDecimal(zoneData.EconomyTemp.Value));
      }
      else
      {
        timebar = WeeklyProgViewModel.TimebarConverter.FromDailyPlan(dailyPlan, MeasurementSystem.Value);
      }
      // Keeps the quotas starting at or after from's time of day.
      return timebar.Where(x => x.TimeOfDay >= from.TimeOfDay);
    }

    #region Compute data items

    /// <summary>
    /// The full, fixed-order list of items the home screen can use. _DataItems removes those that
    /// the plant's features can't request.
    /// </summary>
    private static IEnumerable<eDataItemId> _HomeItems
    {
      get
      {
        yield return eDataItemId.EvoTouchConnected;
        yield return eDataItemId.PlantFeature;
        yield return eDataItemId.PlantMode;
        yield return eDataItemId.PlantStatus;
        yield return eDataItemId.PlantOnOff;
        yield return eDataItemId.CascadeSys;
        yield return eDataItemId.HybridSys;
        yield return eDataItemId.HpSys;
        yield return eDataItemId.HpCascadeSys;
        yield return eDataItemId.EvoHybridActive;
        yield return eDataItemId.WaterTemp;
        yield return eDataItemId.FlameModSt;
        yield return eDataItemId.OutTemp;
        yield return eDataItemId.BoilerReq;
        yield return eDataItemId.CommunicationStatus;
        yield return eDataItemId.HeatingPumpOn;
        yield return eDataItemId.FlameOn;
        yield return eDataItemId.PowerFract1;
        yield return eDataItemId.AntileakActive;

        yield return eDataItemId.TimeProgAcsW;

        yield return eDataItemId.UIPresent;
        yield return eDataItemId.InErrStatus;
        yield return eDataItemId.Error;

        yield return eDataItemId.BsbZoneClimatic;
        yield return eDataItemId.BsbContextualizedError;

        yield return eDataItemId.MaintenanceRecords;

        yield return eDataItemId.ErrCnt;
        yield return eDataItemId.ErrList;
      }
    }
    #endregion
  }
}
