/*
 * Drives a plant settings screen: it reads the current gateway's plant features, plant record and
 * data items from the local database, shows each data item as an observable property, and writes
 * user edits back through the data item service or the plant service. Every extended property
 * starts hidden and is only made visible by _Refresh when a usable data item for it exists.
 * Changes to relevant DataItem or Plant entities go to a shared RepeatedEventSuppressor, whose
 * Survived event triggers a full _Refresh. When the screen starts listening to database events it
 * checks the cache and, if any item has expired, runs the Reload command. Reload queues a fetch
 * operation and clears the loading flags when it ends.
 */
namespace BrineNex.Mobile.Presentation.Heating
{
    using BrineNex.Mobile.Communications;
    using BrineNex.Mobile.Core;
    using BrineNex.Mobile.Core.Configuration;
    using BrineNex.Mobile.Core.Operations;
    using BrineNex.Mobile.Core.Services;
    using BrineNex.Mobile.Core.Services.CachePolicies;
    using BrineNex.Mobile.Entities;
    using BrineNex.Mobile.Entities.Infrastructure;
    using BrineNex.Mobile.Entities.Repos;
    using BrineNex.Mobile.Presentation.Infrastructure;
    using SQLite.Repos;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using UtilsLite;
    using UtilsLite.Collections;
    using UtilsLite.Extensions;
    using UtilsLite.Patterns;
    using UtilsLite.Patterns.Mvvm;
    
