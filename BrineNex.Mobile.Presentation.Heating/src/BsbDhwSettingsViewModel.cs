/*
 * Shows and edits the hot water settings of a BSB plant. It reads stored plant data, plant
 * features and the hot water time program from the local database into observable properties, and
 * sends mode and temperature changes as queued async operations. The constructor wires the
 * computed ranges and the commands, and seeds the defaults. StartListeningDbEvents runs Reload
 * when the cached plant data has expired. Database updates for the current gateway pass through a
 * repeated-event suppressor, whose Survived event calls _Refresh. _Refresh leaves fields whose
 * IsDirty flag is set untouched, and a save clears those flags only when it succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BrineNex.Common.TimeProg;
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
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using EventArgs = System.EventArgs;

namespace BrineNex.Mobile.Presentation.Heating
{
    public class BsbDhwSettingsViewModel : VwModelBase, ILoadableViewModel
    {
        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();
        public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();
        public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();
        public readonly Injectable<IBsbDhwTextProvider> TextProvider = new Injectable<IBsbDhwTextProvider>();

        /// <summary>
        /// Collapses bursts of plant-data notifications. Only events that get through it raise
        /// Survived, which triggers _Refresh.
        /// </summary>
        private readonly RepeatedEventSuppressor<Null, EventArgs> m_dbEventSuppressor = new RepeatedEventSuppressor<Null, EventArgs>(500);
        /// <summary>
        /// Display text for each mode. _Refresh indexes this map with the device's allowed options
        /// and its current mode, so a mode with no entry here throws KeyNotFoundException.
        /// </summary>
        private Dictionary<eBsbDhwMode, String> m_modeOptionMap = new Dictionary<eBsbDhwMode, String>(3);

        public ObservableProperty<Boolean> IsLoading { get; protected set; }
        
        public ObservableProperty<Boolean> IsDhwProgSupported { get; protected set; }
        
        public ObservableProperty<eMeasurementSystem> MeasurementSystem { get; protected set; }
        
        public ObservablePropertyEx<Decimal> AccordionTemp { get; protected set; }
        
        public ObservablePropertyEx<String> AccordionMode { get; protected set; }
        
        public ObservablePropertyEx<Decimal> ComfortTemp { get; protected set; }
        
        public ObservablePropertyEx<Decimal> ReducedTemp { get; protected set; }
        
        public ObservablePropertyEx<Decimal> StorageTemp { get; protected set; }

        public ObservablePropertyEx<eBsbDhwMode> DhwMode { get; protected set; }
        
        public ObservableProperty<CompareableList<eBsbDhwMode, String>> DhwModeSettableOptions { get; protected set; }

        public ObservableProperty<Range<Decimal>> ComfortTempRange { get; set; }

        public ObservableProperty<Range<Decimal>> ReducedTempRange { get; set; }

        public ObservableProperty<Range<Decimal>> WideRange { get; protected set; }

        public ObservableProperty<Range<Decimal>> ComfortTempRangeAttempted { get; protected set; }

        public ObservableProperty<Range<Decimal>> ReducedTempRangeAttempted { get; protected set; }

        public IMvvmCommand Reload { get; protected set; }
        
        public IMvvmCommand SaveTemp { get; protected set; }
        
        public IMvvmCommand SaveMode { get; protected set; }

        public BsbDhwSettingsViewModel() : base(false)
        {
            m_dbEventSuppressor.Survived += _Handle_DbEventSuppressor_Survived;

            // WideRange is recomputed whenever either device range changes.
            this.Compute(x => x.WideRange).DependsOn(x => x.ComfortTempRange).DependsOn(x => x.ReducedTempRange)
                .Apply(_WideRange);

            // Depends on ReducedTemp because the current reduced value becomes the lower bound of
            // the comfort range.
            this.Compute(x => x.ComfortTempRangeAttempted).DependsOn(x => x.ComfortTempRange).DependsOn(x => x.ReducedTemp)
                .Apply(_ComfortTempRangeAttempted);

            // Depends on ComfortTemp because the current comfort value becomes the upper bound of
            // the reduced range.
            this.Compute(x => x.ReducedTempRangeAttempted).DependsOn(x => x.ReducedTempRange).DependsOn(x => x.ComfortTemp)
                .Apply(_ReducedTempRangeAttempted);

            this.Command(x => x.SaveTemp).AlwaysEnabled().Execute(_SaveTemp);
            
            this.Command(x => x.SaveMode).AlwaysEnabled().Execute(_SaveMode);
            
            this.Command(x => x.Reload).AlwaysEnabled().Execute(_Reload);
            
            // Both ranges start at the app-setting bounds until _Refresh replaces them with the
            // device min and max.
            var tempRange = AppSettings._.DhwTempRange;
            var tempRangeDecimal = new Range<Decimal>(((Decimal) tempRange.LowerBound), ((Decimal) tempRange.UpperBound));

            ComfortTempRange.Value = tempRangeDecimal;
            ReducedTempRange.Value = tempRangeDecimal;

            // Starts as Invalid, so _SaveMode matches no case and sends nothing until a real mode
            // is loaded.
            DhwMode.Value = EnumHelper<eBsbDhwMode>.Invalid;
            
            // Hides every extended property and clears its dirty flag; _Refresh later makes the
            // relevant ones visible.
            ObservableProperties.OfType<IObservablePropertyEx>().Each(x =>
            {
                x.IsVisible.Value = false;
                x.IsDirty.Value = false;
            });

            m_modeOptionMap.Add(eBsbDhwMode.Off, TextProvider._.OffMode);
            m_modeOptionMap.Add(eBsbDhwMode.On, TextProvider._.OnMode);
            m_modeOptionMap.Add(eBsbDhwMode.Eco, TextProvider._.EcoMode);
        }

        private async void _Reload(Object[] obj)
        {
            // Skips a second reload while one is already running, except during the initial load
            // (IsLoading true), when Running is never set.
            if (IsLoading == false && Reload.Running)
            {
                return;
            }

            // Runs before the fetch. _Refresh overwrites ComfortTemp, ReducedTemp and DhwMode only
            // when their IsDirty is false.
            ResetDirty();

            // One snapshot supplies both the auth token and the gateway id, so the request uses a
            // consistent pair.
            var appState = AppState._.TakeSnapshot();

            // While IsLoading is true, Running stays false and the loading indicator alone shows
            // progress; otherwise the command is marked as running.
            Reload.Running.Value = IsLoading == false;
            
            // AlwaysExpired forces a fresh fetch instead of a cached answer. The stored data it
            // writes reaches this view through _OnEntityAddedOrUpdated.
            var operation = new DelegateAsyncOperation<IResultInfo<Null>>(appState, "ReloadDhw",
                op => PlantService._.GetHomeData(appState.AuthToken, appState.CurrentGatewayId,
                    new Int32?(-1), CacheExpirationPolicy.AlwaysExpired, false, op, System.Threading.CancellationToken.None));

            OperationQueue._.Enqueue(operation);

            // Both flags are cleared after the operation finishes, whatever its result.
            await _Await(operation);

            Reload.Running.Value = false;

            IsLoading.Value = false;
        }

        /// <summary>
        /// Sends the selected mode. Only Off and On enqueue an operation; Eco and Invalid send
        /// nothing, which matches Eco being left out of DhwModeSettableOptions.
        /// </summary>
        private void _SaveMode(Object[] obj)
        {
            var appState = AppState._.TakeSnapshot();

            Action<AsyncOperationBase> completion = op =>
            {
                // If the save fails, the flag stays set, so _Refresh keeps the user's unsaved
                // choice instead of the device value.
                if (op.Result.Success)
                {
                    DhwMode.IsDirty.Value = false;
                }
            };

            switch (DhwMode.Value)
            {
                case eBsbDhwMode.Off:
                {
                    OperationQueue._.Enqueue(new SetBsbDhwOffAsyncOperation(appState), completion);
                }
                    break;
                case eBsbDhwMode.On:
                {
                    OperationQueue._.Enqueue(new SetBsbDhwOnAsyncOperation(appState), completion);
                }
                    break;
            }
        }

        private void _SaveTemp(Object[] obj)
        {
            // Comfort and reduced temperatures are always sent together for the Dhw program, even
            // if only one was edited.
            var operation = new SetBsbTemperatureAsyncOperation(AppState._.TakeSnapshot(), eProgId.Dhw,
                ComfortTemp.Value, ReducedTemp.Value);

            OperationQueue._.Enqueue(operation, op =>
            {
                if (op.Result.Success)
                {
                    ComfortTemp.IsDirty.Value = false;

                    ReducedTemp.IsDirty.Value = false;
                }
            });
        }

        /// <summary>
        /// Rebuilds the displayed state from stored data for features.GatewayId, while the mode
        /// block reads the gateway from AppState.
        /// </summary>
        private void _Refresh(PlantFeatures features)
        {
            var gatewayId = features.GatewayId;
            var plant = Database._.Plants.Get(gatewayId);

            MeasurementSystem.Value = eMeasurementSystem.Metric;

            var bsbPlantData = Database._.BsbPlantData.Get(gatewayId);

            StorageTemp.Value = ((Decimal) bsbPlantData.DhwStorageTemp);
            StorageTemp.IsVisible.Value = true;
            StorageTemp.Label.Value = "°C";
            // Final visibility: the storage temperature is shown only when a probe exists and
            // reports no error.
            StorageTemp.IsVisible.Value = bsbPlantData.HasDhwStorageProbe &&
                                          bsbPlantData.DhwStorageTempError == false;

            AccordionTemp.IsVisible.Value = features.IsDhwProgSupported.ValueOrDefault();
            
            {
                var canEditComfort = false;
                var canEditReduced = false;

                var dhwMode = Database._.BsbPlantData.Get(AppState._.CurrentGatewayId).DhwMode;

                var options = new CompareableList<eBsbDhwMode, String>();
                // Pairs each mode the device allows with its display text.
                options.AddRange(dhwMode.AllowedOptions.Select(option => new KeyValuePair<eBsbDhwMode, String>(option, m_modeOptionMap[option])));

                // Eco can be shown as the current mode but not chosen. For example, allowed Off,
                // On, Eco gives settable Off, On.
                DhwModeSettableOptions.Value = new CompareableList<eBsbDhwMode, String>(options.Where(x => x.Key != eBsbDhwMode.Eco));

                AccordionMode.Value = m_modeOptionMap[dhwMode.Value];

                // Eco makes both temperatures read-only, Off and On make them editable, and any
                // other value throws ArgumentOutOfRangeException.
                switch (dhwMode.Value)
                {
                    case eBsbDhwMode.Off:
                        canEditComfort = true;
                        canEditReduced = true;
                        break;
                    case eBsbDhwMode.On:
                        canEditComfort = true;
                        canEditReduced = true;
                        break;
                    case eBsbDhwMode.Eco:
                        canEditComfort = false;
                        canEditReduced = false;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                ComfortTemp.IsVisible.Value = true;
                // The reduced temperature is shown only when the device defines it.
                ReducedTemp.IsVisible.Value = bsbPlantData.DhwReducedTemp.IsDefined();
                ComfortTemp.IsEnabled.Value = canEditComfort;
                ReducedTemp.IsEnabled.Value = canEditReduced;

                // Keeps an unsaved edit; otherwise it loads the device value and marks the field
                // clean.
                if (ComfortTemp.IsDirty == false)
                {
                    ComfortTemp.Value = ((Decimal) bsbPlantData.DhwComfortTemp.Value);
                    ComfortTemp.ResetDirty();
                }

                // The device min and max feed ComfortTempRangeAttempted and WideRange through the
                // dependencies set in the constructor.
                var comfortTempRange = new Range<Decimal>(((Decimal) bsbPlantData.DhwComfortTemp.Min),
                    ((Decimal) bsbPlantData.DhwComfortTemp.Max));

                ComfortTempRange.Value = comfortTempRange;
                ComfortTemp.Label.Value = "°C";

                if (ReducedTemp.IsDirty == false)
                {
                    ReducedTemp.Value = ((Decimal) bsbPlantData.DhwReducedTemp.Value);
                    ReducedTemp.ResetDirty();
                }

                var reducedTempRange = new Range<Decimal>(((Decimal) bsbPlantData.DhwReducedTemp.Min),
                    ((Decimal) bsbPlantData.DhwReducedTemp.Max));

                ReducedTempRange.Value = reducedTempRange;
                ReducedTemp.Label.Value = "°C";

                // Keeps an unsaved mode choice in the same way as the temperatures.
                if (DhwMode.IsDirty == false)
                {
                    DhwMode.Value = dhwMode.Value;
                    DhwMode.ResetDirty();
                }

                DhwMode.IsVisible.Value = true;
            }

            if (features.IsDhwProgSupported.ValueOrDefault())
            {
                IsDhwProgSupported.Value = true;

                var datePlant = plant.LocalTime(Clock._);

                var dhwTimeProg = Database._.TimeProgs.GetOrDefault(features.GatewayId, eProgId.Dhw).WeeklyPlan;

                // In ComfortOrReduced mode the program gives only a level: id 0 shows ReducedTemp,
                // and any other id shows ComfortTemp.
                if (dhwTimeProg.Mode == eTimeProgMode.ComfortOrReduced)
                {
                    AccordionTemp.Value = dhwTimeProg.CurrentTemperatureId(datePlant) == 0
                        ? ReducedTemp.Value
                        : ComfortTemp.Value;
                }
                else
                {
                    // In other modes the program supplies the temperature directly for the plant's
                    // local time.
                    AccordionTemp.Value = dhwTimeProg.CurrentTemperature(datePlant);
                }
            }
            else
            {
                IsDhwProgSupported.Value = false;

                // Without a time program, the summary always shows the comfort temperature.
                AccordionTemp.Value = ComfortTemp.Value;
            }
        }

        /// <summary>
        /// Takes the union of both device ranges and clips it to the app-setting bounds. Example:
        /// comfort 40–65 and reduced 10–40 give 10–65; clipped to 5–60 this yields 10–60. If either
        /// range is null, the result is Empty.
        /// </summary>
        private Range<Decimal> _WideRange(BsbDhwSettingsViewModel bsbDhwSettingsViewModel)
        {
            if (ComfortTempRange.IsNull() || ReducedTempRange.IsNull())
            {
                return Range<Decimal>.Empty;
            }

            var range = ComfortTempRange.Value.Union(ReducedTempRange.Value);
            var appSettings = AppSettings._.DhwTempRange;

            return range.IntersectOrEmpty(new Range<Decimal>((Decimal) appSettings.LowerBound,
                (Decimal) appSettings.UpperBound));
        }

        /// <summary>
        /// The lower bound is the device's reduced minimum clipped to the app-setting bounds, and
        /// the upper bound is the current comfort value, so reduced cannot exceed comfort. Example:
        /// reduced 10–60, app 5–65, comfort 55 gives 10–55.
        /// </summary>
        private Range<Decimal> _ReducedTempRangeAttempted(BsbDhwSettingsViewModel arg)
        {
            if (arg.ReducedTempRange.IsNull())
            {
                return Range<Decimal>.Empty;
            }

            return new Range<Decimal>(
                arg.ReducedTempRange.Value.IntersectOrEmpty(
                    AppSettings._.DhwTempRange.ToDecimal()).LowerBound,
                arg.ComfortTemp.Value);
        }

        /// <summary>
        /// Mirrors the reduced case: the lower bound is the current reduced value, and the upper
        /// bound is the device comfort maximum clipped to the app-setting bounds. Example: comfort
        /// 40–70, app 5–65, reduced 35 gives 35–65.
        /// </summary>
        private Range<Decimal> _ComfortTempRangeAttempted(BsbDhwSettingsViewModel arg)
        {
            if (arg.ComfortTempRange.IsNull())
            {
                return Range<Decimal>.Empty;
            }
            var range = arg.ComfortTempRange.Value;
            range = range.IntersectOrEmpty(AppSettings._.DhwTempRange.ToDecimal());
            range = new Range<Decimal>(arg.ReducedTemp.Value, range.UpperBound);
            return range;
        }

        /// <summary>
        /// Ignores every entity that is not BsbPlantData for the current gateway. Matching updates
        /// go to the suppressor rather than straight to _Refresh, so a burst of updates yields
        /// fewer refreshes.
        /// </summary>
        protected override void _OnEntityAddedOrUpdated(Object sender, EventArgs<IEntity> e)
        {
            var bsbPlantData = e.Value as BsbPlantData;
            if (bsbPlantData == null || bsbPlantData.GatewayId != AppState._.CurrentGatewayId)
            {
                return;
            }

            m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
        }

        /// <summary>
        /// Refreshes at once from stored data for the gateway in a fresh AppState snapshot.
        /// </summary>
        public override void Refresh()
        {
            var gatewayId = AppState._.TakeSnapshot().CurrentGatewayId;
            var features = Database._.PlantFeatures.Get(gatewayId);

            _Refresh(features);
        }

        public override void StartListeningDbEvents()
        {
            // The base listener is started first, so database events are handled even if no reload
            // follows.
            base.StartListeningDbEvents();

            var gatewayId = AppState._.CurrentGatewayId;

            if (gatewayId.IsNullOrBlank())
            {
                return;
            }

            var bsbPlantData = Database._.BsbPlantData.Get(gatewayId);

            // Sets IsLoading to whether the stored plant data has expired under the default cache
            // policy. Because IsLoading is set before Reload runs, the guard in _Reload lets this
            // reload through.
            var fetch = CacheExpirationPolicy.Default.IsExpired(bsbPlantData);

            IsLoading.Value = fetch;
            
            if (fetch)
            {
                Reload.Execute();
            }
        }

        /// <summary>
        /// Runs when a notification gets through the suppressor, and refreshes with the current
        /// gateway's features.
        /// </summary>
        private void _Handle_DbEventSuppressor_Survived(Object sender,
            SurvivedEventArgs<Null, EventArgs> e)
        {
            var gatewayId = AppState._.TakeSnapshot().CurrentGatewayId;
            var features = Database._.PlantFeatures.Get(gatewayId);

            _Refresh(features);
        }
    }
}
