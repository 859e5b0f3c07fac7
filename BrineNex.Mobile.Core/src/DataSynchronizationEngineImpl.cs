/*
 * Runs a background polling loop that refreshes gateway, blocking-error, zone, time-program and
 * report data every 3 seconds, but only while the app is authenticated and has a current gateway.
 * Each step is wrapped in a DataSynchronizationTaskAsyncOperation, put on the shared operation
 * queue and awaited before the next one starts, so the steps run one after another. Between steps
 * the pass checks the queue and gives up if other operations are waiting, then tries again on the
 * next tick. Start launches the loop, and disposing cancels the shared token, which ends it.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Core
{
    public class DataSynchronizationEngineImpl : DisposableObject
    {
        private readonly ReadOnlyAppState m_appState;
        private readonly IPlantService m_plantService;
        private readonly IZoneService m_zoneService;
        private readonly ITimeProgService m_timeProgService;
        private readonly IReportService m_reportService;
        private readonly IDatabase m_database;
        private readonly IAppEnvironment m_appEnvironment;

        /// <summary>
        /// One token source per instance, cancelled only by _DoDispose; its token stops the loop,
        /// its delays and the checks between steps.
        /// </summary>
        private readonly CancellationTokenSource m_cancellationTokenSource =
            new CancellationTokenSource();

        private readonly CancellationToken m_cancellationToken;
        /// <summary>
        /// This queue is shared with other operations. It runs the sync steps, and its pending work
        /// tells the loop when to give way.
        /// </summary>
        private readonly IAsyncOperationQueue m_operationQueue;

        public DataSynchronizationEngineImpl(ReadOnlyAppState appState,
            IPlantService plantService,
            IZoneService zoneService,
            ITimeProgService timeProgService,
            IReportService reportService,
            IDatabase database,
            IAppEnvironment appEnvironment,
            IAsyncOperationQueue operationQueue)
        {
            // Every dependency must be non-null, and each check carries its own id.
            Check.That<PreCondition>()
                .WithId("710201000636").IsNotNull(appState)
                .WithId("710201000637").IsNotNull(plantService)
                .WithId("710201000638").IsNotNull(zoneService)
                .WithId("710201000639").IsNotNull(timeProgService)
                .WithId("710201000640").IsNotNull(reportService)
                .WithId("710201000641").IsNotNull(database)
                .WithId("710201000642").IsNotNull(appEnvironment)
                .WithId("160504182537").IsNotNull(operationQueue);

            m_cancellationToken = m_cancellationTokenSource.Token;

            m_appState=appState;
            m_plantService = plantService;
            m_zoneService = zoneService;
            m_timeProgService = timeProgService;
            m_reportService = reportService;
            m_database = database;
            m_appEnvironment = appEnvironment;
            m_operationQueue = operationQueue;
        }

        public void Start()
        {
            // Start is rejected after disposal, because the token source would already be
            // cancelled.
            Check.That<PreCondition>().WithId("710201000644").IsTrue(!Disposed);

            Logger.WriteDebug("DataSynchronizationEngine started");
            
            // The loop runs on the default scheduler until the token is cancelled. Errors are
            // caught inside each pass, so a failed pass does not end the loop.
            Task.Factory.StartNew(async () =>
            {
                while (!m_cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        // The wait comes first, so the first pass starts 3 seconds after Start. A
                        // cancellation during this wait ends the pass, and the while condition
                        // then stops the loop.
                        await TaskEx.Delay(3000, m_cancellationToken);

                        // A single snapshot serves the whole pass, so every step sees the same
                        // gateway, token and zone even if the app state changes meanwhile.
                        var s = m_appState.TakeSnapshot();
                        var gatewayId = s.CurrentGatewayId;
                        var authToken = s.AuthToken;
                        var currentZoneNumber = s.CurrentZoneNumber;

                        // Without an authenticated token and a non-blank gateway id, the pass does
                        // nothing and the loop just waits again.
                        if (authToken.Authenticated && !gatewayId.IsNullOrBlank())
                        {
                            // If other operations are queued, this throws and the whole pass is
                            // skipped; the next pass, 3 seconds later, starts again from the
                            // gateway step.
                            await _ThrowTaskCanceledExceptionIfNeeded();

                            //Synchronize Gateway
                            var task = new DataSynchronizationTaskAsyncOperation(s, 
                                ()=>m_plantService.GetData(authToken, gatewayId, currentZoneNumber));
                            // The step is enqueued and then awaited, so it runs in the queue's
                            // order and the next step starts only after it finishes. A fault in
                            // its task ends the pass and reaches ExceptionManager.
                            m_operationQueue.Enqueue(task);
                            await task.Task;

                            //Synchronize blocking errors
                            m_cancellationToken.ThrowIfCancellationRequested();
                            // Blocking errors are requested only when the database already holds
                            // some for this gateway; if none are stored, no request is made.
                            if (m_database.BlockingErrors.Where(gatewayId).Any())
                            {
                                await m_plantService
                                    .GetBlockingErrors(authToken, gatewayId, m_appEnvironment.SystemCulture);
                            }

                            // These are read after the gateway step has completed. plant and
                            // plantData drive the zone, hot-water and report decisions below.
                            var plant = m_database.Plants.Get(gatewayId);
                            var plantData = m_database.PlantData.Get(gatewayId);

                            //Synchronize Zone(s)
                            var zones = m_database.Zones.Where(gatewayId);

                            // Zone numbers come from the zones stored for this gateway. If none
                            // are stored, no zone or time-program request is made.
                            foreach (var zone in zones.Select(x=>x.ZoneNumber))
                            {
                                await _ThrowTaskCanceledExceptionIfNeeded();
                                task = new DataSynchronizationTaskAsyncOperation(s,
                                    ()=>m_zoneService.GetData(authToken, gatewayId, zone));
                                m_operationQueue.Enqueue(task);
                                await task.Task;

                                await _ThrowTaskCanceledExceptionIfNeeded();
                                // Only the time programs allowed for this zone under the current
                                // PlantMode are requested.
                                var progIds =
                                    PlantModeHelper.AllowedTimeProgListForZone(plantData.PlantMode, zone);
                                task = new DataSynchronizationTaskAsyncOperation(s,
                                    ()=>m_timeProgService.GetTimeProgs(authToken, gatewayId, progIds));
                                m_operationQueue.Enqueue(task);
                                await task.Task;
                            }

                            //Synchronize TimeProg DHW
                            if ((plant.IsHpSystem || plant.IsHybridSystem) && plantData.DhwMode.Value == eDhwMode.ProgWC)
                            {
                                // This request runs only for plants flagged IsHpSystem or
                                // IsHybridSystem whose DhwMode is ProgWC. It passes
                                // CancellationToken.None and the default cache policy rather than
                                // the engine's token.
                                task = new DataSynchronizationTaskAsyncOperation(s,
                                    ()=>m_timeProgService.GetTimeProgs(authToken, gatewayId,
                                    new[] { eProgId.eProgZonaA }, CacheExpirationPolicy.Default, CancellationToken.None));
                                m_operationQueue.Enqueue(task);
                                await task.Task;
                            }

                            //Synchronize report
                            if (!s.AppOptions.StatisticsDisabled
                                && !(s.IsGalileo || m_database.Plants.Get(s.CurrentGatewayId).HasConventionalBoiler))
                            {
                                await _ThrowTaskCanceledExceptionIfNeeded();
                                task = new DataSynchronizationTaskAsyncOperation(s,
                                    () =>  m_reportService.ConsKwhSequences(authToken, gatewayId));
                                m_operationQueue.Enqueue(task);
                                await task.Task;

                                await _ThrowTaskCanceledExceptionIfNeeded();
                                task = new DataSynchronizationTaskAsyncOperation(s,
                                    () => m_reportService.EnergyAccount(authToken, gatewayId));
                                m_operationQueue.Enqueue(task);
                                await task.Task;

                                // Production and CO2 reports are added only for plants with
                                // HasSolar set.
                                if (plant.HasSolar)
                                {
                                    await _ThrowTaskCanceledExceptionIfNeeded();
                                    task = new DataSynchronizationTaskAsyncOperation(s,
                                        () => m_reportService.ProdKwhSequences(authToken, gatewayId));
                                    m_operationQueue.Enqueue(task);
                                    await task.Task;

                                    await _ThrowTaskCanceledExceptionIfNeeded();
                                    task = new DataSynchronizationTaskAsyncOperation(s,
                                        () => m_reportService.CO2Report(authToken, gatewayId));
                                    m_operationQueue.Enqueue(task);
                                    await task.Task;
                                }
                            }
                        }
                    }
                    catch (TaskCanceledException){}
                    catch (Exception ex)
                    {
                        // Any other failure in a pass is handed to ExceptionManager, and the loop
                        // carries on with the next tick.
                        ExceptionManager.Manage(ex);
                    }
                }

                // This is reached once the token has been cancelled and the while condition fails.
                Logger.WriteDebug("DataSynchronizationEngine stopped");

            }, m_cancellationToken, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        /// <summary>
        /// This is the checkpoint between steps. It stops if the engine is disposed, then waits 100
        /// ms. If the queue then has pending operations, it raises TaskCanceledException, which the
        /// loop catches silently, dropping the rest of the pass.
        /// </summary>
        private async Task _ThrowTaskCanceledExceptionIfNeeded()
        {
            m_cancellationToken.ThrowIfCancellationRequested();
            await TaskEx.Delay(100, m_cancellationToken);
            if (m_operationQueue.AnyPendingOperations())
                throw new TaskCanceledException();
        }

        /// <summary>
        /// The token is cancelled only on an explicit dispose that has not already happened. The
        /// loop stops at its next delay, checkpoint or loop test.
        /// </summary>
        protected override void _DoDispose(bool disposing)
        {
            if (disposing && !Disposed)
                m_cancellationTokenSource.Cancel();
        }
    }
}
