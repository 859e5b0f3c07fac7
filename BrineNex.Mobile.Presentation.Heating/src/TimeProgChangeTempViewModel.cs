/*
 * View model for editing the comfort and reduced temperatures of one time program, either domestic
 * hot water or a heating or cooling zone. Refresh reads plant, feature and zone or hot-water data
 * from the local database to fill the values, their ranges and the slider step, and it is skipped
 * while any value is dirty so user edits are not overwritten. Database changes to the program's
 * items go through an event suppressor, and its Survived event calls Refresh. Save enqueues a
 * write operation chosen by program kind and plant features, while Reload enqueues a reload
 * operation and waits for it. _Items picks the data item ids used by both the expiry check and the
 * reload.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Presentation.Infrastructure;

namespace BrineNex.Mobile.Presentation.Heating
{
    public class TimeProgChangeTempViewModel : SliderAdapterModelBase
    {
        /// <summary>
        /// Program being edited; it decides between the hot-water and zone paths everywhere.
        /// </summary>
        protected readonly eProgId m_progId;


        /// <summary>
        /// Zone number taken from the program id, or the default when the id carries no zone;
        /// zone-scoped lookups and event filtering compare against it.
        /// </summary>
        private readonly int m_zone;
        /// <summary>
        /// Set to true only for the duration of Refresh by the disposable action there.
        /// </summary>
        private bool m_refreshing;
        public override ObservableProperty<bool> IsLoading { get; protected set; }
        public override ObservablePropertyEx<decimal> Comfort { get; protected set; }
        public override ObservablePropertyEx<decimal> Reduced { get; protected set; }
        public override ObservablePropertyEx<decimal> Manual { get; protected set; }
        public override ObservableProperty<Range<decimal>> ComfortRange { get; protected set; }
        public override ObservableProperty<Range<decimal>> ReducedRange { get; protected set; }
        public override ObservableProperty<Range<decimal>> ManualRange { get; protected set; }
        public ObservableProperty<decimal> Step { get; protected set; }
        public override ObservableProperty<bool> IsAnyTemperatureDirty { get; protected set; }
        public override IMvvmCommand Save { get; protected set; }
        public override IMvvmCommand Cancel { get; protected set; }
        public override IMvvmCommand Reload { get; protected set; }
        public IMvvmCommand RoundComfort { get; protected set; }
        public IMvvmCommand RoundReduced { get; protected set; }
        public readonly Injectable<Core.Services.IDataItemService> DataItemService = new Injectable<Core.Services.IDataItemService>();
        public readonly Injectable<Core.Configuration.IAppSettings> AppSettings = new Injectable<Core.Configuration.IAppSettings>();
        public readonly Injectable<Core.AppState> AppState = new Injectable<Core.AppState>();
        public readonly Injectable<ISlpDhwTextProvider> TextProvider = new Injectable<ISlpDhwTextProvider>();
        /// <summary>
        /// Relevant database events are sent here instead of refreshing directly; its Survived
        /// event is handled by _Handle_DbEventSuppressor_Survived.
        /// </summary>
        private readonly RepeatedEventSuppressor<Null, EventArgs> m_dbEventSuppressor = new RepeatedEventSuppressor<Null, EventArgs>(500);

        /// <summary>
        /// Requires a valid program id. The manual temperature is not used by this view model, so
        /// it is given an empty range and hidden.
        /// </summary>
        internal TimeProgChangeTempViewModel(eProgId progId)
        {
            Check.That<PreCondition>().WithId("191022142454").IsTrue(progId.IsValid());
            m_progId = progId;
            m_zone = ProgIdHelper.Zone(m_progId).ValueOrDefault();

            ManualRange.Value = Range<decimal>.Empty;
            Manual.Value = Range<decimal>.Empty.LowerBound;
            Manual.IsVisible.Value = false;

            m_dbEventSuppressor.Survived += _Handle_DbEventSuppressor_Survived;

            // IsAnyTemperatureDirty is recomputed whenever any of the three dirty flags changes,
            // and Evaluate sets its initial value.
            this.Compute(m => m.IsAnyTemperatureDirty)
                .DependsOn(m => m.Manual.IsDirty)
                .DependsOn(m => m.Comfort.IsDirty)
                .DependsOn(m => m.Reduced.IsDirty)
                .Apply(m => m.Manual.IsDirty || m.Comfort.IsDirty || m.Reduced.IsDirty)
                .Evaluate();

            // All commands are always enabled; _Reload guards against overlapping runs itself.
            this.Command(x => x.Save).AlwaysEnabled()
                .Execute(_Save);

            this.Command(x => x.Cancel).AlwaysEnabled()
                .Execute(_Cancel);

            this.Command(x => x.Reload).AlwaysEnabled()
                .Execute(_Reload);

            this.Command(x => x.RoundComfort).AlwaysEnabled()
                .Execute(_RoundComfort);

            this.Command(x => x.RoundReduced).AlwaysEnabled()
                .Execute(_RoundReduced);
        }

        /// <summary>
        /// Starts a reload when the cached items are expired. It does nothing without a current
        /// gateway id, including a blank or whitespace one, or while a load is already in progress.
        /// </summary>
        public override void StartListeningDbEvents()
        {
            base.StartListeningDbEvents();

            var currentGatewayId = AppState.@_.CurrentGatewayId;

            if (currentGatewayId.IsNullOrBlank(trim: true)) { return; }

            if (IsLoading) { return; }

            var features = Database.@_.PlantFeatures.Get(currentGatewayId);

            // Only items of this view model's zone are checked, under the slow expiration policy,
            // for the ids chosen by _Items.
            var isExpired = DataItemService.@_.AnyItemExpired(currentGatewayId, _Items(features),
                zones => zones.Where(x => x.ZoneNumber == m_zone),
                Core.Services.CachePolicies.CacheExpirationPolicy.Slow);

            // IsLoading stays true until _Reload finishes, which is what lets that reload run
            // without marking the Reload command as running.
            IsLoading.Value = isExpired;

            if (isExpired)
            {
                Reload.Execute();
            }
        }

        /// <summary>
        /// Values are reloaded from the database only when the user has no pending edits.
        /// </summary>
        public override void Refresh()
        {
            if (IsAnyTemperatureDirty) { return; }

            using (DisposableAction.Create(() => { m_refreshing = true; }, () => { m_refreshing = false; }))
            {
                var gatewayId = AppState.@_.CurrentGatewayId;
                var plant = Database.@_.Plants.Get(gatewayId);
                var features = Database.@_.PlantFeatures.Get(gatewayId);

                _RefreshGalevo(features, plant);
            }
        }

        /// <summary>
        /// Fills ranges, values and step from the database. Values are written and their dirty
        /// flags reset only when nothing is dirty, while ranges and step are always updated.
        /// </summary>
        protected virtual void _RefreshGalevo(PlantFeatures features, Plant plant)
        {
            if (m_progId == eProgId.Dhw)
            {
                var plantData = Database.@_.PlantData.Get(plant.GatewayId);

                Reduced.IsVisible.Value = true;

                var range = AppSettings.@_.DhwTempRange;
                // Each range is the variable's own range intersected with the configured hot-water
                // range, empty if they do not overlap.
                ComfortRange.Value = NumericVariableHelper.Range(plantData.DhwTimeProgComfortTemp).IntersectOrEmpty(range).ToDecimal();
                ReducedRange.Value = NumericVariableHelper.Range(plantData.DhwTimeProgEconomyTemp).IntersectOrEmpty(range).ToDecimal();

                if (!IsAnyTemperatureDirty)
                {
                    Comfort.Value = Convert.ToDecimal(NumericVariableHelper.ApproximateIfRequired(plantData.DhwTimeProgComfortTemp, plant).Value);
                    Comfort.ResetDirty();
                    Reduced.Value = Convert.ToDecimal(NumericVariableHelper.ApproximateIfRequired(plantData.DhwTimeProgEconomyTemp, plant).Value);
                    Reduced.ResetDirty();
                }

                // Step falls back to 1 when the comfort variable is not defined.
                Step.Value = NumericVariableHelper.IsDefined(plantData.DhwTimeProgComfortTemp)
                    ? Convert.ToDecimal(plantData.DhwTimeProgComfortTemp.Step)
                    : 1m;
            }
            else
            {
                var zoneData = Database.@_.ZoneData.Get(plant.GatewayId, m_zone);
                var chTempRange = AppSettings.@_.ChTempRange;

                // Cooling programs on plants with separate heating and cooling setpoints read
                // dedicated data items instead of the zone's comfort and economy temperatures.
                var isDistinctCoolingProg = ProgIdHelper.IsCoolingProg(m_progId) && features.HasDistinctHeatCoolSetpoints;
                DataItem comfortCoolingItem = null, economyCoolingItem = null;

                if (isDistinctCoolingProg)
                {
                    // TryGet can give null here, so the later value and step reads fall back to 0.
                    comfortCoolingItem = Database.@_.DataItems.TryGet(plant.GatewayId, m_zone, eDataItemId.ChSetpointTimeProgCoolingConfort);
                    economyCoolingItem = Database.@_.DataItems.TryGet(plant.GatewayId, m_zone, eDataItemId.ChSetpointTimeProgCoolingEconomy);

                    ComfortRange.Value = DataItemHelper.Range(comfortCoolingItem);
                    ReducedRange.Value = DataItemHelper.Range(economyCoolingItem);
                }
                else
                {
                    ComfortRange.Value = NumericVariableHelper.Range(zoneData.ComfortTemp).IntersectOrEmpty(chTempRange).ToDecimal();
                    ReducedRange.Value = NumericVariableHelper.Range(zoneData.EconomyTemp).IntersectOrEmpty(chTempRange).ToDecimal();
                }

                // On a cooling program without distinct setpoints, Reduced is left unchanged and
                // is hidden further down.
                if (!IsAnyTemperatureDirty)
                {
                    if (isDistinctCoolingProg)
                    {
                        Comfort.Value = comfortCoolingItem?.Value ?? 0m;
                        Reduced.Value = economyCoolingItem?.Value ?? 0m;
                    }
                    else
                    {
                        Comfort.Value = Convert.ToDecimal(NumericVariableHelper.ApproximateIfRequired(zoneData.ComfortTemp, plant).Value);

                        if (!ProgIdHelper.IsCoolingProg(m_progId))
                        {
                            Reduced.Value = Convert.ToDecimal(NumericVariableHelper.ApproximateIfRequired(zoneData.EconomyTemp, plant).Value);
                        }
                    }

                    Comfort.ResetDirty();
                    Reduced.ResetDirty();
                }

                // Step is the cooling comfort item's step, then the zone comfort variable's step,
                // else 0.5. A step of 0 makes Round return its input unchanged.
                if (isDistinctCoolingProg)
                {
                    Step.Value = comfortCoolingItem?.Step ?? 0m;
                }
                else if (NumericVariableHelper.IsDefined(zoneData.ComfortTemp))
                {
                    Step.Value = Convert.ToDecimal(zoneData.ComfortTemp.Step);
                }
                else
                {
                    Step.Value = 0.5m;
                }

                // Reduced is hidden only for cooling programs without distinct setpoints. For
                // example, a cooling program with distinct setpoints gives false | true, which is
                // true.
                Reduced.IsVisible.Value = !ProgIdHelper.IsCoolingProg(m_progId) | isDistinctCoolingProg;
            } 
        }

        /// <summary>
        /// Only DataItem entities affect this view model. Hot-water items are matched regardless of
        /// zone, and zone items must belong to m_zone.
        /// </summary>
        protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<SQLite.Repos.IEntity> e)
        {
            if (!(e.Value is DataItem item)) { return; }

            if (m_progId == eProgId.Dhw)
            {
                switch (item.ItemId)
                {
                    case eDataItemId.DhwTimeProgEconomyTemp:
                    case eDataItemId.DhwTimeProgComfortTemp:
                    case eDataItemId.DhwTimeProgEconomyTempMin:
                    case eDataItemId.DhwTimeProgComfortTempMin:
                    {
                        m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);

                        break;
                    }
                }
            }
            else
            {
                if (item.Zone != m_zone) { return; }

                switch (item.ItemId)
                {
                    case eDataItemId.ChTimeProgComfortTemp:
                    case eDataItemId.ChTimeProgEconomyTemp:
                    case eDataItemId.VirtChTimeProgComfortTemp:
                    case eDataItemId.VirtChTimeProgEconomyTemp:
                    case eDataItemId.ChSetpointTimeProgCoolingConfort:
                    case eDataItemId.ChSetpointTimeProgCoolingEconomy:
                    {
                        m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The dirty state is checked again here because the user may have started editing after
        /// the event was queued.
        /// </summary>
        private void _Handle_DbEventSuppressor_Survived(object sender, SurvivedEventArgs<Null, EventArgs> e)
        {
            if (IsAnyTemperatureDirty) { return; }

            Refresh();
        }

        /// <summary>
        /// Runs either from the Reload command or from StartListeningDbEvents. A user-started
        /// reload is skipped if one is already running.
        /// </summary>
        private async void _Reload(object[] obj)
        {
            if (!IsLoading && Reload.Running) { return; }

            // When started from StartListeningDbEvents, IsLoading is true, so Running stays false
            // and the operation receives false as its last argument.
            Reload.Running.Value = !IsLoading;

            var appStateSnapshot = AppState.@_.TakeSnapshot(m_zone);

            AsyncOperationBase reloadOperation;
            // Plants flagged as BSB use an operation that takes the program id. Others use one
            // that takes the item ids from _Items. Both use the always-expired policy so the data
            // is fetched again.
            if (Database.@_.Plants.Get(AppState.@_.CurrentGatewayId).IsBsb)
            {
                reloadOperation = new ReloadBsbTimeProgTempAsyncOperation(appStateSnapshot, Core.Services.CachePolicies.CacheExpirationPolicy.AlwaysExpired, m_progId, !IsLoading);
            }
            else
            {
                var features = Database.@_.PlantFeatures.Get(appStateSnapshot.CurrentGatewayId);
                reloadOperation = new ReloadTimeProgTempAsyncOperation(appStateSnapshot, Core.Services.CachePolicies.CacheExpirationPolicy.AlwaysExpired, _Items(features), !IsLoading);
            }

            OperationQueue.@_.Enqueue(reloadOperation);

            await _Await(reloadOperation);

            // Both flags are cleared once the operation completes, ending whichever kind of load
            // was running.
            Reload.Running.Value = false;
            IsLoading.Value = false;
        }
        
        /// <summary>
        /// For example, a cooling program on a plant with virtual zones and distinct setpoints
        /// skips the first branch and yields the two cooling setpoint items.
        /// </summary>
        private IEnumerable<eDataItemId> _Items(PlantFeatures features)
        {
            if (m_progId == eProgId.Dhw)
            {
                yield return eDataItemId.DhwTimeProgComfortTemp;
                yield return eDataItemId.DhwTimeProgEconomyTemp;
            }
            else
            {
                // Distinct cooling setpoints take precedence over virtual zones here, as in _Save,
                // which checks distinct cooling first.
                if (features.HasVirtualZones && !(features.HasDistinctHeatCoolSetpoints && ProgIdHelper.IsCoolingProg(m_progId)))
                {
                    yield return eDataItemId.VirtChTimeProgComfortTemp;
                    yield return eDataItemId.VirtChTimeProgEconomyTemp;
                }
                else if (features.HasDistinctHeatCoolSetpoints)
                {
                    if (ProgIdHelper.IsCoolingProg(m_progId))
                    {
                        yield return eDataItemId.ChSetpointTimeProgCoolingConfort;
                        yield return eDataItemId.ChSetpointTimeProgCoolingEconomy;
                    }
                    else
                    {
                        yield return eDataItemId.ChTimeProgComfortTemp;
                        yield return eDataItemId.ChTimeProgEconomyTemp;
                    }
                }
                else
                {
                    yield return eDataItemId.ChTimeProgComfortTemp;
                    yield return eDataItemId.ChTimeProgEconomyTemp;
                }
            }
        }

        /// <summary>
        /// Clears the dirty flags first because Refresh returns early while anything is dirty. The
        /// database values then replace the edits.
        /// </summary>
        private void _Cancel(object[] obj)
        {
            Manual.IsDirty.Value = false;
            Comfort.IsDirty.Value = false;
            Reduced.IsDirty.Value = false;

            Refresh();
        }

        /// <summary>
        /// Takes a snapshot of the app state for the current zone and enqueues one write operation.
        /// It does not wait for that write to finish.
        /// </summary>
        protected virtual void _Save(object[] obj)
        {
            var firstAppStateSnapshot = AppState.@_.TakeSnapshot(m_zone);

            if (m_progId == eProgId.Dhw)
            {
                OperationQueue.@_.Enqueue(
                    new SetDhwTemperatureAsyncOperation(
                        firstAppStateSnapshot,
                        SetDhwTemperatureAsyncOperation.eTempKind.TimeProg,
                        Comfort.Value,
                        Reduced.Value
                    )
                );
            }
            else
            {
                // The reduced temperature is sent only when it is shown. For cooling programs
                // without distinct setpoints it stays null.
                decimal? reducedTemp = null;

                if (Reduced.IsVisible)
                {
                    reducedTemp = Reduced.Value;
                }

                // Distinct cooling setpoints are checked before virtual zones, matching the
                // precedence in _Items.
                var features = Database.@_.PlantFeatures.GetOrDefault(firstAppStateSnapshot.CurrentGatewayId);

                if (features.HasDistinctHeatCoolSetpoints && ProgIdHelper.IsCoolingProg(m_progId))
                {
                    OperationQueue.@_.Enqueue(
                        new SetDistCoolingChTemperatureAsyncOperation(firstAppStateSnapshot, Comfort.Value, reducedTemp, null));
                }
                else if (features.HasVirtualZones)
                {
                    OperationQueue.@_.Enqueue(
                        new SetVirtChTemperatureAsyncOperation(firstAppStateSnapshot, Comfort.Value, reducedTemp, null));
                }
                else
                {
                    OperationQueue.@_.Enqueue(
                        new SetChTemperatureAsyncOperation(firstAppStateSnapshot, Comfort.Value, reducedTemp, null));
                }
            }

            // Dirty flags are cleared right after enqueueing, so later database events can refresh
            // the shown values again.
            Manual.IsDirty.Value = false;
            Comfort.IsDirty.Value = false;
            Reduced.IsDirty.Value = false;
        }

        private void _RoundReduced(object[] obj)
        {
            _Round(Reduced);
        }

        private void _RoundComfort(object[] obj)
        {
            _Round(Comfort);
        }

        private void _Round(ObservableProperty<decimal> observable)
        {
            observable.Value = Round(observable.Value);
        }

        /// <summary>
        /// Works in tenths: the value and step are scaled by 10 and truncated to integers, so
        /// digits after the first decimal are dropped. For example, 21.3 with step 0.5 gives value
        /// 213, step 5, half 2 and remainder 3. Since 3 &gt; 2 the result is 215, or 21.5, while
        /// 21.2 rounds down to 21.0.
        /// </summary>
        public decimal Round(decimal dec)
        {
            var value = (int)(dec * 10m);
            var step = (int)(Step.Value * 10m);

            // A step below 0.1, such as 0.05, also truncates to 0 here.
            if (step == 0) { return dec; } // Cannot round

            var half = step / 2;
            var reminder = value % step;

            if (reminder != 0)
            {
                var baseValue = value - reminder;

                // A remainder exactly equal to half rounds down, because the comparison is strict.
                if (reminder > half)
                {
                    value = baseValue + step;
                }
                else
                {
                    value = baseValue;
                }
            }

            return Convert.ToDecimal(value) / 10m;
        }
    }
}
