/*
 * Shows and edits the settings of the currently selected plant: flame and heating pump status,
 * pressure, system flow temperature and plant name, all read from the local database.
 * StartListeningDbEvents checks whether the cached data items have expired and, if so, sets
 * IsLoading and runs Reload, which queues a reload operation and awaits it. Database changes to
 * relevant data items or to the current plant go through a repeated-event suppressor, whose
 * Survived event re-reads the database and calls _Refresh. Renaming goes through _SaveImpl, which
 * skips unchanged values and reports the outcome on the command's Running and ErrorText
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using System.Collections;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using SQLite.Repos;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Presentation.Infrastructure;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Core.Infrastructure;
using UtilsLite.Collections;


namespace BrineNex.Mobile.Presentation.Heating
{
    public class BsbPlantSettingsViewModel : VwModelBase, ILoadableViewModel
    {
        #region Observable properties

        public ObservableProperty<bool> IsLoading { get; protected set; }
        public ObservableProperty<Int32> IconCount { get; protected set; }          // The number of visible icons in all cards except 'ChFlowTemp'
        public ObservablePropertyEx<bool> IsFlameOn { get; protected set; }
        public ObservablePropertyEx<bool> IsHeatingPumpOn { get; protected set; }
        public ObservablePropertyEx<string> Pressure { get; protected set; }
        public ObservableProperty<string> PlantName { get; protected set; }

        public ObservablePropertyEx<string> ChFlowTemp { get; protected set; }
        public ObservableProperty<eMeasurementSystem> MeasurementSystem { get; protected set; }
        /// <summary>
        /// Which single status card applies; _Refresh sets it to whichever of flame or heating pump
        /// it handled last, defaulting to Flame.
        /// </summary>
        public ObservableProperty<eSingleStateCard> SingleCardState { get; protected set; }
        #endregion
        #region Commands

        // BSB settings
        public IMvvmCommand<string> SavePlantName { get; protected set; }

        // General
        public IMvvmCommand Reload { get; protected set; }
        #endregion
        #region Dependency resolver properties

        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();
        public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();
        public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();

        #endregion
        #region Non-observable members

        /// <summary>
        /// Collapses bursts of database notifications into Survived events, so a batch of updated
        /// items causes fewer refreshes; built with the value 500.
        /// </summary>
        private readonly RepeatedEventSuppressor<Null, EventArgs> m_dbEventSuppressor = new RepeatedEventSuppressor<Null, EventArgs>(500);

        #endregion

        #region Constructor
        /// <summary>Default constructor</summary>
        public BsbPlantSettingsViewModel()
            : base(false)
        {
            // Subscribed in the constructor so that no notification raised after construction is
            // missed.
            m_dbEventSuppressor.Survived += _Handle_DbEventSuppressor_Survived;

            // Commands
            this.Command(x => x.SavePlantName).AlwaysEnabled().Execute(_SavePlantName);
            this.Command(x => x.Reload).AlwaysEnabled().Execute(_Reload);

            // Init invisible
            base.ObservableProperties.OfType<IObservablePropertyEx>().Each(obs =>
                {
                    // Every extended property starts hidden and not dirty; _Refresh sets IsVisible
                    // to true only when it meets a matching data item.
                    obs.IsVisible.Value = false;
                    obs.IsDirty.Value = false;
                });
        }

        #endregion
        #region Event handlers

        private void _Handle_DbEventSuppressor_Survived(object sender, SurvivedEventArgs<Null, EventArgs> e)
        {
            // Reads the gateway from a fresh snapshot, so a refresh after a plant switch uses the
            // new plant's features.
            var curGatewayId = AppState._.TakeSnapshot().CurrentGatewayId;
            var features = Database._.PlantFeatures.Get(curGatewayId);
            // A null filter makes _Refresh process every item it reads, not a subset.
            _Refresh(features, null);
        }

        #endregion

        #region Methods

        #region General

        private async void _SavePlantName(string obj)
        {
            // A null name becomes empty and is cut with Left(12) before comparing with the current
            // PlantName, so a name equal to the shown one sends no request.
            await _SaveImpl(this.SavePlantName, obj.EmptyIfNull().Left(12), this.PlantName.Value, (token, gw, newVal, oldVal) =>
                PlantService._.RenamePlant(token, gw, newVal, System.Threading.CancellationToken.None));
        }

        /// <summary>
        /// Saves a value through a webservice function, if it has changed
        /// </summary>
        /// <typeparam name="T">Data type of <paramref name="newValue"/> and <paramref name="oldValue"/> arguments and of a command's value</typeparam>
        /// <typeparam name="TResult">Result type of the webservice function</typeparam>
        /// <param name="command">Command associated to the operation</param>
        /// <param name="newValue">New value</param>
        /// <param name="oldValue">Old value</param>
        /// <param name="func">
        /// <para>Webservice function to execute.</para>
        /// <para>Arguments: Authentication token, gateway ID, new value, old value.</para>
        /// 
        /// </param>
        private async Task _SaveImpl<T, TResult>(IMvvmCommand<T> command, T newValue, T oldValue, Func<AuthToken, String, T, T, Task<TResult>> func)
            where TResult : IResult
        {
            // object.Equals also handles nulls; when nothing changed, the command's state is left
            // untouched.
            if (object.Equals(newValue, oldValue))
                return;

            // Show downloading animation
            command.Running.Value = true;

            // Take snapshot
            var snapshot = AppState._.TakeSnapshot();
            // Token and gateway come from one snapshot, so they stay consistent even if the
            // current plant changes while the request is pending.
            var gatewayId = snapshot.CurrentGatewayId;

            try
            {
                var result = await func(snapshot.AuthToken, gatewayId, newValue, oldValue);
                // A completed call clears any earlier error text on success or sets "ERROR" on
                // failure.
                command.ErrorText.Value = result.Success ? String.Empty : "ERROR";
            }
            catch (TaskCanceledException)
            {
                // Cancellation resets the command and leaves ErrorText as it was; the finally
                // block still clears Running.
                command.Cancel();
                return;
            }
            catch (Communications.InternetUnreachableException)
            {
                // Only this exception and cancellation are caught; any other exception propagates
                // to the caller after Running is cleared.
                command.ErrorText.Value = "INTERNET_UNREACHABLE";
            }
            finally
            {
                command.Running.Value = false;
            }
        }

        /// <summary>
        /// Reloads the plant settings data
        /// </summary>
        private async void _Reload(object[] obj)
        {
            // Stops a second reload while one is running, but when IsLoading is set (by
            // StartListeningDbEvents) the call proceeds even if Running is already true.
            if (!this.IsLoading && this.Reload.Running)             // If 'IsLoading' is true, allow to run this method (do not accept the 'cancel' request)
                return;

            var curSnapshot = AppState._.TakeSnapshot();

            // Show downloading animation
            this.Reload.Running.Value = !this.IsLoading;        // Do not have a 'running' animation while loading the form

            var curFeatures = Database._.PlantFeatures.Get(curSnapshot.CurrentGatewayId);
            // AlwaysExpired makes the operation treat cached data as stale and request only the
            // items the plant's features can provide.
            var op = new ReloadPlantSettingsDataAsyncOperation(curSnapshot, CacheExpirationPolicy.AlwaysExpired, true, _DataItems(curFeatures));

            OperationQueue._.Enqueue(op);                                                 // Queue the operation
            // Awaiting after enqueueing lets the flags below be cleared only once the queued
            // operation has finished.
            await _Await(op);                                                             // Update the UI when the operation has finished

            this.Reload.Running.Value = false;
            // Clearing IsLoading lets a later StartListeningDbEvents go past its loading check.
            this.IsLoading.Value = false;
        }

        #endregion

        public enum eSingleStateCard
        {
            Flame,
            HeatingPump
        }

        /// <summary>
        /// With a null itemsFilter every read item is considered; otherwise items whose id is not
        /// in the filter are skipped.
        /// </summary>
        private void _Refresh(PlantFeatures features, params eDataItemId[] itemsFilter)
        {
            // Stays Flame when neither status item is present or usable.
            var singleCardState = eSingleStateCard.Flame;

            var gatewayId = features.GatewayId;
            var plant = Database._.Plants.Get(gatewayId);

            // --------- Get data to use in the UI ---------
            // Measurement system
            MeasurementSystem.Value = eMeasurementSystem.Metric;            // Default

            // Plant name
            PlantName.Value = plant.NameOrDefault();

            // Plant status
            var items = Database._.DataItems.Where(gatewayId, _DataItems(features));
            // Counts usable status items, e.g. flame status valid and pump status in error gives
            // 1.
            this.IconCount.Value = items.Where(x => x.ItemId == eDataItemId.FlameStatus ||
                                                    x.ItemId == eDataItemId.HeatingPumpStatus).Count(x => !x.IsError && !x.IsInvalid && !x.IsHidden);

            // Fill UI item by item
            foreach (var item in items)
            {
                // Invalid or hidden items are skipped entirely, so any value and visibility set
                // earlier stay as they were.
                if (item.IsInvalid || item.IsHidden)
                    continue;

                if (itemsFilter != null && !itemsFilter.Contains(item.ItemId))
                    continue;

                switch (item.ItemId)
                {
                    // TotalOpTime is ignored here; it is also never requested by _DataItems.
                    case eDataItemId.TotalOpTime:
                        continue;
                    case eDataItemId.SystemFlowTemp:
                        // An item in error still makes the card visible, but shows "--" instead of
                        // a temperature.
                        ChFlowTemp.Value = item.IsError ? "--" : TemperatureFormatter.FormatTemperature(item.Value, item.Decimals, "°", false);
                        ChFlowTemp.IsVisible.Value = true;
                        break;
                    case eDataItemId.FlameStatus:
                        // Status items in error are skipped, keeping their previous value and
                        // leaving singleCardState unchanged.
                        if (item.IsError)
                            continue;
                        IsFlameOn.Value = item.ValueAsBoolean();
                        IsFlameOn.IsVisible.Value = true;
                        singleCardState = eSingleStateCard.Flame;
                        break;
                    case eDataItemId.HeatingPumpStatus:
                        if (item.IsError)
                            continue;
                        IsHeatingPumpOn.Value = item.ValueAsBoolean();
                        IsHeatingPumpOn.IsVisible.Value = true;
                        // If both status items are usable, the one later in the items sequence
                        // decides the single card state.
                        singleCardState = eSingleStateCard.HeatingPump;
                        break;
                    case eDataItemId.ChPressure:
                        // Pressure is formatted without a unit; the unit text goes to the Label
                        // instead, and "--" is shown on error.
                        Pressure.Value = item.IsError ? "--" : TemperatureFormatter.FormatWithDecimals(item.Value, item.Decimals, String.Empty);
                        Pressure.IsVisible.Value = true;
                        Pressure.Label.Value = item.UnitLabel;
                        break;
                    default:
                        continue;
                }
            }

            SingleCardState.Value = singleCardState;
        }

        private static IEnumerable<eDataItemId> _DataItems(PlantFeatures features)
        {
            // A hash set gives constant-time membership checks in the filter below.
            var requestableDataItems = Enumerable.ToHashSet(features.BsbRequestableItems());

            // The result is lazy: each enumeration re-runs the Where over this fixed list, in this
            // order.
            return new[]
                {
                    eDataItemId.FlameStatus,
                    eDataItemId.HeatingPumpStatus,
                    eDataItemId.ChPressure,
                    eDataItemId.SystemFlowTemp,
                }
                .Where(x => requestableDataItems.Contains(x));        // Only request requestable items
        }

        protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e)
        {
            // DataItem
            var item = e.Value as DataItem;

            // Only data items whose id is among the ids requestable for the current gateway's
            // features trigger a notification.
            if (item != null && _DataItems(Database._.PlantFeatures.Get(AppState._.CurrentGatewayId)).Any(x => x == item.ItemId))
                m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);

            // Plant
            var plant = e.Value as Plant;
            // Plant changes notify only when they belong to the currently selected gateway.
            if (plant != null)
                if (plant.GatewayId == AppState._.CurrentGatewayId)                         // Only for current plants
                    m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
        }


        public override void StartListeningDbEvents()
        {
            /* CAUTION: The form can only be refreshed when all the data is present.
             * This requires using two separate method calls, and/or setting the 'IsLoading' property.               */

            base.StartListeningDbEvents();

            // Do not refresh while the view is loading
            if (IsLoading)
                return;

            // Skip unselected plants
            var gatewayId = AppState._.CurrentGatewayId;
            // Nothing is loaded when no plant is selected, i.e. the gateway id is null or blank.
            if (gatewayId.IsNullOrBlank(true))
                return;

            // Continue only if the data was already downloaded
            var curFeatures = Database._.PlantFeatures.Get(gatewayId);
            // Uses the Slow expiration policy and no zones; the result becomes IsLoading, so the
            // Reload below runs past its running guard and shows no running animation.
            var b = DataItemService._.AnyItemExpired(gatewayId, _DataItems(curFeatures), zones => Enumerable.Empty<Zone>(), CacheExpirationPolicy.Slow);
            this.IsLoading.Value = b;
            if (b)
                Reload.Execute();
        }

        public override void Refresh()
        {
            // CAUTION - Keep in sync the code of this method with 'StartListeningDbEvents()'

            var snapshot = AppState._.TakeSnapshot();
            var curFeatures = Database._.PlantFeatures.Get(snapshot.CurrentGatewayId);
            // Passes the requestable item ids as an explicit filter, unlike the suppressor
            // handler, which passes null.
            _Refresh(curFeatures, _DataItems(curFeatures).ToArray());
        }

        #endregion
    }
}
