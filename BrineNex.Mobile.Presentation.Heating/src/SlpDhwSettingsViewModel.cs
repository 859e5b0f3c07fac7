/*
 * Backs a settings screen: it loads the SlpDhw data items for the current gateway from the local
 * database into observable properties, lets the user edit temperatures, limits and modes, and
 * writes each edit back by enqueuing an operation on OperationQueue. Data comes in through
 * _Refresh, which runs from Refresh after database change events pass through m_dbEventSuppressor,
 * and from the cancel commands for single items. Edits go out through the Save commands, whose
 * completion callbacks clear IsDirty flags. IsDirty ties both paths together: _Refresh overwrites
 * an editable value only while it is not dirty, so unsaved edits survive background refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Presentation.Infrastructure;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Presentation.Heating
{
    public class SlpDhwSettingsViewModel : VwModelBase, ILoadableViewModel
    {
        /// <summary>
        /// Configured limits converted to decimal once in the constructor; _Refresh intersects each
        /// data item's own range with them, so the UI never offers values beyond what AppSettings
        /// allows.
        /// </summary>
        readonly Range<decimal> m_slpDhwTempRange;
        readonly Range<decimal> m_slpMinTempRange;
        readonly Range<decimal> m_slpMaxTempRange;

        /// <summary>
        /// Database change events for SlpDhw items are passed to this suppressor instead of
        /// refreshing directly; Refresh runs only when it raises Survived.
        /// </summary>
        readonly RepeatedEventSuppressor<Null, EventArgs> m_dbEventSuppressor = new RepeatedEventSuppressor<Null, EventArgs>(500);
        /// <summary>
        /// True when ComfortTemp was the last of the two temperatures to change, false when
        /// ReducedTemp was; _SaveTemp uses it to word its validation error about the field the user
        /// just touched.
        /// </summary>
        bool m_lastChangedIsComfort;

        public ObservablePropertyEx<decimal> ComfortTemp { get; protected set; }
        public ObservableProperty<bool> IsGreen { get; protected set; }
        public ObservablePropertyEx<Range<decimal>> ComfortTempRange { get; protected set; }
        public ObservablePropertyEx<Range<decimal>> ActualComfortTempRange { get; protected set; }
        public ObservablePropertyEx<decimal> ReducedTemp { get; protected set; }
        public ObservablePropertyEx<Range<decimal>> ReducedTempRange { get; protected set; }
        public ObservablePropertyEx<Range<decimal>> ActualReducedTempRange { get; protected set; }
        public ObservablePropertyEx<decimal> MeasuredTemp { get; protected set; }
        public ObservablePropertyEx<decimal> DesiredTemp { get; protected set; }
        public ObservablePropertyEx<decimal> GreenTemp { get; protected set; }
        public ObservablePropertyEx<decimal> MaxTemp { get; protected set; }
        public ObservablePropertyEx<Range<decimal>> MaxTempRange { get; protected set; }
        public ObservablePropertyEx<decimal> MinTemp { get; protected set; }
        public ObservablePropertyEx<Range<decimal>> MinTempRange { get; protected set; }
        public ObservablePropertyEx<bool> IsBoost { get; protected set; }
        public ObservablePropertyEx<bool> IsPreHeatingOn { get; protected set; }
        public ObservablePropertyEx<bool> IsAntilegionellaOn { get; protected set; }
        public ObservablePropertyEx<bool> IsProgram { get; protected set; }
        public ObservablePropertyEx<bool> IsManual { get; protected set; }
        public ObservablePropertyEx<bool> IsReduced { get; protected set; }
        public ObservablePropertyEx<bool> IsHcHpSupported { get; protected set; }
        public ObservablePropertyEx<int> SlpDhwOperativeMode { get; protected set; }
        public ObservablePropertyEx<int> SlpModeProgramOrManual { get; protected set; }

        public ObservableProperty<bool> IsLoading { get; protected set; }
        public ObservableProperty<bool> Done { get; protected set; }
        public ObservableProperty<bool> ReducedControl { get; protected set; }
        public ObservableProperty<CompareableList<int, string>> SlpDhwOperativeModeOptions { get; protected set; }
        public ObservableProperty<CompareableList<int, string>> SlpDhwOperativeModeFullOptions { get; protected set; }
        public ObservableProperty<CompareableList<int, string>> SlpModeProgramOrManualOptions { get; protected set; }
        public ObservableProperty<CompareableList<int, string>> SlpModeProgramOrManualFullOptions { get; protected set; }
        public ObservableProperty<eMeasurementSystem> MeasurementSystem { get; protected set; }
        public ObservableProperty<Range<decimal>> WideInclusiveRange { get; protected set; }

        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();
        public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();
        public readonly Injectable<ISlpDhwTextProvider> TextProvider = new Injectable<ISlpDhwTextProvider>();

        public IMvvmCommand SaveTemp { get; set; }
        public IMvvmCommand CancelTempChange { get; set; }
        public IMvvmCommand<decimal> SaveMaxTemp { get; set; }
        public IMvvmCommand CancelMaxTempChange { get; set; }
        public IMvvmCommand<decimal> SaveMinTemp { get; set; }
        public IMvvmCommand CancelMinTempChange { get; set; }
        public IMvvmCommand SaveOperMode { get; set; }
        public IMvvmCommand CancelOperModeChange { get; set; }
        public IMvvmCommand SaveProgramOrManual { get; set; }
        public IMvvmCommand CancelProgramOrManualChange { get; set; }
        public IMvvmCommand SaveBoost { get; set; }
        public IMvvmCommand SaveAntilegionella { get; set; }
        public IMvvmCommand Reload { get; set; }

        public SlpDhwSettingsViewModel() : base(false)
        {
            // Subscribed before any database events can arrive, so every surviving notification
            // ends in Refresh.
            m_dbEventSuppressor.Survived += _Handle_DbEventSuppressor_Survived;

            this.Command(c => c.SaveTemp).AlwaysEnabled().Execute(_SaveTemp);
            this.Command(c => c.CancelTempChange).AlwaysEnabled().Execute(_CancelTempChange);

            this.Command(c => c.SaveMaxTemp).AlwaysEnabled().Execute(_SaveMaxTemp);
            this.Command(c => c.CancelMaxTempChange).AlwaysEnabled().Execute(_CancelMaxTempChange);

            this.Command(c => c.SaveMinTemp).AlwaysEnabled().Execute(_SaveMinTemp);
            this.Command(c => c.CancelMinTempChange).AlwaysEnabled().Execute(_CancelMinTempChange);

            this.Command(c => c.SaveOperMode).AlwaysEnabled().Execute(_SaveOperMode);
            this.Command(c => c.CancelOperModeChange).AlwaysEnabled().Execute(_CancelOperModeChange);

            this.Command(c => c.SaveProgramOrManual).AlwaysEnabled().Execute(_SaveProgramOrManual);
            this.Command(c => c.CancelProgramOrManualChange).AlwaysEnabled().Execute(_CancelProgramOrManualChange);

            this.Command(c => c.Reload).AlwaysEnabled().Execute(_Reload);

            // Enabled only while the user has changed the toggle; _SaveBoost clears IsDirty on
            // success, which disables the command again.
            this.Command(x => x.SaveBoost)
                .DependsOn(x => x.IsBoost.IsDirty)
                .Enabled(x => x.IsBoost.IsDirty)
                .Execute(_SaveBoost);

            this.Command(x => x.SaveAntilegionella)
                .DependsOn(x => x.IsAntilegionellaOn.IsDirty)
                .Enabled(x => x.IsAntilegionellaOn.IsDirty)
                .Execute(_SaveAntilegionella);

            // The three mode flags are derived from one integer: 2 means manual, 1 program, 0
            // reduced. Evaluate computes them immediately so they hold a value before the first
            // refresh.
            this.Compute(x => x.IsManual)
                .DependsOn(x => x.SlpModeProgramOrManual)
                .Apply(x => x.SlpModeProgramOrManual.Value == 2).Evaluate();

            this.Compute(x => x.IsProgram)
                .DependsOn(x => x.SlpModeProgramOrManual)
                .Apply(x => x.SlpModeProgramOrManual.Value == 1).Evaluate();

            this.Compute(x => x.IsReduced)
                .DependsOn(x => x.SlpModeProgramOrManual)
                .Apply(x => x.SlpModeProgramOrManual.Value == 0).Evaluate();

            // IsGreen mirrors operative mode 0 and is recomputed whenever SlpDhwOperativeMode
            // changes.
            this.Compute(x => x.IsGreen)
               .DependsOn(x => x.SlpDhwOperativeMode)
               .Apply(x => x.SlpDhwOperativeMode.Value == 0).Evaluate();

            var measurementSystem = Database.Value.Plants.Get(AppState.Value.CurrentGatewayId).MeasurementSystem;

            // Bounds are converted to decimal so they can be intersected with the decimal ranges
            // of data items in _Refresh.
            var dhwTempRange = AppSettings.Value.DhwTempRange;
            var minTempRange = AppSettings.Value.DhwTempRange;
            var maxTempRange = AppSettings.Value.DhwTempRange;

            m_slpDhwTempRange = new Range<decimal>(Convert.ToDecimal(dhwTempRange.LowerBound), Convert.ToDecimal(dhwTempRange.UpperBound));
            m_slpMinTempRange = new Range<decimal>(Convert.ToDecimal(minTempRange.LowerBound), Convert.ToDecimal(minTempRange.UpperBound));
            m_slpMaxTempRange = new Range<decimal>(Convert.ToDecimal(maxTempRange.LowerBound), Convert.ToDecimal(maxTempRange.UpperBound));

            // Initial ranges come from configuration alone; _Refresh later narrows them to the
            // ranges reported by each item.
            ComfortTempRange.Value = m_slpDhwTempRange;
            ReducedTempRange.Value = m_slpDhwTempRange;
            MaxTempRange.Value = m_slpMaxTempRange;
            MinTempRange.Value = m_slpMinTempRange;

            // Each Changed handler records which temperature moved last, so the message chosen in
            // _SaveTemp refers to that field.
            ComfortTemp.Changed += (sender, args) => m_lastChangedIsComfort = true;
            ReducedTemp.Changed += (sender, args) => m_lastChangedIsComfort = false;
        }

        void _SaveAntilegionella(object[] obj) { 
            // The snapshot fixes the auth token and gateway at this moment, so a gateway switch
            // before the queued operation runs does not redirect the write.
            var appState = AppState.Value.TakeSnapshot();
            var dataItem = Database.Value.DataItems.Get(appState.CurrentGatewayId, 0, eDataItemId.SlpAntilegionellaOnOff);
            // The stored item is used as a template and only its value is replaced: 1 for on, 0
            // for off.
            var newItem = SetDataItem.New(dataItem, IsAntilegionellaOn.Value ? 1 : 0);
            OperationQueue.Value.Enqueue(new DelegateAsyncOperation<IResultInfo<Null>>(appState, "SlpSaveAntilegionella", op => DataItemService.Value.SetItems(appState.AuthToken, appState.CurrentGatewayId, newItem.Enumerate(), System.Threading.CancellationToken.None), false, true, true, true),
                op =>
                {
                    // IsDirty is cleared only on success, so after a failed write the command
                    // stays enabled and the user's toggle state is kept for a retry.
                    if (op.Result.Success)
                    {
                        IsAntilegionellaOn.IsDirty.Value = false;
                    }
                });
        }

        void _SaveBoost(object[] obj) {
            var appState = AppState.Value.TakeSnapshot();
            // Same pattern as _SaveAntilegionella: read the stored item, replace its value with 1
            // or 0, and send it through DataItemService.
            var dataItem = Database.Value.DataItems.Get(appState.CurrentGatewayId, 0, eDataItemId.SlpTemporaryBoostOnOff);
            var newItem = SetDataItem.New(dataItem, IsBoost.Value ? 1 : 0);
            OperationQueue.Value.Enqueue(new DelegateAsyncOperation<IResultInfo<Null>>(appState, "SlpSaveBoost", op => DataItemService.Value.SetItems(appState.AuthToken, appState.CurrentGatewayId, newItem.Enumerate(), System.Threading.CancellationToken.None), false, true, true, true),
               op =>
               {
                   if (op.Result.Success)
                   {
                       IsBoost.IsDirty.Value = false;
                   }
               });
        }

        void _SaveMinTemp(decimal minTemp)
        {
            // The decimal is truncated by the int cast, so 55.7 is sent as 55. The callback clears
            // IsDirty without checking the result, and Done is set at once, without waiting for
            // the operation.
            OperationQueue.Value.Enqueue(new SetSlpMinTemperatureAsyncOperation(AppState.Value.TakeSnapshot(), (int)minTemp), op => MinTemp.IsDirty.Value = false);
            Done.Value = true;
        }

        void _SaveMaxTemp(decimal maxTemp)
        {
            // Same as _SaveMinTemp: the value is truncated to int, Done is set immediately, and
            // the callback clears IsDirty without checking success.
            OperationQueue.Value.Enqueue(new SetSlpMaxTemperatureAsyncOperation(AppState.Value.TakeSnapshot(), (int)maxTemp), op => MaxTemp.IsDirty.Value = false);
            Done.Value = true;
        }

        void _SaveProgramOrManual(object[] obj)
        {
            // Shared completion handler; on failure the value stays dirty, so the next _Refresh
            // will not overwrite the user's selection.
            void OnCompleted(AsyncOperationBase op)
            {
                if (op.Result.Success)
                {
                    SlpModeProgramOrManual.IsDirty.Value = false;
                }
            }

            var appState = AppState.Value.TakeSnapshot();
            // Each selectable mode has its own operation type; any integer outside the three enum
            // cases throws instead of sending an unknown mode.
            switch ((eSlpManualOrProgram)SlpModeProgramOrManual.Value)
            {
                case eSlpManualOrProgram.Disabled:
                    OperationQueue.Value.Enqueue(new SetSlpModeReducedAsyncOperation(appState), OnCompleted);
                    break;
                case eSlpManualOrProgram.Program:
                    OperationQueue.Value.Enqueue(new SetSlpModeProgramAsyncOperation(appState), OnCompleted);
                    break;
                case eSlpManualOrProgram.Manual:
                    OperationQueue.Value.Enqueue(new SetSlpModeManualAsyncOperation(appState), OnCompleted);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        void _SaveOperMode(object[] obj)
        {
            // Clears IsDirty only after a successful write, leaving a failed selection protected
            // from the next refresh.
            void OnCompleted(AsyncOperationBase op)
            {
                if (op.Result.Success)
                {
                    SlpDhwOperativeMode.IsDirty.Value = false;
                }
            }

            var appState = AppState.Value.TakeSnapshot();
            // Each operative mode maps to its own operation; an integer outside the five handled
            // cases throws ArgumentOutOfRangeException.
            switch ((eSlpOperMode)SlpDhwOperativeMode.Value)
            {
                case eSlpOperMode.Green:
                    OperationQueue.Value.Enqueue(new SetSlpDhwGreenAsyncOperation(appState), OnCompleted);
                    break;
                case eSlpOperMode.Comfort:
                    OperationQueue.Value.Enqueue(new SetSlpDhwComfortAsyncOperation(appState), OnCompleted);
                    break;
                case eSlpOperMode.Fast:
                    OperationQueue.Value.Enqueue(new SetSlpDhwFastAsyncOperation(appState), OnCompleted);
                    break;
                case eSlpOperMode.IMemory:
                    OperationQueue.Value.Enqueue(new SetSlpDhwIMemoryAsyncOperation(appState), OnCompleted);
                    break;
                case eSlpOperMode.HcHp:
                    OperationQueue.Value.Enqueue(new SetSlpDhwHcHpAsyncOperation(appState), OnCompleted);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        async void _Reload(object[] obj)
        {
            // A reload started by the user is ignored while another is still running. While
            // IsLoading is true, the reload started from StartListeningDbEvents passes this check.
            if (IsLoading.Value == false && Reload.Running.Value)
            {
                return;
            }
            // Any unsaved edits are discarded so the freshly fetched values can replace them.
            ResetDirty();
            var appState = AppState.Value.TakeSnapshot();
            // The Running flag is set only for user-started reloads; during the initial load
            // IsLoading already drives the busy state.
            Reload.Running.Value = IsLoading.Value == false;
            // AlwaysExpired forces the operation to fetch every SlpDhw item again, even if cached
            // copies are still fresh.
            var op = new ReloadSlpDhwDataAsyncOperation(appState, CacheExpirationPolicy.AlwaysExpired, DataItemHelper.SlpDataItems(false), false);
            OperationQueue.Value.Enqueue(op);

            await _Await(op);
            Reload.Running.Value = false;
            IsLoading.Value = false;
            // Pulses every pulsable property except IsLoading, and the IEnumerable overload also
            // skips UserMessage, so bindings redraw without showing an old message again.
            _PulseObservable(ObservableProperties.OfType<IPulsable>().Where(x => x != IsLoading));
        }

        void _SaveTemp(object[] objects)
        {
            var tempComfort = ComfortTemp.Value;
            var tempReduced = ReducedTemp.Value;

            // In program mode the comfort temperature must not be below the reduced one; for
            // example comfort 45 and reduced 50 stops the save here, and nothing is queued.
            if (tempComfort < tempReduced && IsProgram.Value)
            {
                if (m_lastChangedIsComfort)
                {
                    ObservablePropertyHelper.Show(UserMessage, TextProvider.Value.MsgComfortTempMustBeHigherThanReducedTemp, UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Error, UtilsLite.Patterns.Mvvm.UserMessage.eStyle.Popup);
                }
                else
                {
                    ObservablePropertyHelper.Show(UserMessage, TextProvider.Value.MsgReducedTempMustBeLowerThanComfortTemp, UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Error, UtilsLite.Patterns.Mvvm.UserMessage.eStyle.Popup);
                }
                return;
            }

            var appState = AppState.Value.TakeSnapshot();

            // Green mode has an upper temperature, GreenTemp; the checks below collect edited
            // temperatures above it so the user can be told they apply outside green mode.
            var isGreen = SlpDhwOperativeMode.Value == (int)eSlpOperMode.Green;
            
            var tempsOutsideGreen = new List<string>();
            // Only dirty values are checked, so an unchanged temperature already above GreenTemp
            // produces no warning. Reduced is added first, so with both above GreenTemp the
            // message gets reduced then comfort.
            if (ReducedTemp.IsDirty.Value && isGreen && tempReduced > GreenTemp.Value) tempsOutsideGreen.Add(TemperatureFormatter.FormatTemperature(tempReduced));
            if (ComfortTemp.IsDirty.Value && isGreen && tempComfort > GreenTemp.Value) tempsOutsideGreen.Add(TemperatureFormatter.FormatTemperature(tempComfort));

            if (tempsOutsideGreen.Count > 0)
            {
                // Two collected values choose the two-placeholder text, one value the
                // single-placeholder text.
                var txt = tempsOutsideGreen.Count > 1 ? TextProvider.Value.MsgDoubleTempWillBeShownOutsideGreenMode : TextProvider.Value.MsgTempWillBeShownOutsideGreenMode;
                txt = tempsOutsideGreen.Count > 1 ? txt.FormatMe(tempsOutsideGreen[0], tempsOutsideGreen[1]) : txt.FormatMe(tempsOutsideGreen[0]);
                // Done is set only when the user confirms with OK; the write below is enqueued
                // either way.
                var confirm = new UserMessage(txt)
                    .WithIcon(UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Error)
                    .WithStyle(UtilsLite.Patterns.Mvvm.UserMessage.eStyle.Popup)
                    .WithOkAction(() => Done.Value = true);

                UserMessage.Value = confirm;
            }
            else
            {
                Done.Value = true;
            }

            // In manual mode only the comfort temperature is sent, with null for the reduced one,
            // and only ComfortTemp's IsDirty is cleared.
            if (IsManual.Value)
            {
                var operation = new SetSlpDhwTemperatureAsyncOperation(appState, (int)tempComfort, null);

                OperationQueue.Value.Enqueue(operation, op => ComfortTemp.IsDirty.Value = false);
            }
            else
            {
                // Both temperatures are truncated by the int cast, so 47.5 is sent as 47; the
                // callback clears both IsDirty flags without checking the result.
                var operation = new SetSlpDhwTemperatureAsyncOperation(appState, (int)tempComfort, (int)tempReduced);

                OperationQueue.Value.Enqueue(operation, op =>
                    {
                        ComfortTemp.IsDirty.Value = false;
                        ReducedTemp.IsDirty.Value = false;
                    });
            }
        }

        void _CancelOperModeChange(object[] obj)
        {
            // IsDirty must be cleared before _Refresh, because _Refresh overwrites a value only
            // when it is not dirty; in the other order the canceled value would stay on screen.
            SlpDhwOperativeMode.IsDirty.Value = false;
            var currentGatewayId = AppState.Value.CurrentGatewayId;
            _Refresh(currentGatewayId, eDataItemId.SlpDhwOperMode);
        }

        void _CancelProgramOrManualChange(object[] obj)
        {
            // Clearing IsDirty first lets _Refresh restore the stored value of this one item.
            SlpModeProgramOrManual.IsDirty.Value = false;
            var currentGatewayId = AppState.Value.CurrentGatewayId;
            _Refresh(currentGatewayId, eDataItemId.SlpDhwProgOrManual);
        }

        void _CancelMinTempChange(object[] obj)
        {
            // IsDirty is cleared first so that the single-item _Refresh can put the stored limit
            // back.
            MinTemp.IsDirty.Value = false;
            var currentGatewayId = AppState.Value.CurrentGatewayId;

            _Refresh(currentGatewayId, eDataItemId.SlpDhwTempMin);
        }

        void _CancelMaxTempChange(object[] obj)
        {
            // IsDirty is cleared first so that the single-item _Refresh can put the stored limit
            // back.
            MaxTemp.IsDirty.Value = false;
            var currentGatewayId = AppState.Value.CurrentGatewayId;

            _Refresh(currentGatewayId, eDataItemId.SlpDhwTempMax);
        }

        void _CancelTempChange(object[] objects)
        {
            ComfortTemp.IsDirty.Value = false;
            ReducedTemp.IsDirty.Value = false;
            var currentGatewayId = AppState.Value.CurrentGatewayId;

            // Only the two temperature items are reloaded; the pulse afterwards makes bindings
            // redraw even if the restored value equals the one already held.
            var filter = new[] { eDataItemId.SlpDhwComfortTemp, eDataItemId.SlpDhwEconomyTemp };
            _Refresh(currentGatewayId, filter);
            _PulseObservable(ComfortTemp, ReducedTemp);
        }

        void _PulseObservable(params IPulsable[] observabelProperties)
        {
            observabelProperties.Each(x => x.Pulse());
        }

        void _PulseObservable(IEnumerable<IPulsable> observabelProperties)
        {
            // UserMessage is skipped, so a message already shown is not raised again by a bulk
            // pulse.
            observabelProperties.Where(x => x != UserMessage).Each(x => x.Pulse());
        }

        /// <summary>
        /// Copies stored data items into the properties. With a null or empty itemsFilter every
        /// SlpDhw item is loaded; otherwise only the listed ids are.
        /// </summary>
        void _Refresh(string gatewayId, params eDataItemId[] itemsFilter)
        {
            var plant = Database.Value.Plants.Get(gatewayId);

            MeasurementSystem.Value = plant.MeasurementSystem;

            IEnumerable<eDataItemId> itemIds = DataItemHelper.SlpDataItems(false);
            if (itemsFilter.EmptyIfNull().Any())
            {
                itemIds = itemsFilter;
            }

            var plantFeatures = Database.Value.PlantFeatures.Get(gatewayId);
            ReducedControl.Value = plantFeatures.BmsActive.ValueOrDefault();

            // min and max start from the current limits, so a filtered refresh that omits the
            // limit items still bounds the comfort range by the values already shown.
            var items = Database.Value.DataItems.Where(gatewayId, itemIds);
            var min = MinTemp.Value;
            var max = MaxTemp.Value;

            // Items arrive in the order set by _SortedItems; later cases depend on values set by
            // earlier ones.
            foreach (var item in _SortedItems(items))
            {
                // Items in error, invalid or hidden are skipped entirely, so their properties keep
                // their previous value and visibility.
                if (item.IsError || item.IsInvalid || item.IsHidden)
                {
                    continue;
                }
                // Redundant with the query when a filter is given, but it keeps unrequested items
                // out if the database returns more than asked for.
                if (itemsFilter != null && itemsFilter.Contains(item.ItemId) == false)
                {
                    continue;
                }
                switch (item.ItemId)
                {
                    case eDataItemId.SlpDhwProgOrManual:
                        SlpModeProgramOrManual.Value = (int)item.Value;
                        SlpModeProgramOrManual.IsVisible.Value = true;
                        SlpModeProgramOrManualFullOptions.Value = new CompareableList<int, string>(item.OptionDictionary());
                        // The short option list drops key 0, the value that makes IsReduced true;
                        // the full list keeps every option for display.
                        SlpModeProgramOrManualOptions.Value = new CompareableList<int, string>(item.OptionDictionary().Where(x => x.Key != 0));
                        break;

                    case eDataItemId.SlpHcHpSupported:
                        IsHcHpSupported.Value = item.ValueAsBoolean();
                        break;

                    case eDataItemId.SlpMeasuredDhwTemp:
                        MeasuredTemp.Value = item.Value;
                        MeasuredTemp.IsVisible.Value = true;
                        break;

                    case eDataItemId.SlpDesiredDhwTemp:
                        DesiredTemp.Value = item.Value;
                        DesiredTemp.IsVisible.Value = true;
                        break;

                    case eDataItemId.SlpDhwComfortTemp:
                        // Only an unedited value is replaced, and ResetDirty(false) marks the
                        // programmatic assignment as not being a user edit.
                        if (ComfortTemp.IsDirty == false)
                        {
                            ComfortTemp.Value = item.Value;
                            ComfortTemp.ResetDirty(false);
                        }
                        ComfortTempRange.Value = item.Range();
                        // The usable range is the item's range narrowed by configuration and by
                        // the current limits. Example: item 10..70, configuration 20..65, min 35,
                        // max 60 gives 35..60.
                        ActualComfortTempRange.Value = item.Range().IntersectOrEmpty(m_slpDhwTempRange).IntersectOrEmpty(UtilsLite.Range.Create(min, max));
                        ComfortTemp.IsVisible.Value = true;
                        ComfortTemp.Label.Value = item.UnitLabel;
                        break;

                    case eDataItemId.SlpDhwEconomyTemp:
                        if (ReducedTemp.IsDirty == false)
                        {
                            ReducedTemp.Value = item.Value;
                            ReducedTemp.ResetDirty(false);
                        }
                        // Reduced temperature is shown only in program mode; IsProgram is already
                        // current because the mode item sorts first.
                        ReducedTemp.IsVisible.Value = IsProgram.Value;
                        ReducedTempRange.Value = item.Range();
                        ActualReducedTempRange.Value = item.Range().IntersectOrEmpty(m_slpDhwTempRange);
                        ReducedTemp.Label.Value = item.UnitLabel;
                        break;

                    case eDataItemId.SlpDhwGreenTemp:
                        GreenTemp.Value = item.Value;
                        break;

                    case eDataItemId.SlpDhwOperMode:
                        var options = item.OptionDictionary();
                        SlpDhwOperativeModeFullOptions.Value = new CompareableList<int, string>(options);
                        // Outside manual mode IMemory and HcHp are not offered, and HcHp is also
                        // dropped when unsupported. Example: options Green, Comfort, Fast, IMemory
                        // and HcHp in program mode leave Green, Comfort and Fast.
                        if (IsManual.Value == false)
                        {
                            options.Remove((int)eSlpOperMode.IMemory);
                            options.Remove((int)eSlpOperMode.HcHp);
                        }

                        if (IsHcHpSupported.Value == false)
                        {
                            options.Remove((int)eSlpOperMode.HcHp);
                        }
                        SlpDhwOperativeModeOptions.Value = new CompareableList<int, string>(options);
                        if (SlpDhwOperativeMode.IsDirty == false)
                        {
                            SlpDhwOperativeMode.Value = (int)item.Value;
                            SlpDhwOperativeMode.ResetDirty(false);
                        }

                        SlpDhwOperativeMode.IsVisible.Value = true;
                        break;

                    case eDataItemId.SlpTemporaryBoostOnOff:
                        IsBoost.Value = item.Value != 0;
                        IsBoost.IsVisible.Value = true;
                        break;

                    case eDataItemId.SlpAntilegionellaOnOff:
                        IsAntilegionellaOn.Value = item.Value != 0;
                        IsAntilegionellaOn.IsVisible.Value = true;
                        break;

                    case eDataItemId.SlpDhwTempMax:
                        MaxTempRange.Value = item.Range().IntersectOrEmpty(m_slpMaxTempRange);
                        MaxTemp.IsVisible.Value = true;
                        MaxTemp.Label.Value = item.UnitLabel;
                        if (MaxTemp.IsDirty == false)
                        {
                            MaxTemp.Value = item.Value;
                            MaxTemp.ResetDirty(false);
                        }
                        // Updates the local upper bound so a comfort item later in the same pass
                        // uses the freshly stored limit rather than a stale one.
                        max = item.Value;
                        break;

                    case eDataItemId.SlpDhwTempMin:
                        MinTempRange.Value = item.Range().IntersectOrEmpty(m_slpMinTempRange);
                        MinTemp.IsVisible.Value = true;
                        MinTemp.Label.Value = item.UnitLabel;
                        if (MinTemp.IsDirty == false)
                        {
                            MinTemp.Value = item.Value;
                            MinTemp.ResetDirty(false);
                        }
                        // Same as max: the comfort range computed later in this pass is bounded by
                        // this stored minimum.
                        min = item.Value;
                        break;

                    case eDataItemId.SlpPreheatingOnOff:
                        IsPreHeatingOn.Value = item.Value != 0;
                        IsPreHeatingOn.IsVisible.Value = true;
                        break;

                    default:
                        // Any item id without a case here throws, so every id in
                        // DataItemHelper.SlpDataItems needs a case.
                        throw new ArgumentOutOfRangeException();
                }
            }

            // One range spanning both temperature ranges, limited to configuration. Example:
            // comfort 40..65, reduced 10..40 and configuration 20..60 give 20..60.
            WideInclusiveRange.Value = ComfortTempRange.Value.Union(ReducedTempRange.Value).IntersectOrEmpty(m_slpDhwTempRange);
        }

        static IEnumerable<DataItem> _SortedItems(IEnumerable<DataItem> items)
        {
            // Weights order the dependencies of _Refresh: mode first, then HcHp support, then the
            // min and max limits, then the operative mode. Everything else comes after with equal
            // weight, and because OrderBy is stable it keeps its original order.
            int SortWeight(DataItem item)
            {
                switch (item.ItemId)
                {
                    case eDataItemId.SlpDhwProgOrManual:
                        return 0;
                    case eDataItemId.SlpHcHpSupported:
                        return 1;
                    case eDataItemId.SlpDhwTempMin:
                        return 2;
                    case eDataItemId.SlpDhwTempMax:
                        return 3;
                    case eDataItemId.SlpDhwOperMode:
                        return 4;
                    default:
                        return 50;
                }
            }

            return items.OrderBy(SortWeight);
        }

        public override void StartListeningDbEvents()
        {
            base.StartListeningDbEvents();

            // With no current gateway there is nothing to check or load.
            var appState = AppState.Value.TakeSnapshot();
            if (appState.HasCurrentGateway == false)
            {
                return;
            }
            var gatewayId = appState.CurrentGatewayId;
            // The Slow policy judges expiry of the cached SlpDhw items; if any has expired, the
            // screen shows loading and a full reload starts.
            var anyItemExpired = DataItemService.Value.AnyItemExpired(gatewayId, DataItemHelper.SlpDataItems(false), _ => Enumerable.Empty<Zone>(), CacheExpirationPolicy.Slow);

            IsLoading.Value = anyItemExpired;

            if (anyItemExpired)
            {
                // IsLoading is already true here, so _Reload's busy guard lets this call through
                // and it does not set Reload.Running.
                Reload.Execute();
            }
        }

        public override void Refresh()
        {
            var gatewayId = AppState.Value.CurrentGatewayId;
            if (gatewayId.IsNullOrBlank())
            {
                return;
            }
            // A null filter makes _Refresh load every SlpDhw item.
            _Refresh(gatewayId, null);
        }

        protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e)
        {
            var entity = e.Value;
            if (!(entity is DataItem dataItem))
                return;

            // Only changes to SlpDhw data items reach the suppressor; other entities and other
            // item ids never trigger a refresh.
            if (DataItemHelper.SlpDataItems(false).Any(x => x == dataItem.ItemId))
            {
                m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
            }
        }

        void _Handle_DbEventSuppressor_Survived(object sender, SurvivedEventArgs<Null, EventArgs> e)
        {
            // Performs a full refresh; properties with unsaved edits keep their values, as
            // _Refresh replaces only values that are not dirty.
            Refresh();
        }
    }
}
