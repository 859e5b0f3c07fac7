/*
 * Checks that the gateway has really applied the plant-level settings the app expects, once
 * earlier commands have been sent. Before the operation is queued, OnBeforeEnqueue saves the
 * locally stored PlantData as the expected state. When it runs, it may wait, then fetches fresh
 * data from the service, bypassing the cache, and compares it field by field with that saved copy.
 * The first mismatch is logged and ends the run as a failure. Cancellation is checked between
 * steps and throws rather than returning a result.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;


namespace BrineNex.Mobile.Core.Operations
{
    public class SynchronizePlantDataAsyncOperation : AsyncOperationBase
    {
        [Inject]
        public IPlantService PlantService { get; set; }


        [Inject]
        public IAppEnvironment AppEnvironment { get; set; }


        /// <summary>
        /// Snapshot of the local PlantData taken in OnBeforeEnqueue; _DoRunAsync relies on it being
        /// set first.
        /// </summary>
        private PlantData m_expected;


        [SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
        internal SynchronizePlantDataAsyncOperation(AppStateSnapshot appState)
            : base(eOperationId.SynchronizePlantData, appState)
        {
        }


        [DebuggerStepThrough]
        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            var cancellationToken = m_cancellationTokenSource.Token;

            // When no earlier operation in the chain performs synchronization, the run waits
            // SyncDelay to give the gateway time to apply changes; otherwise it starts comparing
            // at once.
            if (PreviousOperation == null || !PreviousOperation.PerformsSynchronization)
            {
                    // le singole operazioni non danno feedback quindi aspetto per simulare che l'operazione è andata a buon fine
                await TaskEx.Delay(SyncDelay, cancellationToken).ConfigureAwait(false);
                cancellationToken.ThrowIfCancellationRequested();
            }


                // per le centraline galileo: effettuo entrambe
            var blockingErrorsResult = await PlantService.GetBlockingErrors(m_appState.AuthToken, m_appState.CurrentGatewayId, AppEnvironment.SystemCulture, CacheExpirationPolicy.AlwaysExpired, cancellationToken).ConfigureAwait(false);


            // CacheExpirationPolicy.AlwaysExpired forces a fresh read, so the comparison never
            // runs against data cached before the change.
            var dataResult = await PlantService.GetData(m_appState.AuthToken, m_appState.CurrentGatewayId, -1, CacheExpirationPolicy.AlwaysExpired, false, cancellationToken).ConfigureAwait(false);
            if (!dataResult.Success)
            {
                return ResultInfo.Failure("PlantService.GetData failed (GW_{0})".FormatMe(m_appState.CurrentGatewayId));
            }
            var actual = dataResult.Result;


            cancellationToken.ThrowIfCancellationRequested();
            // The checks run in a fixed order: PlantMode, AutomaticThermoregulation, HolidayUntil,
            // then DhwComfortTemp. Only the first field that differs is reported.
            if (actual.PlantMode.Value != m_expected.PlantMode.Value)
            {
                var error = "\"PlantData.PlantMode\" is different from the expected value (GW_{0})".FormatMe(m_appState.CurrentGatewayId);
                Logger.WriteWarning(error);
                return ResultInfo.Failure(error);
            }


            cancellationToken.ThrowIfCancellationRequested();
            if (actual.AutomaticThermoregulation != m_expected.AutomaticThermoregulation)
            {
                var error = "\"PlantData.AutomaticThermoregulation\" is different from the expected value (GW_{0})".FormatMe(m_appState.CurrentGatewayId);
                Logger.WriteWarning(error);
                return ResultInfo.Failure(error);
            }


            cancellationToken.ThrowIfCancellationRequested();
            // Unlike the other checks, this failure carries no message; the text goes only to the
            // log.
            if (actual.HolidayUntil != m_expected.HolidayUntil)
            {
                Logger.WriteWarning("\"PlantData.HolidayUntil\" is different from the expected value (GW_{0})".FormatMe(m_appState.CurrentGatewayId));
                return ResultInfo.Failure();
            }


            cancellationToken.ThrowIfCancellationRequested();
            // Both domestic hot water comfort values are converted to decimal before they are
            // compared.
            if ((decimal)actual.DhwComfortTemp.Value != (decimal)m_expected.DhwComfortTemp.Value)
            {
                var error = "\"PlantData.DhwComfortTemp\" is different from the expected value (GW_{0})".FormatMe(m_appState.CurrentGatewayId);
                Logger.WriteWarning(error);
                return ResultInfo.Failure(error);
            }


            return ResultInfo.Success();
        }


        /// <summary>
        /// Runs before queuing, so the expected state reflects the database at the moment the
        /// command was issued, not when the operation finally runs.
        /// </summary>
        internal override void OnBeforeEnqueue()
        {
            m_expected = Database.PlantData.Get(m_appState.CurrentGatewayId);
        }
    }
}
