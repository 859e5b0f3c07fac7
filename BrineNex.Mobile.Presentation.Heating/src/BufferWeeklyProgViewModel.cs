/*
 * Adapts the weekly time-program view model to buffer programs. Saving snapshots the app state for
 * the zone and queues an asynchronous operation that carries the current time program. Refreshing
 * reads plant data and features from the local database, sets the capability flags, and rebuilds
 * one timebar per day from the weekly plan. A refresh is ignored while there are unsaved edits,
 * unless only the comfort or reduced temperature changed.
 */
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using System;
using System.Collections.Generic;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Presentation.Heating
{
    public class BufferWeeklyProgViewModel
        : WeeklyProgViewModel
    {
        public BufferWeeklyProgViewModel(eProgId progId, bool isScenarioPreview = false)
            : base(progId, isScenarioPreview)
        {
            // Only buffer program ids pass this assertion.
            Check.That<Assertion>().WithId("210302103930").IsTrue(ProgIdHelper.IsBufferProg(progId));
        }

        protected override void _Save(Object[] obj)
        {
            AppStateSnapshot snapshot = AppState.@_.TakeSnapshot(m_zone);
            TimeProg timeProg = TimeProg();
            OperationQueue.@_.Enqueue(new SetBufferTimeProgAsyncOperation(snapshot, timeProg));
            // The dirty flag is cleared as soon as the operation is queued, not when it completes.
            IsDirty.Value = false;
        }

        protected override void _RefreshGalevo(Plant plant, TimeProg timeProg, eRefreshReason reason)
        {
            // Requires a non-null time program, a ProgId of Extra1 or Extra2, and a defined
            // refresh reason.
            Check.That<PreCondition>().WithId("191019174714").IsNotNull(timeProg).WithId("210304103716").IsTrue(ProgId == eProgId.Extra1 || ProgId == eProgId.Extra2).WithId("191019181148").IsTrue(EnumUtils.IsValid(reason));

            // A dirty view keeps the user's edits. Temperature changes still get through so the
            // bars can show the new values.
            if (IsDirty && reason != eRefreshReason.ComfortOrReducedTempChanged)
                return;

            string gatewayId = AppState.@_.TakeSnapshot(0).CurrentGatewayId;
            PlantData plantData = Database.@_.PlantData.Get(gatewayId);
            PlantFeatures plantFeatures = Database.@_.PlantFeatures.Get(AppState.@_.CurrentGatewayId);
            // Reduced temperature is offered when the plant has an Em20 or is a heat-pump cascade.
            HasReducedTemp = plantFeatures.HasEm20 || plantFeatures.IsHpCascadeSystem;
            CanSwitchTimeProg.Value = Entities.PlantModeHelper.IsCoolingSupported(plantData.PlantMode);
            IsCooling.Value = ProgIdHelper.IsCoolingProg(this.ProgId);
            IsComfortOrReducedMode.Value = timeProg.WeeklyPlan.Mode == eTimeProgMode.ComfortOrReduced;
            global::BrineNex.Common.TimeProg.WeeklyPlan plan = timeProg.WeeklyPlan;
            CanChangeTemperatures.Value = plan.Mode == eTimeProgMode.ComfortOrReduced;

            if (plan.Mode == eTimeProgMode.ComfortOrReduced)
            {
                // Heating programs read the yellow and green items, and every other program reads
                // the pink and celeste ones.
                eDataItemId comfortTempId = ProgIdHelper.IsHeatingProg(this.ProgId) ? eDataItemId.UI_ROOM_TEMP_COMFORT_YELLOW : eDataItemId.UI_ROOM_TEMP_COMFORT_PINK;
                eDataItemId reducedTempId = ProgIdHelper.IsHeatingProg(this.ProgId) ? eDataItemId.UI_ROOM_TEMP_REDUCED_GREEN : eDataItemId.UI_ROOM_TEMP_REDUCED_CELESTE;
                DataItem comfortTemp = Database.@_.DataItems.TryGet(timeProg.GatewayId, 0, comfortTempId);
                DataItem reducedTemp = Database.@_.DataItems.TryGet(timeProg.GatewayId, 0, reducedTempId);
                // A data item that is not found gives a temperature of zero.
                ComfortTemp.Value = comfortTemp?.Value ?? decimal.Zero;
                ReducedTemp.Value = reducedTemp?.Value ?? decimal.Zero;
                foreach (KeyValuePair<DayOfWeek, ObservableProperty<Timebar>> keyValue in m_barMap)
                {
                    DayOfWeek day = keyValue.Key;
                    DailyPlan dailyPlan = plan[day];
                    ObservableProperty<Timebar> timebar = keyValue.Value;
                    // When only a temperature changed, the existing bar keeps its segments and
                    // just takes the new values, so unsaved edits stay. Any other reason rebuilds
                    // the bar from the stored daily plan.
                    if (reason == eRefreshReason.ComfortOrReducedTempChanged)
                    {
                        timebar.Value = timebar.Value.ChangeTemperature(ComfortTemp.Value, ReducedTemp.Value);
                    }
                    else
                    {
                        timebar.Value = WeeklyProgViewModel.TimebarConverter.FromDailyPlan(dailyPlan, ComfortTemp.Value, ReducedTemp.Value);
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<DayOfWeek, ObservableProperty<Timebar>> keyValue in m_barMap)
                {
                    DayOfWeek day = keyValue.Key;
                    DailyPlan dailyPlan = plan[day];
                    ObservableProperty<Timebar> timebar = keyValue.Value;
                    // Other modes build the bars from the plan and the measurement system, with no
                    // comfort or reduced values.
                    timebar.Value = WeeklyProgViewModel.TimebarConverter.FromDailyPlan(dailyPlan, timeProg.MeasurementSystem);
                }
            }
        }
    }
}
