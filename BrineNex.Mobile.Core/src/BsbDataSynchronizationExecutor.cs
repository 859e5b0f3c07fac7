/*
 * For a BSB plant on the current gateway, refreshes its data in a fixed order: features, home data
 * for the current zone, bus errors, then zone data and a time program for each stored zone, and
 * finally the DHW time program when supported. Each queued step is wrapped in a
 * DataSynchronizationTaskAsyncOperation, put on OperationQueue and awaited before the next one is
 * built, so the requests run one after another. Cancellation is checked only between steps,
 * because the service calls themselves receive CancellationToken.None.
 */
using BrineNex.Mobile.Entities;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Core.Operations;

namespace BrineNex.Mobile.Core
{
    public class BsbDataSynchronizationExecutor : DataSynchronizationExecutorBase, IDataSynchronizationExecutor
    {
        public readonly LazyInjectable<IBusErrorService> ErrorService = new LazyInjectable<IBusErrorService>();
        public readonly LazyInjectable<IPlantService> PlantService = new LazyInjectable<IPlantService>();
        public readonly LazyInjectable<IZoneService> ZoneService = new LazyInjectable<IZoneService>();
        public readonly LazyInjectable<ITimeProgService> TimeProgService = new LazyInjectable<ITimeProgService>();

        public BsbDataSynchronizationExecutor(eExecutorPriority priority) : base(priority)
        {
        }

        public async Task Execute(AppStateSnapshot appState, CancellationToken cancellationToken)
        {
            // Saved in a field so that the checks between steps, including the one after home
            // data, use this run's token.
            m_cancellationToken = cancellationToken;
            var authToken = appState.AuthToken;
            var gatewayId = appState.CurrentGatewayId;
            var currentZoneNumber = appState.CurrentZoneNumber;

            var plants = Database.Plants.Get(gatewayId);
            // A plant that is not BSB gets no synchronization at all.
            if (plants.IsBsb)
            {
                Database.Zones.Where(gatewayId);
                // Read before the features refresh is queued; the DHW check at the end tests this
                // object.
                var features = Database.PlantFeatures.Get(plants.GatewayId);

                var featuresTask = new DataSynchronizationTaskAsyncOperation(appState, false,
                    (x) => PlantService.Value.Features(authToken, gatewayId, true, CacheExpirationPolicy.Default, CancellationToken.None));

                OperationQueue.Enqueue(featuresTask);
                await featuresTask.Task;
                await _ThrowTaskCanceledExceptionIfNeeded();

                var homeDescriptorTask = new DataSynchronizationTaskAsyncOperation(appState, true,
                        (x) => PlantService.Value.GetHomeData(authToken, gatewayId, currentZoneNumber, CacheExpirationPolicy.Default, false, x, CancellationToken.None));

                OperationQueue.Enqueue(homeDescriptorTask);
                await homeDescriptorTask.Task;
                m_cancellationToken.ThrowIfCancellationRequested();

                // Bus errors bypass the operation queue and are requested with the system culture.
                await ErrorService.Value.GetBusErrors(authToken, gatewayId, AppEnvironment.SystemCulture, CacheExpirationPolicy.Default, CancellationToken.None);

                // Zones are read again here, after the home-data step has run.
                var zones = Database.Zones.Where(gatewayId);
                var zoneNums = (from x in zones select x.ZoneNumber);

                foreach (var zone in zoneNums)
                {
                    // The current zone skips the zone-data request but still has its time program
                    // fetched below.
                    if (zone != currentZoneNumber)
                    {
                        await _ThrowTaskCanceledExceptionIfNeeded();
                        var zoneTask = new DataSynchronizationTaskAsyncOperation(appState, true,
                            (x) => ZoneService.Value.GetData(authToken, gatewayId, zone, CacheExpirationPolicy.Default, CancellationToken.None, x));
                        OperationQueue.Enqueue(zoneTask);
                        await zoneTask.Task;
                    }

                    await _ThrowTaskCanceledExceptionIfNeeded();
                    // The zone number is cast straight to a program id, so zone 2 maps to the
                    // eProgId whose value is 2.
                    var progId = (eProgId)zone;
                    var timeprogZoneTask = new DataSynchronizationTaskAsyncOperation(appState, true,
                        (x) => TimeProgService.Value.GetTimeProg(authToken, gatewayId, progId, CacheExpirationPolicy.Default, CancellationToken.None));
                    OperationQueue.Enqueue(timeprogZoneTask);
                    await timeprogZoneTask.Task;
                }

                // A missing support flag counts as false here, so no DHW time program is
                // requested.
                if (features.IsDhwProgSupported.ValueOrDefault())
                {
                    var timeprogDhwTask = new DataSynchronizationTaskAsyncOperation(appState, false,
                    (x) => TimeProgService.Value.GetTimeProg(authToken, gatewayId, eProgId.Dhw, CacheExpirationPolicy.Default, CancellationToken.None));

                    OperationQueue.Enqueue(timeprogDhwTask);
                    await timeprogDhwTask.Task;
                }
            }
        }
    }
}
