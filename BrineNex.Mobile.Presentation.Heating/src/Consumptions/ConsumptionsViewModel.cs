/*
 * Backs the heating consumptions screen. It picks which energy series the plant shows and decides
 * whether the charts may switch from energy to currency view. It also keeps the two chart modes in
 * step with stored preferences. The constructor and Refresh both allow currency view only when
 * costs are configured. The switch commands write the chosen mode to the default preferences
 * before updating the observable. FetchDataAsync queues one background operation that downloads
 * report data again through the report service.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Demo;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Presentation.Infrastructure;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Presentation.Heating.Consumptions
{
    public class ConsumptionsViewModel : VwModelBase
    {
        #region Properties

        public readonly Injectable<IReportService> ReportService = new Injectable<IReportService>();
        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();

        public ObservableProperty<eViewMode> DonutViewMode { get; protected set; }
        public ObservableProperty<eViewMode> StackBarViewMode { get; protected set; }
        public ObservableProperty<bool> CanSwitchToCurrencyView { get; protected set; }
        /// <summary>
        /// Filled by Refresh only while it is null or empty, so later refreshes keep the first list
        /// built.
        /// </summary>
        public ObservableProperty<CompareableList<eEnergy>> Energies { get; protected set; }
        public ObservableProperty<CompareableList<int, String>> GasEnergyUnitOptions { get; protected set; }
        public ObservableProperty<String> StackColumnCardTitle { get; protected set; }

        /// <summary>
        /// Mirrors the plant preference flag for the custom-log disclaimer and is reloaded on every
        /// Refresh.
        /// </summary>
        public ObservableProperty<bool> ShowExpCustomLog { get; protected set; }

        public IMvvmCommand<eViewMode> SwitchDonutMode { get; protected set; }
        public IMvvmCommand<eViewMode> SwitchStackBarMode { get; protected set; }
        public IMvvmCommand CustomLogExpirationClosed { get; protected set; }

        #endregion Properties

        #region Ctor

        public ConsumptionsViewModel()
            : base(false)
        {
            this.Command(x => x.SwitchDonutMode).AlwaysEnabled().Execute(_SwitchDonutMode);
            this.Command(x => x.SwitchStackBarMode).AlwaysEnabled().Execute(_SwitchStackBarMode);
            this.Command(x => x.CustomLogExpirationClosed).AlwaysEnabled().Execute(_CustomLogExpirationClosed);

            // Clears the stored currency flags up front when costs can't support currency view, so
            // a saved preference can't bring back a currency mode. The preference is written back
            // even when nothing changed.
            var preference = Database.Value.Preferences.GetDefault();
            var features = Database._.PlantFeatures.Get(AppState._.CurrentGatewayId);

            if (!_CanSwitchToCurrencyView(features))
            {
                preference.ShowConsumptionsAsCurrency = false;
                preference.ShowDonutConsumptionsAsCurrency = false;
            }

            Database.Value.Preferences.AddOrUpdate(preference);
        }

        #endregion Ctor

        #region Commands Handler

        /// <summary>
        /// Ignores a currency request while currency view is disallowed, and does nothing when the
        /// mode is unchanged. Otherwise it stores the choice as ShowConsumptionsAsCurrency before
        /// updating the observable, so the next Refresh restores the same mode.
        /// </summary>
        private void _SwitchStackBarMode(eViewMode viewMode)
        {
            if (viewMode == eViewMode.Currency && !CanSwitchToCurrencyView)
                return;

            if (StackBarViewMode.Value == viewMode)
                return;

            var p = Database.Value.Preferences.GetDefault();
            p.ShowConsumptionsAsCurrency = viewMode == eViewMode.Currency;
            Database.Value.Preferences.AddOrUpdate(p);

            StackBarViewMode.Value = viewMode;
        }

        /// <summary>
        /// Same flow as the stack-bar switch, but stored in ShowDonutConsumptionsAsCurrency, so the
        /// two charts keep separate modes.
        /// </summary>
        private void _SwitchDonutMode(eViewMode viewMode)
        {
            if (viewMode == eViewMode.Currency && !CanSwitchToCurrencyView)
                return;

            if (DonutViewMode.Value == viewMode)
                return;

            var p = Database.Value.Preferences.GetDefault();
            p.ShowDonutConsumptionsAsCurrency = viewMode == eViewMode.Currency;
            Database.Value.Preferences.AddOrUpdate(p);

            DonutViewMode.Value = viewMode;
        }

        /// <summary>
        /// Copies the plant's CustomLogExpiresOn into the gateway's plant preferences as
        /// LastConsumptionCustomLog, recording which expiry was closed.
        /// </summary>
        private void _CustomLogExpirationClosed(object[] obj)
        {
            var plant = Database._.Plants.Get(AppState._.CurrentGatewayId);
            var plantPrefs = Database._.PlantPreferences.Get(AppState._.CurrentGatewayId);
            plantPrefs.LastConsumptionCustomLog = plant.CustomLogExpiresOn;
            Database._.PlantPreferences.AddOrUpdate(plantPrefs);
        }

        #endregion Commands Handler

        #region Methods

        public override void Refresh()
        {
            var gatewayId = AppState._.CurrentGatewayId;
            var features = Database._.PlantFeatures.Get(gatewayId);
            PlantPreference pp;

            // Example: a hybrid plant with a boiler and solar gets ConsumedElectricity,
            // ConsumedGas and ProducedSolar. A plant that is neither hybrid nor heat pump gets
            // ConsumedGas. The hybrid check comes first, so a hybrid plant never reaches the
            // heat-pump branch.
            if (Energies.Value.IsNullOrEmpty())
            {
                var list = new CompareableList<eEnergy>();
                if (HpCascadeHelper.IsHybridSystemForConsumptions(features))
                {
                    list.Add(eEnergy.ConsumedElectricity);
                    if (features.HasBoiler)
                        list.Add(eEnergy.ConsumedGas);
                }
                else if (HpCascadeHelper.IsHpSystemForConsumptions(features))
                    list.Add(eEnergy.ConsumedElectricity);
                else
                    list.Add(eEnergy.ConsumedGas);

                if (features.HasSolar)
                    list.Add(eEnergy.ProducedSolar);

                // Ventilation consumption is added only for the R2 variant.
                if (features.HasVmc && features.IsVmcR2)
                    list.Add(eEnergy.VmcElectricity);

                Energies.Value = list;
            }

            // When currency isn't allowed, both charts are forced to energy whatever the stored
            // preferences say.
            CanSwitchToCurrencyView.Value = _CanSwitchToCurrencyView(features);
            if (CanSwitchToCurrencyView)
            {
                var p = Database._.Preferences.GetDefault();
                StackBarViewMode.Value = p.ShowConsumptionsAsCurrency ? eViewMode.Currency : eViewMode.Energy;
                DonutViewMode.Value = p.ShowDonutConsumptionsAsCurrency ? eViewMode.Currency : eViewMode.Energy;
            }
            else
            {
                StackBarViewMode.Value = eViewMode.Energy;
                DonutViewMode.Value = eViewMode.Energy;
            }

            pp = Database._.PlantPreferences.Get(AppState._.CurrentGatewayId);
            ShowExpCustomLog.Value = pp.ShowConsumptionCustomLogDisclamer;
        }

        protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e) { }

        /// <summary>
        /// Currency view needs a cost for each energy consumed. A hybrid plant needs electricity
        /// and gas costs, and a heat pump needs the electricity cost. Any other plant needs both
        /// gas and electricity costs. Missing consumption settings for the gateway give false.
        /// </summary>
        private Boolean _CanSwitchToCurrencyView(PlantFeatures features)
        {
            var costs = Database._.ConsumptionSettings.TryGet(features.GatewayId);
            if (costs == null)
                return false;

            if (HpCascadeHelper.IsHybridSystemForConsumptions(features))
                return costs.ElectricityCost.HasValue && costs.GasCost.HasValue;

            if (HpCascadeHelper.IsHpSystemForConsumptions(features))
                return costs.ElectricityCost.HasValue;

            if (costs.GasCost.HasValue)
                return costs.ElectricityCost.HasValue;

            return false;
        }

        /// <summary>
        /// Returns at once, and the download runs later on the operation queue. Skips when not
        /// authenticated, when there is no current gateway, for BSB plants, or while an operation
        /// tagged FetchReportsData is pending, so repeated calls queue at most one fetch.
        /// </summary>
        public void FetchDataAsync()
        {
            // The snapshot fixes the token and gateway for this call, so the queued work uses the
            // values checked here.
            var s = AppState._.TakeSnapshot();
            var authToken = s.AuthToken;
            if (!authToken.Authenticated || !s.HasCurrentGateway)
                return;

            var isBsb = Database._.Plants.Get(s.CurrentGatewayId).IsBsb;
            if (isBsb)
                return;

            var features = Database._.PlantFeatures.Get(s.CurrentGatewayId);

            if (OperationQueue._.PendingOperations().OfType<DelegateAsyncOperation>().Any(x => x.Tag == "FetchReportsData"))
                return;

            OperationQueue._.Enqueue(
                new DelegateAsyncOperation
                (
                    s,
                    "FetchReportsData",
                    async op =>
                    {
                        await _FetchData(authToken, features);
                    },
                    false, false, false
                )
            );
        }

        /// <summary>
        /// Downloads consumption sequences, then the energy account, then (with solar) production
        /// sequences, one after another. A failure goes to ExceptionManager and skips the remaining
        /// requests. It is not rethrown to the queue.
        /// </summary>
        private async Task _FetchData(AuthToken authToken, PlantFeatures features)
        {
            var gatewayId = features.GatewayId;
            // AlwaysExpired treats any cached report as stale, forcing a download.
            ICacheExpirationPolicy cepForcingDownload = CacheExpirationPolicy.AlwaysExpired;

            try
            {
                await ReportService._.ConsKwhSequences(authToken, gatewayId, cepForcingDownload, CancellationToken.None);
                await ReportService._.EnergyAccount(authToken, gatewayId, cepForcingDownload, CancellationToken.None);
                if (features.HasSolar)
                    await ReportService._.ProdKwhSequences(authToken, gatewayId, cepForcingDownload, CancellationToken.None);
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex);
            }
        }

        #endregion Methods
    }
}
