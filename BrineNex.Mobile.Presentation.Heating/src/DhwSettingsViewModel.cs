/*
 * Backs the hot-water settings screen for the current gateway. It reads the hot-water data items
 * from the local Database and exposes them as observable sliders, mode, boost and tank-charge
 * properties. It sends user changes as operations on OperationQueue. StartListeningDbEvents checks
 * the cache and may start Reload, which enqueues a fetch. Relevant database upserts pass through a
 * suppressor into _Refresh, which recomputes visibility, enabled state, ranges and values.
 * _DataItems is the one list of item ids shared by reload, refresh and event filtering. Dirty
 * flags keep _Refresh from overwriting values the user has changed but not yet saved.
 */
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Presentation.Infrastructure;
using BrineNex.Common.TimeProg;
using SQLite.Repos;
using System;
using System.Collections.Generic;
using UtilsLite;
using System.Linq;
using BrineNex.Mobile.Core.Configuration;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Presentation.Heating
{
    /// <summary>
    /// Slider view model for hot water; Manual, Comfort and Reduced are the three temperature
    /// sliders whose visibility depends on the device's mode.
    /// </summary>
    public class DhwSettingsViewModel : SliderAdapterModelBase
    {
        #region Fields

        /// <summary>
        /// App-configured bounds, set once in the constructor; every device-reported slider range
        /// is intersected with it in _Refresh.
        /// </summary>
        private readonly Range<decimal> m_dhwTempRange;

        /// <summary>
        /// _OnEntityAddedOrUpdated reports events here instead of refreshing directly; this field's
        /// Survived event runs the actual full refresh.
        /// </summary>
        private readonly RepeatedEventSuppressor<Null, EventArgs> m_dbEventSuppressor = new RepeatedEventSuppressor<Null, EventArgs>(500);

        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();

        public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();

        #endregion

        #region Exported Properties

        /// <summary>
        /// Set from the cache check in StartListeningDbEvents and cleared when _Reload finishes; it
        /// also changes how the _Reload guard behaves.
        /// </summary>
        public override ObservableProperty<bool> IsLoading { get; protected set; }

        /// <summary>
        /// Summary temperature, visible only when the device supports a DHW time program; its value
        /// is chosen at the end of _Refresh.
        /// </summary>
        public ObservablePropertyEx<decimal> AccordionTemp { get; protected set; }

        /// <summary>
        /// Holds the option text of the device's current mode item, not the numeric mode.
        /// </summary>
        public ObservablePropertyEx<string> AccordionMode { get; protected set; }

        public override ObservablePropertyEx<decimal> Manual { get; protected set; }

        public override ObservablePropertyEx<decimal> Comfort { get; protected set; }

        public override ObservablePropertyEx<decimal> Reduced { get; protected set; }

        public ObservablePropertyEx<decimal> StorageTemp { get; protected set; }

        /// <summary>
        /// Numeric eDhwMode value; it starts as the enum's Invalid value and is only overwritten
        /// from the database while not dirty.
        /// </summary>
        public ObservablePropertyEx<int> DhwMode { get; protected set; }

        /// <summary>
        /// Choices offered to the user; _Refresh leaves out Invalid, HcHp and Disabled even when
        /// the device reports one of them.
        /// </summary>
        public ObservableProperty<CompareableList<int, string>> DhwModeOptions { get; protected set; }

        /// <summary>
        /// True when the eDhwBoost item is non-zero; _SaveBoost writes it back as 1 or 0.
        /// </summary>
        public ObservablePropertyEx<bool> IsBoost { get; protected set; }

        public ObservablePropertyEx<eHybridTankChargeMode> HybridTankChargeMode { get; protected set; }

        public ObservablePropertyEx<CompareableList<int, string>> HybridTankChargeModeOptions { get; protected set; }

        public override ObservableProperty<Range<decimal>> ComfortRange { get; protected set; }

        public override ObservableProperty<Range<decimal>> ReducedRange { get; protected set; }

        public override ObservableProperty<Range<decimal>> ManualRange { get; protected set; }

        /// <summary>
        /// Computed: true when either the boost or the tank-charge control is visible, so it stays
        /// false until _Refresh shows one of them.
        /// </summary>
        public ObservableProperty<bool> ShowOtherSettings { get; protected set; }

        /// <summary>
        /// Mirrors the plant's BmsActive feature flag on each refresh.
        /// </summary>
        public ObservableProperty<bool> ReducedControl { get; protected set; }

        /// <summary>
        /// Computed from the three slider dirty flags; while true, _Refresh keeps all three slider
        /// values instead of loading them from the database.
        /// </summary>
        public override ObservableProperty<bool> IsAnyTemperatureDirty { get; protected set; }

        public override IMvvmCommand Cancel { get; protected set; }

        public override IMvvmCommand Reload { get; protected set; }

        public override IMvvmCommand Save { get; protected set; }

        public IMvvmCommand SaveMode { get; protected set; }

        public IMvvmCommand SaveBoost { get; protected set; }
        
        public IMvvmCommand SaveTankChargeMode { get; protected set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Wires computed properties and commands, sets the initial ranges from app settings, then
        /// hides every extended property and clears its dirty flag until device data arrives.
        /// </summary>
        internal DhwSettingsViewModel()
        {
            // Subscribed first so that suppressed database events always lead to a refresh.
            m_dbEventSuppressor.Survived += _Handle_DbEventSuppressor_Survived;

            // Create observable properties dependencies

            VwModelHelper.Compute(this, m => IsAnyTemperatureDirty)
                .DependsOn(m => m.Manual.IsDirty)
                .DependsOn(m => m.Comfort.IsDirty)
                .DependsOn(m => m.Reduced.IsDirty)
                .Apply(m => (bool)m.Manual.IsDirty || (bool)m.Comfort.IsDirty || (bool)m.Reduced.IsDirty)
                .Evaluate();

            // Both inputs are hidden at construction, so the initial evaluation yields false.
            VwModelHelper.Compute(this, m => ShowOtherSettings)
                .DependsOn(m => m.IsBoost.IsVisible)
                .DependsOn(m => m.HybridTankChargeMode.IsVisible)
                .Apply(m => (bool)m.IsBoost.IsVisible || (bool)m.HybridTankChargeMode.IsVisible)
                .Evaluate();

            // Enabled even when nothing is dirty; _SaveTemp then sends the current slider values
            // anyway.
            VwModelHelper.Command(this, x => x.Save)
                .AlwaysEnabled()
                .Execute(_SaveTemp);

            // Always enabled; _SaveMode simply enqueues nothing for modes it does not handle.
            VwModelHelper.Command(this, x => x.SaveMode)
                .AlwaysEnabled()
                .Execute(_SaveMode);

            // Enabled only while IsBoost is dirty; a successful save clears the flag, which
            // disables the command again.
            VwModelHelper.Command(this, x => x.SaveBoost)
                .DependsOn(x => x.IsBoost.IsDirty)
                .Enabled(x => x.IsBoost.IsDirty)
                .Execute(_SaveBoost);

            // Same pattern as SaveBoost, tied to the tank-charge dirty flag.
            VwModelHelper.Command(this, x => x.SaveTankChargeMode)
                .DependsOn(x => x.HybridTankChargeMode.IsDirty)
                .Enabled(x => x.HybridTankChargeMode.IsDirty)
                .Execute(_SaveTankChargeMode);

            VwModelHelper.Command(this, x => x.Reload)
                .AlwaysEnabled()
                .Execute(_Reload);

            VwModelHelper.Command(this, x => x.Cancel)
                .AlwaysEnabled()
                .Execute(_Cancel);

            // Get initial temperature range settings based on measurement system

            MeasurementSystem = Database._.Plants.Get(AppState._.CurrentGatewayId).MeasurementSystem;

            // Converted to decimal once so it can be intersected with the decimal ranges of the
            // data items.
            var appRange = AppSettings._.DhwTempRange;
            m_dhwTempRange = new Range<decimal>((decimal)appRange.LowerBound, (decimal)appRange.UpperBound);

            // Used until _Refresh replaces each range with the device range clipped to these
            // bounds.
            ManualRange.Value = m_dhwTempRange;
            ComfortRange.Value = m_dhwTempRange;
            ReducedRange.Value = m_dhwTempRange;

            // Initialize default values for common properties

            DhwMode.Value = (int)EnumHelper<eDhwMode>.Invalid;
            // Empty until an eDhwMode data item is processed by _Refresh.
            DhwModeOptions.Value = new CompareableList<int, string>();

            // Initialize defaults for UI component properties

            ObservableProperties.OfType<IObservablePropertyEx>().Each(x =>
            {
                // Hide all the UI component until we will have fetched the device state

                x.IsVisible.Value = false;

                // At the beginning, don't mark UI component state as dirty

                x.IsDirty.Value = false;
            });
        }

        #endregion

        #region Exported Properties

        /// <summary>
        /// Read once in the constructor from the plant record of the gateway current at that time;
        /// exposed to subclasses.
        /// </summary>
        protected eMeasurementSystem MeasurementSystem { get; }

        #endregion

        #region Command Handlers

        /// <summary>
        /// Discards pending slider edits and shows the stored values again.
        /// </summary>
        private void _Cancel(object[] obj)
        {
            // Clearing the flags first makes IsAnyTemperatureDirty false, so the Refresh call
            // below overwrites the sliders with the database values instead of skipping them.
            Manual.IsDirty.Value = false;
            Comfort.IsDirty.Value = false;
            Reduced.IsDirty.Value = false;
            Refresh();
        }

        /// <summary>
        /// Starts a forced fetch of the hot-water items and clears the busy flags when the
        /// operation completes.
        /// </summary>
        private async void _Reload(object[] obj)
        {
            // A new run is skipped only when a visible reload is already running; during initial
            // loading the guard lets execution through, because StartListeningDbEvents sets
            // IsLoading before calling Execute.
            if (!IsLoading && Reload.Running)
            {
                return;
            }

            ResetDirty();

            // Take the snapshot of our app state on the main thread.

            var appState = AppState._.TakeSnapshot();

            // Initial loads are shown through IsLoading, so Running becomes true only for
            // user-started reloads; for example, IsLoading true leaves Running false.
            Reload.Running.Value = !IsLoading;

            var features = Database._.PlantFeatures.Get(appState.CurrentGatewayId);
            // The always-expired policy forces a fresh fetch of exactly the _DataItems ids; the
            // time program is requested only when the plant supports it.
            var operation = new ReloadDhwDataAsyncOperation(appState, CacheExpirationPolicy.AlwaysExpired, _DataItems(features), requestDhwTimeProg: features.IsDhwProgSupported.ValueOrDefault());

            OperationQueue._.Enqueue(operation);

            // The continuation runs after the awaited operation finishes, and only then are both
            // busy flags reset.
            await _Await(operation);

            Reload.Running.Value = false;

            IsLoading.Value = false;
        }

        /// <summary>
        /// Writes the selected tank-charge mode to the device through DataItemService, using the
        /// stored data item as the template for the new value.
        /// </summary>
        private void _SaveTankChargeMode(object[] obj)
        {
            var appState = AppState._.TakeSnapshot();
            var dataItem = Database._.DataItems.Get(appState.CurrentGatewayId, 0, eDataItemId.eTankChargeModeRequestDev);

            // The enum is sent as its integer value; _Refresh casts the stored value back the same
            // way.
            var newItem = SetDataItem.New(dataItem, (decimal)(int)HybridTankChargeMode.Value);

            OperationQueue._.Enqueue(new DelegateAsyncOperation<IResultInfo<Null>>(appState, nameof(SaveTankChargeMode),
                op =>
                {
                    // Backgound thread

                    return DataItemService._.SetItems(appState.AuthToken, appState.CurrentGatewayId, newItem.Enumerate(), System.Threading.CancellationToken.None);
                }), op =>
                {
                    // Main thread

                    if (op.Result.Success)
                    {
                        // The flag is cleared only on success, so after a failure the command
                        // stays enabled for a retry.
                        HybridTankChargeMode.IsDirty.Value = false;
                    }
                });
        }

        /// <summary>
        /// Writes the boost switch as 1 or 0 through the same queued SetItems pattern as the
        /// tank-charge save.
        /// </summary>
        private void _SaveBoost(object[] obj)
        {
            var appState = AppState._.TakeSnapshot();
            var dataItem = Database._.DataItems.Get(appState.CurrentGatewayId, 0, eDataItemId.eDhwBoost);

            // Encodes true as 1 and false as 0, matching _Refresh, which treats any non-zero value
            // as true.
            var newItem = SetDataItem.New(dataItem, IsBoost.Value ? 1 : 0);

            OperationQueue._.Enqueue(new DelegateAsyncOperation<IResultInfo<Null>>(appState, nameof(SaveBoost),
                op =>
                {
                    // Backgound thread

                    return DataItemService._.SetItems(appState.AuthToken, appState.CurrentGatewayId, newItem.Enumerate(), System.Threading.CancellationToken.None);
                }), op =>
                {
                    // Main thread

                    if (op.Result.Success)
                    {
                        // Cleared only on success, so a failed save leaves SaveBoost enabled.
                        IsBoost.IsDirty.Value = false;
                    }
                });
        }

        /// <summary>
        /// Sends the selected mode by enqueuing the operation that matches it.
        /// </summary>
        private void _SaveMode(object[] obj)
        {
            var appState = AppState._.TakeSnapshot();

            // TimeBased, AlwaysActive and Green each have a dedicated operation; any other value
            // enqueues nothing and leaves the dirty flag set.
            switch ((eDhwMode)DhwMode.Value)
            {
                case eDhwMode.TimeBased:
                    OperationQueue._.Enqueue(new SetDhwAutomaticAsyncOperation(appState), OnComplete);
                    break;

                case eDhwMode.AlwaysActive:
                    OperationQueue._.Enqueue(new SetDhwManualAsyncOperation(appState), OnComplete);
                    break;

                case eDhwMode.Green:
                    OperationQueue._.Enqueue(new SetDhwGreenAsyncOperation(appState), OnComplete);
                    break;
            }

            // Shared completion callback for all three cases; it clears the mode's dirty flag only
            // when the result succeeded.
            void OnComplete(AsyncOperationBase op)
            {
                // Main thread

                if (op.Result.Success)
                {
                    DhwMode.IsDirty.Value = false;
                }
            }
        }

        #endregion

        #region Database Events Handlers

        /// <summary>
        /// Runs once the suppressor lets a database event through, and refreshes every item for the
        /// gateway current at that moment.
        /// </summary>
        private void _Handle_DbEventSuppressor_Survived(object sender, SurvivedEventArgs<Null, EventArgs> e)
        {
            var currentGatewayId = AppState._.TakeSnapshot().CurrentGatewayId;
            var features = Database._.PlantFeatures.Get(currentGatewayId);
            // A null filter means no item is skipped in _Refresh.
            _Refresh(features, null);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Sends the slider values that apply to the selected mode.
        /// </summary>
        protected virtual void _SaveTemp(object[] obj)
        {
            var appState = AppState._.TakeSnapshot();
            var features = Database._.PlantFeatures.Get(appState.CurrentGatewayId);

            // Example: with mode AlwaysActive, or on a plant without DHW program support, only
            // Manual is sent; otherwise Comfort and Reduced are sent together in one operation.
            if (DhwMode.Value == (int)eDhwMode.AlwaysActive || !features.IsDhwProgSupported.ValueOrDefault())
            {
                var opManual = new SetDhwTemperatureAsyncOperation(appState, SetDhwTemperatureAsyncOperation.eTempKind.Manual, Manual.Value, null);

                // The callback clears Manual's dirty flag once the operation completes.
                OperationQueue._.Enqueue(opManual, op =>
                {
                    Manual.IsDirty.Value = false;
                });
                return;
            }

            // Reduced travels with Comfort as the second temperature of the time-program setting.
            var opAutomatic = new SetDhwTemperatureAsyncOperation(appState, SetDhwTemperatureAsyncOperation.eTempKind.TimeProg, Comfort.Value, Reduced.Value);

            OperationQueue._.Enqueue(opAutomatic, op =>
            {
                Comfort.IsDirty.Value = false;
                Reduced.IsDirty.Value = false;
            });
        }

        /// <summary>
        /// Because this is an iterator, the null precondition runs on the first enumeration, not
        /// when the method is called.
        /// </summary>
        protected virtual IEnumerable<eDataItemId> _DataItems(PlantFeatures features)
        {
            Check.That<PreCondition>().WithId("191104150100").IsNotNull(features);

            // Mode and manual temperature are always requested; the rest depends on plant
            // features.
            yield return eDataItemId.eDhwMode;
            yield return eDataItemId.eDhwTempManual;

            // Example: a heat-pump plant with program support and no boiler yields eDhwMode,
            // eDhwTempManual, eDhwBoost, eDhwTempComfort and eDhwTempReduced.
            if (features.IsDhwBoilerPresent.ValueOrDefault())
            {
                yield return eDataItemId.eStorageTemp;
            }

            if (features.IsHybridSystem)
            {
                yield return eDataItemId.eTankChargeModeRequestDev;
            }

            if (features.IsHpSystem)
            {
                yield return eDataItemId.eDhwBoost;
            }

            if (features.IsDhwProgSupported.ValueOrDefault())
            {
                yield return eDataItemId.eDhwTempComfort;
                yield return eDataItemId.eDhwTempReduced;
            }
        }

        /// <summary>
        /// Rebuilds slider visibility and enabled state from the device mode, then copies database
        /// values into the properties, optionally only those listed in itemsFilter.
        /// </summary>
        protected virtual void _Refresh(PlantFeatures features, params eDataItemId[] itemsFilter)
        {
            var gatewayId = features.GatewayId;
            var plant = Database._.Plants.Get(gatewayId);
            var isDhwBoilerPresent = features.IsDhwBoilerPresent.ValueOrDefault();

            // Storage temperature is shown when its item exists in the database; the loop below
            // also shows it whenever a valid item is processed.
            if (isDhwBoilerPresent)
            {
                var storageTempItem = Database._.DataItems.TryGet(gatewayId, 0, eDataItemId.eStorageTemp);

                StorageTemp.IsVisible.Value = storageTempItem != null;
            }

            // Per default only the manual temperature control is enabled, since we don't know yet the current mode

            var manualModeEnabled = true;
            // Defaults used when the mode is unknown or the plant has no DHW program: only Manual
            // is enabled.
            var automaticModeEnabled = false;
            var reducedEnabled = false;
            var dhwMode = EnumHelper<eDhwMode>.Invalid;

            ReducedControl.Value = features.BmsActive.ValueOrDefault();
            AccordionTemp.IsVisible.Value = features.IsDhwProgSupported.ValueOrDefault();

            // Refresh control visibility based on current device's DHW mode

            if (features.IsDhwProgSupported.ValueOrDefault())
            {
                var dhwModeItem = Database._.DataItems.TryGet(gatewayId, 0, eDataItemId.eDhwMode);

                // An item that is missing or failed to fetch leaves dhwMode at Invalid, which
                // later selects the manual slider.
                if (dhwModeItem != null && DataItemHelper.FetchedSuccessfully(dhwModeItem))
                {
                    var dhwModeValue = (int)dhwModeItem.Value;
                    dhwMode = (eDhwMode)dhwModeValue;

                    var optionsDictionary = dhwModeItem.OptionDictionary();
                    AccordionMode.Value = optionsDictionary[dhwModeValue];
                }

                // TimeBased enables Comfort and Reduced, HcHp enables Comfort only, and
                // AlwaysActive and other values keep the manual defaults.
                switch (dhwMode)
                {
                    case eDhwMode.TimeBased:

                        manualModeEnabled = false;
                        automaticModeEnabled = true;
                        reducedEnabled = true;
                        break;

                    case eDhwMode.HcHp:

                        manualModeEnabled = false;
                        automaticModeEnabled = true;
                        break;

                    case eDhwMode.Disabled:

                        manualModeEnabled = false;
                        automaticModeEnabled = true;

                        // On heat-pump or Hybrid Evo2 plants, the HV input flag decides which of
                        // the two is enabled; for example, with the input off, Reduced is enabled
                        // and Comfort is disabled and hidden.
                        if (features.IsHpSystem || features.IsHybridEvo2)
                        {
                            // When the HP is off, but user needs hot water, Comfort and Reduced are considered to be equal

                            reducedEnabled = features.IsHvInputOff.ValueOrDefault();
                            automaticModeEnabled = !features.IsHvInputOff.ValueOrDefault();
                        }
                        break;

                    case eDhwMode.AlwaysActive:
                    default:
                        break;
                }

                // Display slider that matches device's mode setting

                var isManual = dhwMode == eDhwMode.AlwaysActive || dhwMode == eDhwMode.Green || dhwMode == EnumHelper<eDhwMode>.Invalid || EnumUtils.IsInvalid(dhwMode);

                // Manual is shown for AlwaysActive, Green or an invalid mode; otherwise Reduced is
                // always shown and Comfort only when automatic mode is enabled.
                Manual.IsVisible.Value = isManual;
                Comfort.IsVisible.Value = !isManual && automaticModeEnabled;
                Reduced.IsVisible.Value = !isManual;

                // Update enabled/disabled state for our slider controls

                Manual.IsEnabled.Value = manualModeEnabled;
                Comfort.IsEnabled.Value = automaticModeEnabled;
                Reduced.IsEnabled.Value = reducedEnabled;
            }
            else
            {
                // No Prog is supported by the boiler

                // Comfort/Reduced doesn't exist

                Comfort.IsVisible.Value = false;
                // Without a DHW program only the manual slider is shown, and the defaults above
                // keep it enabled.
                Reduced.IsVisible.Value = false;

                // By default, during boiler setup the system sets the temperature in manual mode

                Manual.IsVisible.Value = true;
            }

            // Same id list as Reload and the event filter, so refresh reads exactly what was
            // fetched.
            var dataItemsIds = _DataItems(features);

            // Update the rest of the UI based on device's data item values

            foreach (var dataItem in Database._.DataItems.Where(gatewayId, dataItemsIds))
            {
                // We only consider data items that were fetched successfully

                if (dataItem.IsError || dataItem.IsInvalid || dataItem.IsHidden)
                {
                    // Skipped items leave the previous property values and visibility unchanged.
                    continue;
                }

                // A null filter accepts every item; otherwise only the listed ids are applied.
                if (itemsFilter != null && !itemsFilter.Contains(dataItem.ItemId))
                {
                    continue;
                }

                switch (dataItem.ItemId)
                {
                    case eDataItemId.eStorageTemp:

                        StorageTemp.Value = dataItem.Value;
                        StorageTemp.IsVisible.Value = true;
                        StorageTemp.Label.Value = dataItem.UnitLabel;

                        continue;

                    case eDataItemId.eDhwMode:

                        var options = dataItem.OptionDictionary();
                        // The user cannot pick Invalid, HcHp or Disabled, although the device may
                        // still report one of them as its current mode.
                        DhwModeOptions.Value = new CompareableList<int, string>(
                            options.Where(x => x.Key != (int)EnumHelper<eDhwMode>.Invalid)
                                    .Where(x => x.Key != (int)eDhwMode.HcHp)
                                    .Where(x => x.Key != (int)eDhwMode.Disabled));

                        // A pending user choice is kept; after copying a device value the dirty
                        // flag is reset, so the copy does not count as a user edit.
                        if (!DhwMode.IsDirty)
                        {
                            DhwMode.Value = (int)dataItem.Value;
                            DhwMode.ResetDirty(withoutPulse: false);
                        }
                        DhwMode.IsVisible.Value = true;

                        continue;

                    case eDataItemId.eDhwTempManual:

                        var manRange = dataItem.Range();
                        // The device range is clipped to the app bounds, and the result may be
                        // empty if they do not overlap; range and label are updated even when
                        // values are dirty.
                        ManualRange.Value = manRange.IntersectOrEmpty(m_dhwTempRange);
                        Manual.Label.Value = dataItem.UnitLabel;

                        // Any single dirty slider blocks all three sliders from being reloaded, so
                        // unsaved edits are not overwritten.
                        if (IsAnyTemperatureDirty)
                        {
                            // UI is dirty, don't override user modified values

                            continue;
                        }

                        Manual.Value = dataItem.Value;
                        Manual.ResetDirty(withoutPulse: false);

                        continue;

                    case eDataItemId.eDhwTempComfort:

                        var comfRange = dataItem.Range();
                        ComfortRange.Value = comfRange.IntersectOrEmpty(m_dhwTempRange);
                        Comfort.Label.Value = dataItem.UnitLabel;

                        if (IsAnyTemperatureDirty)
                        {
                            // UI is dirty, don't override user modified values

                            continue;
                        }

                        Comfort.Value = dataItem.Value;
                        Comfort.ResetDirty(withoutPulse: false);

                        continue;

                    case eDataItemId.eDhwTempReduced:

                        var redRange = dataItem.Range();
                        ReducedRange.Value = redRange.IntersectOrEmpty(m_dhwTempRange);
                        Reduced.Label.Value = dataItem.UnitLabel;

                        if (IsAnyTemperatureDirty)
                        {
                            // UI is dirty, don't override user modified values

                            continue;
                        }

                        Reduced.Value = dataItem.Value;
                        Reduced.ResetDirty(withoutPulse: false);

                        continue;

                    case eDataItemId.eTankChargeModeRequestDev:
                        
                        var tankChargeModeOptions = dataItem.OptionDictionary();
                        // Unlike DhwMode, this value is replaced by the device value even if the
                        // user changed it and has not saved.
                        HybridTankChargeMode.Value = (eHybridTankChargeMode)(int)dataItem.Value;

                        // The label shows the option text for the current value, looked up in the
                        // same options that fill the picker.
                        HybridTankChargeMode.Label.Value = tankChargeModeOptions[(int)dataItem.Value];
                        HybridTankChargeMode.IsVisible.Value = true;
                        HybridTankChargeModeOptions.Value = new CompareableList<int, string>(tankChargeModeOptions);

                        continue;

                    case eDataItemId.eDhwBoost:

                        // Any non-zero stored value counts as boost on.
                        IsBoost.Value = dataItem.Value != 0m;
                        IsBoost.IsVisible.Value = true;

                        continue;

                    default:
                        continue;
                }
            }

            // we update MWD state on this VM when the value is likely to change: when the mode is set to weekly plan
            if (DhwMode.Value == (int)eDhwMode.TimeBased)
            {
                // The plant's local time decides which entry of the weekly plan applies now.
                var dh = plant.LocalTime(Clock._);
                var weeklyPlan = Database._.TimeProgs.GetOrDefault(features.GatewayId, eProgId.Dhw).WeeklyPlan;

                // In Comfort/Reduced plans a temperature id of 0 selects the Reduced value, and
                // any other id selects Comfort; other plan modes store the temperature directly.
                if (weeklyPlan.Mode == eTimeProgMode.ComfortOrReduced)
                {
                    AccordionTemp.Value =
                        weeklyPlan.CurrentTemperatureId(dh) == 0
                        ? Reduced.Value
                        : Comfort.Value;
                }
                else
                {
                    AccordionTemp.Value = weeklyPlan.CurrentTemperature(dh);
                }
            }
            else
            {
                // when not weekly plan, we use the temperature that can be selected in the automatic mode
                if (automaticModeEnabled)
                {
                    // These checks run in order and later matches win, so Manual beats Reduced,
                    // which beats Comfort; for example, HcHp yields Comfort, and Disabled with the
                    // HV input off yields Reduced.
                    AccordionTemp.Value = Comfort.Value;
                }

                if (reducedEnabled)
                {
                    AccordionTemp.Value = Reduced.Value;
                }

                if (manualModeEnabled)
                {
                    AccordionTemp.Value = Manual.Value;
                }
            }
        }

        /// <summary>
        /// Reacts only to upserted data items whose id belongs to the current gateway's _DataItems
        /// list, and routes them through the suppressor.
        /// </summary>
        protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e)
        {
            if (e.Value is DataItem dataItem)   // Could be null, accordingly to .SetNull(), don't use !=
            {
                // Check if upserted DataItem is stored on a valid field/table, e.g. it holds the value that has been cleared from the db

                var features = Database._.PlantFeatures.Get(AppState._.CurrentGatewayId);

                // Features are looked up for the current gateway, so the id check uses that
                // plant's item list.
                if (_DataItems(features).Any(x => x == dataItem.ItemId))
                {
                    m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Exported methods

        /// <summary>
        /// Full, unfiltered refresh from the database for the current gateway.
        /// </summary>
        public override void Refresh()
        {
            var gatewayId = AppState._.TakeSnapshot().CurrentGatewayId;
            var features = Database._.PlantFeatures.Get(gatewayId);
            _Refresh(features, null);
        }

        /// <summary>
        /// After the base subscription, decides whether the cached data is stale enough to need a
        /// reload.
        /// </summary>
        public override void StartListeningDbEvents()
        {
            base.StartListeningDbEvents();

            var appState = AppState._.TakeSnapshot();

            // Without a current gateway there are no features to check, so nothing is loaded.
            if (appState.HasCurrentGateway == false)
            {
                return;
            }

            var gatewayId = appState.CurrentGatewayId;
            var features = Database._.PlantFeatures.Get(gatewayId);
            // Uses the slow cache policy and an empty zone list, because the hot-water items are
            // not tied to zones.
            var anyItemExpired = DataItemService._.AnyItemExpired(gatewayId, _DataItems(features), x => UtilsLite.Collections.EmptyList<Zone>.Instance, CacheExpirationPolicy.Slow);

            // Setting IsLoading before Execute lets the _Reload guard pass and keeps
            // Reload.Running false during this initial load.
            IsLoading.Value = anyItemExpired;

            if (anyItemExpired)
            {
                Reload.Execute();
            }
        }

        #endregion
    }
}