    /// <summary>
    /// Implements ILoadableViewModel so that IsLoading and Reload can be driven from
    /// StartListeningDbEvents.
    /// </summary>
    public class PlantSettingsViewModel
        : VwModelBase, ILoadableViewModel
    {
        /// <summary>
        /// True while a reload started because cached items expired is running;
        /// StartListeningDbEvents and _Reload use it to tell that reload apart from one the user
        /// starts.
        /// </summary>
        public ObservableProperty<bool> IsLoading { get; protected set; }
        /// <summary>
        /// Number of status icons, set in _Refresh from the plant type: 1 or 2 for hybrid systems,
        /// 2 or 3 for heat pump systems, and 1 for any other plant.
        /// </summary>
        public ObservableProperty<int> IconCount { get; protected set; }
        /// <summary>
        /// Status flags filled from the TS_FLAME, TS_PUMP and TS_ELECTRIC_HEATER items; each one
        /// becomes visible only once its item has been read.
        /// </summary>
        public ObservablePropertyEx<bool> IsFlameOn { get; protected set; }                     
        public ObservablePropertyEx<bool> IsHeatingPumpOn { get; protected set; }
        public ObservablePropertyEx<bool> IsResistorOn { get; protected set; }

        public ObservablePropertyEx<bool> IsVmcBoostModeOn { get; protected set; }
        public ObservablePropertyEx<bool> IsVmcImmediateBoostOn { get; protected set; }

        public ObservablePropertyEx<eVmcState> VmcState { get; protected set; }

        public ObservablePropertyEx<decimal> Pressure { get; protected set; }        
        public ObservableProperty<string> PlantName { get; protected set; }        
        public ObservablePropertyEx<bool> IsQuiet { get; protected set; }
        public ObservablePropertyEx<bool> IsAutomaticThermoregulation { get; protected set; }
        public ObservablePropertyEx<int> HybridMode { get; protected set; }
        public ObservablePropertyEx<int> BufferMode { get; protected set; }
        public ObservablePropertyEx<string> HybridModeText { get; protected set; }
        public ObservablePropertyEx<string> BufferModeText { get; protected set; }
        public ObservableProperty<CompareableList<int, string>> HybridModeOptions { get; protected set; }
        public ObservableProperty<CompareableList<int, string>> BufferModeOptions { get; protected set; }
        public ObservablePropertyEx<bool> AntilegionellaOnOff { get; protected set; }
        public ObservablePropertyEx<decimal> AntilegionellaTemp { get; protected set; }
        /// <summary>
        /// Step, range and label for the antilegionella editors are copied from the data item in
        /// _Refresh, so the editor bounds follow the plant's own limits.
        /// </summary>
        public ObservablePropertyEx<decimal> AntilegionellaTempStep { get; protected set; }
        public ObservablePropertyEx<Range<decimal>> AntilegionellaTempRange { get; protected set; }
        public ObservablePropertyEx<decimal> AntilegionellaFreq { get; protected set; }
        public ObservablePropertyEx<decimal> AntilegionellaFreqStep { get; protected set; }
        public ObservablePropertyEx<Range<decimal>> AntilegionellaFreqRange { get; protected set; }
        public ObservablePropertyEx<decimal> ChFlowTemp { get; protected set; }
        public ObservableProperty<eMeasurementSystem> MeasurementSystem { get; protected set; }
        public ObservablePropertyEx<decimal> VmcCov { get; protected set; }
        public ObservablePropertyEx<Range<decimal>> VmcCovRange { get; protected set; }
        public ObservablePropertyEx<decimal> VmcHumidity { get; protected set; }
        public ObservablePropertyEx<Range<decimal>> VmcHumidityRange { get; protected set; }

        public enum eSingleStateCard
        {
            Resistor,
            Flame,
            HeatingPump,
        }

        /// <summary>
        /// Names which single status card to show: the last flame, pump or heater item _Refresh
        /// handles, or Flame if it handles none of them.
        /// </summary>
        public ObservableProperty<eSingleStateCard> SingleCardState { get; protected set; }

        /// <summary>
        /// Mirrors features.BmsActive, with the default used when that value is missing; when it is
        /// true, every data item save first shows a reduced-control warning.
        /// </summary>
        public ObservableProperty<bool> BmsActive { get; protected set; }
        public ObservableProperty<bool> HasVirtualZones { get; protected set; }

        // Zona virtuale con funzionamento climatico mandata seto ad OP_MODE
        public ObservableProperty<decimal?> FirstVirtFlowOffZoneTemp { get; protected set; }
        public ObservableProperty<eVirtOperativeMode> FirstVirtFlowOffZoneOpMode { get; protected set; }

        /// <summary>
        /// True only when the plant supports automatic thermoregulation and either has no virtual
        /// zones or none of its zones runs in the flow-offset-temperature mode.
        /// </summary>
        public ObservableProperty<bool> ShowAutoThermoTemp { get; protected set; }

        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();
        public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();
        public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();
        public readonly Injectable<IPlantSettingsTextProvider> PlantSettingsTextProvider = new Injectable<IPlantSettingsTextProvider>();
        public readonly Injectable<IVirtualZonesHelper> VirtualZonesHelper = new Injectable<IVirtualZonesHelper>();

        /// <summary>
        /// Shared by all database change notifications; _OnEntityAddedOrUpdated feeds it and its
        /// Survived event starts the refresh, so the handler does not re-read the database on every
        /// entity event.
        /// </summary>
        private readonly RepeatedEventSuppressor<Null, EventArgs> m_dbEventSuppressor = new RepeatedEventSuppressor<Null, EventArgs>(500);

        public IMvvmCommand<string> SavePlantName { get; protected set; }
        public IMvvmCommand<bool> SaveQuiet { get; protected set; }
        public IMvvmCommand<bool> SaveVmcBoost { get; protected set; }
        public IMvvmCommand<bool> SaveVmcImmediateBoost { get; protected set; }
        public IMvvmCommand<decimal> SaveVmcCov { get; protected set; }
        public IMvvmCommand<decimal> SaveVmcHumidity { get; protected set; }        
        public IMvvmCommand<bool> SaveAutomaticThermoregulation { get; protected set; }
        public IMvvmCommand<int> SaveHybridMode { get; protected set; }
        public IMvvmCommand<int> SaveBufferMode { get; protected set; }
        public IMvvmCommand<bool> SaveAntilegionellaOnOff { get; protected set; }
        public IMvvmCommand<decimal> SaveAntilegionellaTemp { get; protected set; }
        public IMvvmCommand<decimal> SaveAntilegionellaFreq { get; protected set; }
        public IMvvmCommand Reload { get; protected set; }

        /// <summary>
        /// Order matters here: the computed texts are evaluated once straight away, and visibility
        /// is reset last so that no extended property shows before _Refresh sees its data item.
        /// </summary>
        public PlantSettingsViewModel()
            : base(false)
        {
            // Only the Survived handler refreshes in response to entity events;
            // _OnEntityAddedOrUpdated only notifies the suppressor.
            m_dbEventSuppressor.Survived += this._Handle_DbEventSuppressor_Survived;

            // HybridModeText is recomputed whenever the selected mode or the option list changes,
            // so the text stays right whichever of the two _Refresh sets first.
            this.Compute(x => x.HybridModeText)
                .DependsOn(x => x.HybridMode)
                .DependsOn(x => x.HybridModeOptions)
                .Apply(this._ComputeHybridModeText)
                .Evaluate();

            this.Compute(x => x.BufferModeText)
                .DependsOn(x => x.BufferMode)
                .DependsOn(x => x.BufferModeOptions)
                .Apply(_ComputeBufferModeText)
                .Evaluate();

            this.Command(x => x.SavePlantName).AlwaysEnabled().Execute(this._SavePlantName);
            this.Command(x => x.SaveQuiet).AlwaysEnabled().Execute(this._SaveQuiet);

            this.Command(x => x.SaveVmcBoost).AlwaysEnabled().Execute(this._SaveVmcBoost);
            this.Command(x => x.SaveVmcImmediateBoost).AlwaysEnabled().Execute(this._SaveVmcImmediateBoost);
            this.Command(x => x.SaveVmcCov).AlwaysEnabled().Execute(this._SaveVmcCov);
            this.Command(x => x.SaveVmcHumidity).AlwaysEnabled().Execute(this._SaveVmcHumidity);

            this.Command(x => x.SaveAutomaticThermoregulation).AlwaysEnabled().Execute(this._SaveAutomaticThermoregulation);
            this.Command(x => x.SaveHybridMode).AlwaysEnabled().Execute(this._SaveHybridMode);
            this.Command(x => x.SaveBufferMode).AlwaysEnabled().Execute(this._SaveBufferMode);
            this.Command(x => x.SaveAntilegionellaOnOff).AlwaysEnabled().Execute(this._SaveAntilegionellaOnOff);
            this.Command(x => x.SaveAntilegionellaTemp).AlwaysEnabled().Execute(this._SaveAntilegionellaTemp);
            this.Command(x => x.SaveAntilegionellaFreq).AlwaysEnabled().Execute(this._SaveAntilegionellaFreq);
            this.Command(x => x.Reload).AlwaysEnabled().Execute(this._Reload);

            // Covers every ObservablePropertyEx, including the computed texts and ranges, and
            // marks them hidden and not dirty before any data arrives.
            this.ObservableProperties.OfType<IObservablePropertyEx>().Each(obs =>
                {
                    obs.IsVisible.Value = false;
                    obs.IsDirty.Value = false;                                                                     
                });
        }

        /// <summary>
        /// Refresh after database changes: passing null as the filter makes _Refresh handle every
        /// item returned for this plant, not a subset.
        /// </summary>
        private void _Handle_DbEventSuppressor_Survived(object sender, SurvivedEventArgs<Null, EventArgs> e)
        {
            string gatewayId = this.AppState._.TakeSnapshot().CurrentGatewayId;
            PlantFeatures features = this.Database._.PlantFeatures.Get(gatewayId);
            Debug.Assert(features != null);
            this._Refresh(features, null);
        
        }

        /// <summary>
        /// Data items store switches as numbers: true becomes 1 and false becomes 0.
        /// </summary>
        private static decimal _BoolConverter(bool val)
        {
            return val ? 1 : 0;
        }

        /// <summary>
        /// Renaming uses the plant service directly rather than the operation queue, and it skips
        /// the BMS warning and the data item lookup.
        /// </summary>
        private async void _SavePlantName(string obj)
        {
            // A null name becomes empty and is cut to its first 12 characters before the
            // comparison, so a 15-character entry whose first 12 characters match the current name
            // sends nothing.
            await this._SaveImpl(
                SavePlantName,
                obj.EmptyIfNull().Left(12),
                PlantName.Value,
                (token, gw, newVal, oldVal) => PlantService._.RenamePlant(token, gw, newVal, CancellationToken.None));
        }
        private async void _SaveQuiet(bool obj)
        {
            // The boolean is sent as 1 or 0 through _BoolConverter, and nothing is sent when it
            // equals the value already shown.
            await this._SaveDataItem(eDataItemId.ModeSilence, this.SaveQuiet, "SaveQuiet", obj, this.IsQuiet.Value, x => _BoolConverter(x));
        }
        private async void _SaveVmcImmediateBoost(bool obj)
        {
            await this._SaveDataItem(eDataItemId.VmcImmediateBoost, this.SaveVmcImmediateBoost, "SaveVmcImmediateBoost", obj, this.IsVmcImmediateBoostOn.Value, x => _BoolConverter(x));
        }
        private async void _SaveVmcBoost(bool obj)
        {
            await this._SaveDataItem(eDataItemId.VmcBoostMode, this.SaveVmcBoost, "SaveVmcBoost", obj, this.IsVmcBoostModeOn.Value, x => _BoolConverter(x));
        }
        private async void _SaveVmcHumidity(decimal val)
        {
            await this._SaveDataItem(eDataItemId.VmcHumiditySetpoint, this.SaveVmcHumidity, "SaveVmcHumidity", val, this.VmcHumidity.Value, x => x);
        }
        private async void _SaveVmcCov(decimal val)
        {
            await this._SaveDataItem(eDataItemId.VmcCovSetpoint, this.SaveVmcCov, "SaveVmcCov", val, this.VmcCov.Value, x => x);
        }
        private async void _SaveAutomaticThermoregulation(bool obj)
        {
            await this._SaveDataItem(eDataItemId.ModeAutomaticHeating, this.SaveAutomaticThermoregulation, "SaveAutomaticThermoregulation", obj, this.IsAutomaticThermoregulation.Value, x => _BoolConverter(x));
        }

        private async void _SaveAntilegionellaOnOff(bool obj)
        {
            await this._SaveDataItem(eDataItemId.AntilegionellaOnOff, this.SaveAntilegionellaOnOff, "SaveAntilegionellaOnOff", obj, this.AntilegionellaOnOff.Value, x => _BoolConverter(x));
        }

        private async void _SaveHybridMode(int obj)
        {
            // The mode key is sent as a decimal; _Refresh reads it back by casting item.Value to
            // int, so key 2 goes out as 2 and returns as 2.
            await this._SaveDataItem(eDataItemId.HybridMode, this.SaveHybridMode, "SaveHybridMode", obj, this.HybridMode.Value, x => (decimal)x);
        }

        private async void _SaveBufferMode(int obj)
        {
            await this._SaveDataItem(eDataItemId.BufferMode, this.SaveBufferMode, "SaveBufferMode", obj, this.BufferMode.Value, x => (decimal)x);
        }
        
        private async void _SaveAntilegionellaTemp(decimal obj)
        {
            await this._SaveDataItem(eDataItemId.AntilegionellaTemp, this.SaveAntilegionellaTemp, "SaveAntilegionellaTemp", obj, this.AntilegionellaTemp.Value, x => x);
        }
        private async void _SaveAntilegionellaFreq(decimal obj)
        {
            await this._SaveDataItem(eDataItemId.AntilegionellaFreq, this.SaveAntilegionellaFreq, "SaveAntilegionellaFreq", obj, this.AntilegionellaFreq.Value, x => x);
        }
        /// <summary>
        /// Serves both the user's Reload button and the automatic reload from
        /// StartListeningDbEvents, which sets IsLoading beforehand.
        /// </summary>
        private async void _Reload(object[] obj)
        {
            // A user-started reload is ignored while another user-started one runs; an automatic
            // reload (IsLoading true) always passes this check.
            if (this.IsLoading == false && this.Reload.Running == true)
            {
                return;
            }
            // Running is set only for user reloads; during an automatic one IsLoading already
            // shows progress, so Running stays false.
            this.Reload.Running.Value = IsLoading == false;

            AppStateSnapshot appState = this.AppState._.TakeSnapshot();
            
            Debug.Assert(!appState.CurrentGatewayId.IsNullOrBlank());

            PlantFeatures features = this.Database._.PlantFeatures.Get(appState.CurrentGatewayId);
            Debug.Assert(features != null);

            // AlwaysExpired makes the fetch ignore cached values, and it asks only for the items
            // this screen shows that the plant can provide.
            ReloadPlantSettingsDataAsyncOperation getItems = new ReloadPlantSettingsDataAsyncOperation(
                appState,
                CacheExpirationPolicy.AlwaysExpired,
                true,
                _DataItems(features));
            this.OperationQueue._.Enqueue(getItems);
            // This method does not call _Refresh itself; the screen's values change through the
            // database events or Refresh.
            await this._Await(getItems);
            this.Reload.Running.Value = false;
            this.IsLoading.Value = false;            
        }

        /// <summary>
        /// Generic save path for results that are not data items: it skips unchanged values, runs
        /// func with the current auth token and gateway, and maps the outcome to the command's
        /// ErrorText.
        /// </summary>
        private async Task _SaveImpl<T, TResult>(
            IMvvmCommand<T> command,
            T newValue,
            T oldValue,
            Func<AuthToken, string, T, T, Task<TResult>> func)
            where TResult : IResult
        {
            // object.Equals also treats two nulls as equal, so clearing an already empty value
            // sends nothing.
            if (object.Equals(newValue, oldValue))
            {
                return;
            }

            command.Running.Value = true;
            AppStateSnapshot appState = this.AppState._.TakeSnapshot();
            string gatewayId = appState.CurrentGatewayId;
            try
            {
                TResult result = await func(appState.AuthToken, gatewayId, newValue, oldValue);
                // An unsuccessful result leaves the generic "ERROR" key; a successful one clears
                // any earlier error text.
                command.ErrorText.Value = result.Success ? String.Empty : "ERROR";
            }
            catch (TaskCanceledException)
            {
                // Cancellation does not set error text; it only cancels the command.
                command.Cancel();
            }
            catch (Communications.InternetUnreachableException)
            {
                command.ErrorText.Value = "INTERNET_UNREACHABLE";
            }
            finally
            {
                command.Running.Value = false;
            }
        }

        /// <summary>
        /// Writes one data item: it looks up the cached item for the current gateway, converts the
        /// new value to decimal, and queues a DelegateAsyncOperation that calls SetItems. Running
        /// is true from the queueing until the operation ends.
        /// </summary>
        private async Task _SaveDataItem<T>(
            eDataItemId dataItem,
            IMvvmCommand<T> command,
            string tag,
            T newValue,
            T oldValue,
            Func<T, decimal> converter)
        {
            // The warning does not end the method, so the comparison and the write below still run
            // while the BMS is active.
            if (this.BmsActive == true)
            {
                this.UserMessage.Show(
                    this.PlantSettingsTextProvider._.MsgAttemptedOperationWithReducedControl,
                    this.PlantSettingsTextProvider._.AttemptedOperationWithReducedControlNotification,
                    UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Warning);
            }

            // An edit back to the value already shown sends nothing, though the BMS warning above
            // has already appeared.
            if (object.Equals(newValue, oldValue))
            {
                return;
            }

            command.Running.Value = true;
            AppStateSnapshot appState = this.AppState._.TakeSnapshot();
            string gatewayId = appState.CurrentGatewayId;
            // Data items for these settings are read at zone 0 of the current gateway.
            DataItem item = this.Database._.DataItems.Get(gatewayId, 0, dataItem);
            // converter turns the edited value into the item's numeric form, for example true into
            // 1 for switches, or an int mode key into a decimal.
            SetDataItem setDataItem = SetDataItem.New(item, converter(newValue));
            Func<AsyncOperationBase, Task<IResultInfo<Null>>> func =
                op => this.DataItemService._.SetItems(appState.AuthToken, gatewayId, EnumerableEx.Enumerate(setDataItem), CancellationToken.None);
            // The tag names the operation in the queue, and the snapshot fixes the gateway and
            // token at the time of the tap.
            DelegateAsyncOperation<IResultInfo<Null>> operation = new DelegateAsyncOperation<IResultInfo<Null>>(appState, tag, func, false, true, true, true);
            this.OperationQueue._.Enqueue(operation);
            try
            {
                await operation.Task;
                // Errors saved in the operation are rethrown here, so the catch blocks below map
                // them to error keys.
                operation.ThrowExceptionIfAny();
                command.ErrorText.Value = operation.Result.Success ? String.Empty : "ERROR";
            }
            catch (TaskCanceledException)
            {
                command.Cancel();
            }
            catch (Communications.InternetUnreachableException)
            {
                command.ErrorText.Value = "INTERNET_UNREACHABLE";
            }
            catch (Exception)
            {
                // Any other failure becomes the generic "ERROR" key instead of escaping this async
                // void call chain.
                command.ErrorText.Value = "ERROR";
            }
            finally
            {
                command.Running.Value = false;
            }
        }

        /// <summary>
        /// Finds the label of the selected hybrid mode; with options {0:"A", 1:"B"} and HybridMode
        /// 1 it returns "B", and it returns empty when there are no options or no key matches.
        /// </summary>
        private string _ComputeHybridModeText(PlantSettingsViewModel model)
        {
            if (model.HybridModeOptions.Value == null)
            {
                return String.Empty;
            }

            // ToArray evaluates the filter once, so the checks below do not re-run the query.
            var query = model.HybridModeOptions.Value.Where(x => x.Key == model.HybridMode.Value).ToArray();
            if (query.IsEmpty())
            {
                return String.Empty;
            }

            // In debug builds this checks that each mode key appears only once in the option list.
            Debug.Assert(query.Count() == 1);

            return query.First().Value;
        }

        /// <summary>
        /// Same lookup for the buffer mode, written as one expression: a null option list is
        /// treated as empty, and a null label becomes an empty string.
        /// </summary>
        private static string _ComputeBufferModeText(PlantSettingsViewModel model)
        {
            return model.BufferModeOptions.Value.EmptyIfNull().FirstOrDefault(x => x.Key == model.BufferMode.Value).Value.EmptyIfNull();
        }

        /// <summary>
        /// Copies database state into the properties. itemsFilter limits which items are handled,
        /// and null handles all of them. Items marked error, invalid or hidden are skipped, so
        /// their properties keep their previous value and visibility. Visibility is only ever
        /// switched on here.
        /// </summary>
        private void _Refresh(PlantFeatures features, params eDataItemId[] itemsFilter)
        {
            // Default card when none of the flame, pump or heater items are handled in this pass.
            eSingleStateCard state = eSingleStateCard.Flame;

            // Hybrid plants show 2 icons with a boiler and 1 without; heat pump plants show 2,
            // plus 1 with VMC, for 3.
            if (features.IsHybridSystem)
            {
                this.IconCount.Value = features.HasBoiler ? 2 : 1;
            }
            else if (features.IsHpSystem)
            {
                this.IconCount.Value = 2;
                if (features.HasVmc)
                {
                    this.IconCount.Value += 1;
                }
            }
            else
            {
                this.IconCount.Value = 1;
            }

            var gatewayId = features.GatewayId;
            var plant = this.Database._.Plants.Get(gatewayId);

            this.MeasurementSystem.Value = plant.MeasurementSystem;
            this.PlantName.Value = plant.NameOrDefault();
            this.BmsActive.Value = features.BmsActive.ValueOrDefault();

            // The query asks only for items that are both on this screen's list and requestable by
            // the plant.
            foreach (var item in this.Database._.DataItems.Where(gatewayId, _DataItems(features)))
            {
                if (item.IsError || item.IsInvalid || item.IsHidden)
                {
                    continue;
                }

                // Refresh passes the whole screen list as the filter, so this check drops only
                // items outside that list.
                if (itemsFilter!= null && itemsFilter.Contains(item.ItemId) == false)
                {
                    continue;
                }

                eDataItemId dataItem = item.ItemId;

                // Each case copies the value and turns on visibility; cases that set ranges or
                // steps copy them from the same item, so the editor bounds follow the device.
                switch (dataItem)
                {
                    case eDataItemId.TS_CH_SETTINGA_OFFSET_IN:
                    case eDataItemId.TS_CH_SETTINGB_OFFSET_IN:
                    case eDataItemId.TS_CH_SETTINGA_OFFSET_OUT:
                    case eDataItemId.TS_CH_SETTINGB_OFFSET_OUT:
                    case eDataItemId.InductionBridge:
                        //Irrilevanti, unusued (31-07-2014)
                        break;

                    case eDataItemId.TS_FLAME:
                        // The flame, pump and heater cases each set the card state as well, so
                        // whichever of them the loop reaches last decides SingleCardState.
                        this.IsFlameOn.Value = item.ValueAsBoolean();
                        this.IsFlameOn.IsVisible.Value = true;
                        state = eSingleStateCard.Flame;
                        break;
                    case eDataItemId.VmcState:
                        // When the helper gives no VMC state for the item, Off is shown.
                        this.VmcState.Value = BrineNex.Mobile.Entities.VmcHelper.VmcState(item).GetOrElse(eVmcState.Off);
                        this.VmcState.IsVisible.Value = true;
                        break;

                    case eDataItemId.VmcCovSetpoint:
                        this.VmcCov.IsVisible.Value = true;
                        this.VmcCovRange.Value = item.Range();
                        this.VmcCov.Value = item.Value;
                        break;
                    case eDataItemId.VmcHumiditySetpoint:
                        this.VmcHumidity.IsVisible.Value = true;
                        this.VmcHumidityRange.Value = item.Range();
                        this.VmcHumidity.Value = item.Value;
                        break;
                    case eDataItemId.VmcBoostMode:
                        this.IsVmcBoostModeOn.Value = item.ValueAsBoolean();
                        this.IsVmcBoostModeOn.IsVisible.Value = true;
                        break;
                    case eDataItemId.VmcImmediateBoost:
                        this.IsVmcImmediateBoostOn.Value = item.ValueAsBoolean();
                        this.IsVmcImmediateBoostOn.IsVisible.Value = true;
                        break;
        
                    case eDataItemId.TS_PUMP:
                        this.IsHeatingPumpOn.Value = item.ValueAsBoolean();
                        this.IsHeatingPumpOn.IsVisible.Value = true;
                        state = eSingleStateCard.HeatingPump;
                        break;
                    case eDataItemId.TS_ELECTRIC_HEATER:
                        this.IsResistorOn.Value = item.ValueAsBoolean();
                        this.IsResistorOn.IsVisible.Value = true;
                        state = eSingleStateCard.Resistor;
                        break;
                    case eDataItemId.ModeSilence:
                        this.IsQuiet.Value = item.ValueAsBoolean();
                        // The value is always updated, but the switch is hidden for the Syvono
                        // brand.
                        this.IsQuiet.IsVisible.Value = this.AppSettings._.Brand != eBrand.Syvono;
                        break;
                    // Hybrid only
                    case eDataItemId.HybridMode:
                        // The decimal value is cast to int to match the option keys; a value of 2
                        // selects key 2.
                        this.HybridMode.Value = (int)item.Value;
                        this.HybridMode.IsVisible.Value = true;
                        // The option list comes from the item itself, and setting it triggers the
                        // HybridModeText recomputation set up in the constructor.
                        this.HybridModeOptions.Value = new CompareableList<int, string>(item.OptionDictionary());
                        break;

                    case eDataItemId.ModeAutomaticHeating:
                        this.IsAutomaticThermoregulation.Value = item.ValueAsBoolean();
                        this.IsAutomaticThermoregulation.IsVisible.Value = true; 
                        break;

                // Common changed S2
                    case eDataItemId.BufferMode:
                        this.BufferMode.Value = (int)item.Value;
                        this.BufferMode.IsVisible.Value = true;
                        var dic = item.OptionDictionary();
                        this.BufferModeOptions.Value = new CompareableList<int, string>(dic);
                        break;

                    // HP Only
                    case eDataItemId.AntilegionellaOnOff:
                        this.AntilegionellaOnOff.Value = item.ValueAsBoolean();
                        this.AntilegionellaOnOff.IsVisible.Value = true; 
                        break;
                    case eDataItemId.AntilegionellaTemp:
                        this.AntilegionellaTemp.Value = item.Value;
                        this.AntilegionellaTemp.IsVisible.Value = true;
                        // The allowed temperature range is the overlap of the app's DHW range and
                        // the item's range; for example, 40–60 and 50–70 give 50–60, and ranges
                        // that do not meet give an empty range.
                        this.AntilegionellaTempRange.Value = this.AppSettings._.DhwTempRange.ToDecimal().IntersectOrEmpty(item.Range());
                        this.AntilegionellaTempStep.Value = item.Step;
                        this.AntilegionellaTemp.Label.Value = item.UnitLabel;
                        break;
                    case eDataItemId.AntilegionellaFreq:
                        this.AntilegionellaFreq.Value = item.Value;
                        this.AntilegionellaFreq.IsVisible.Value = true;
                        this.AntilegionellaFreqRange.Value = item.Range();
                        this.AntilegionellaFreqStep.Value = item.Step;
                        this.AntilegionellaFreq.Label.Value = item.UnitLabel;
                        break;
                    case eDataItemId.TS_WATER_PRESSURE:
                        this.Pressure.Value = item.Value;
                        this.Pressure.IsVisible.Value = true; 
                        this.Pressure.Label.Value = item.UnitLabel;
                        break;

                    // Common Non Changed S2
                    case eDataItemId.TS_CH_SETTINGA_TEMP_OUT:
                        this.ChFlowTemp.Value = item.Value;
                        this.ChFlowTemp.IsVisible.Value = true;
                        break;

                    default:
                        break;
                }
            }

            // Set once after the loop, so the card does not change while items are still being
            // read.
            this.SingleCardState.Value = state;

            this.HasVirtualZones.Value = features.HasVirtualZones;
            var zones = this.Database._.Zones.Where(gatewayId);
            // Applies only to plants with virtual zones: the lowest-numbered visible zone in
            // flow-offset-temperature mode supplies FirstVirtFlowOffZoneOpMode and possibly
            // FirstVirtFlowOffZoneTemp.
            if (this.HasVirtualZones)
            {
                // Per ora, per queste macchine può esserci al più una zona virtuale con opmode OP_MODE_FLOW_OFFSET_TEMP
                Zone zone = zones.OrderBy(x => x.ZoneNumber).FirstOrDefault(x => x.IsHidden == false && this.VirtualZonesHelper._.IsOpModeFlowOffsetTemp(gatewayId, x.ZoneNumber));
                // With no such zone, both properties keep their previous values.
                if (zone != null)
                {
                    int zoneNumber = zone.ZoneNumber;
                    // The knob data item id for the chosen zone is both evaluated for the
                    // operative mode and read below as the temperature value.
                    eDataItemId virtualZoneOpMode = features.HasVirtualZones ? this.VirtualZonesHelper._.KnobDataItem(gatewayId, zoneNumber) : EnumHelper<eDataItemId>.Invalid;
                    FirstVirtFlowOffZoneOpMode.Value = this.VirtualZonesHelper._.EvalueateOperativeMode(virtualZoneOpMode);
                    // Both handled modes read the same knob item; any other mode leaves
                    // FirstVirtFlowOffZoneTemp unchanged.
                    switch (FirstVirtFlowOffZoneOpMode.Value)
                    {
                        case eVirtOperativeMode.FlowTemp:
                            {
                                var tempDataItem = this.Database._.DataItems.TryGet(gatewayId, zoneNumber, virtualZoneOpMode);
                                Debug.Assert(tempDataItem != null);
                                if (tempDataItem != null)
                                {
                                    var v = tempDataItem.ToNumericVariable();
                                    // The temperature is shown only when the gateway has exactly
                                    // one zone in total, hidden ones included; with more zones it
                                    // is cleared to null.
                                    if (zones.Count() == 1)
                                    {
                                        this.FirstVirtFlowOffZoneTemp.Value = Convert.ToDecimal(v.Value);
                                    }
                                    else
                                    {
                                        this.FirstVirtFlowOffZoneTemp.Value = null;
                                    }
                                }
                            }
                            break;

                        case eVirtOperativeMode.Temp:
                            {
                                var tempDataItem = this.Database._.DataItems.TryGet(gatewayId, zoneNumber, virtualZoneOpMode);                                
                                if (tempDataItem != null)
                                {
                                    var v = tempDataItem.ToNumericVariable();
                                    if (zones.Count() == 1)
                                    {
                                        this.FirstVirtFlowOffZoneTemp.Value = Convert.ToDecimal(v.Value);
                                    }
                                    else
                                    {
                                        this.FirstVirtFlowOffZoneTemp.Value = null;
                                    }
                                }
                            }
                            break;
                    }
                }
            }

            // Unlike the zone selection above, this check counts hidden zones as well, so any zone
            // in flow-offset-temperature mode hides the automatic thermoregulation temperature.
            this.ShowAutoThermoTemp.Value = 
                features.HasAutomaticThermoregulation
                && (features.HasVirtualZones == false || zones.Any(x => this.VirtualZonesHelper._.IsOpModeFlowOffsetTemp(gatewayId, x.ZoneNumber)) == false);
        }

        /// <summary>
        /// The screen's item list kept in _Items order, narrowed to the items the plant says it can
        /// request; the hash set makes each membership check a single lookup.
        /// </summary>
        private static IEnumerable<eDataItemId> _DataItems(PlantFeatures features)
        {
            var included = Enumerable.ToHashSet(features.RequestableItems());
            // Lazy query: it re-enumerates _Items each time it is enumerated, but reuses the same
            // hash set.
            var query = _Items().Where(x => included.Contains(x));
            return query;
        }

        // Solo quelli necessari per la scheda
        private static IEnumerable<eDataItemId> _Items()
        {
            // This list drives the database query, the expiry check, the reload request and the
            // entity event filter, so an item missing here never reaches the switch in _Refresh.
            yield return eDataItemId.TS_FLAME;
            yield return eDataItemId.TS_PUMP;
            yield return eDataItemId.TS_ELECTRIC_HEATER;

            yield return eDataItemId.ModeAutomaticHeating;

            yield return eDataItemId.ModeSilence;
            yield return eDataItemId.HybridMode;
            yield return eDataItemId.AntilegionellaOnOff;
            yield return eDataItemId.AntilegionellaTemp;
            yield return eDataItemId.AntilegionellaFreq;
            yield return eDataItemId.TS_WATER_PRESSURE;
            yield return eDataItemId.TS_CH_SETTINGA_TEMP_OUT;

            yield return eDataItemId.VmcState;
            yield return eDataItemId.VmcBoostMode;
            yield return eDataItemId.VmcImmediateBoost;
            yield return eDataItemId.VmcCovSetpoint;
            yield return eDataItemId.VmcHumiditySetpoint;

            yield return eDataItemId.BufferMode;
        }

        #region ILoadableViewModel & Refresh & Database Events
        /// <summary>
        /// On each screen activation it decides whether cached data is too old and, if so, starts
        /// an automatic reload flagged by IsLoading.
        /// </summary>
        public override void StartListeningDbEvents()
        {
            base.StartListeningDbEvents();

            // A reload started earlier is still running, so a second one is not queued.
            if (IsLoading == true)
            {
                return; // Reload già in esecuzione
            }

            var gatewayId = this.AppState._.CurrentGatewayId;
            if (gatewayId.IsNullOrBlank())
            {
                return;
            }
            var features = this.Database._.PlantFeatures.Get(gatewayId);
            // Expiry is judged with the Slow policy, and an empty zone list is passed, so zone
            // items are not checked.
            var expired = this.DataItemService._.AnyItemExpired(
                gatewayId, 
                _DataItems(features), 
                zones => EmptyList<Zone>.Instance, 
                CacheExpirationPolicy.Slow);
            // IsLoading must be set before Reload.Execute, because _Reload reads it to treat this
            // as an automatic reload.
            this.IsLoading.Value = expired;

            if (expired)
            {
                // reload expired data
                this.Reload.Execute();
            }
        }

        /// <summary>
        /// Re-reads every item on the screen's list from the database without contacting the plant.
        /// </summary>
        public override void Refresh()
        {
            var gatewayId = this.AppState._.TakeSnapshot().CurrentGatewayId;
            PlantFeatures features = this.Database._.PlantFeatures.Get(gatewayId);
            Debug.Assert(features != null);
            // The filter equals the full screen list, so the effect matches the suppressor-driven
            // refresh that passes null.
            this._Refresh(features, _DataItems(features).ToArray());
        }

        /// <summary>
        /// Only two kinds of entity reach the suppressor: data items on this screen's list and the
        /// current gateway's Plant record. Every other entity is ignored.
        /// </summary>
        protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<SQLite.Repos.IEntity> e)
        {
            {
                var item = e.Value as DataItem;
                // The data item check compares only the item id against the current gateway's
                // list; it does not check which gateway the item belongs to.
                if (item != null && _DataItems(this.Database._.PlantFeatures.Get(this.AppState._.CurrentGatewayId)).Any(x => x == item.ItemId))
                {
                    this.m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
                }
            }
            {
                // Plant changes matter because _Refresh reads the name and measurement system from
                // the Plant record.
                var item = e.Value as Plant;
                if (item != null && item.GatewayId == this.AppState._.CurrentGatewayId)
                {
                    this.m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
                }
            }
        }
        #endregion
    }
}
