/*
 * Clears the holiday end time in the current gateway's local plant data as soon as the operation
 * is queued, then asks the plant proxy to reset the holiday on the gateway. A clone taken before
 * the change supplies the old end date sent to the proxy, and Undo writes that clone back. After
 * queuing, any pending plant-data sync for the same gateway is replaced by a new one.
 */
using BrineNex.Mobile.Communications.Proxies;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Repositories;
using BrineNex.Mobile.Entities;
using System.Threading;
using BrineNex.Mobile.Entities.Patterns;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
{
    public class ResetHolidayAsyncOperation : AsyncOperationBase
    {
        PlantData m_prevPlantData;

        [Inject]
        public IPlantProxy PlantProxy {get; set;}

#region ctor.

        public ResetHolidayAsyncOperation(IEnumerable<object> args)
        :base(eOperationId.ResetHoliday, args.OfType<AppStateSnapshot>().FirstOrDefault())
        {}
#endregion

        protected async override Task<IResultInfo<Null>> _DoRunAsync()
        {
            CancellationToken ct = default(CancellationToken);
            for (;;)
            {
                // OnBeforeEnqueue must have run first, since it is the only place that fills
                // m_prevPlantData.
                Check.That<Assertion>().WithId("160414102822").IsNotNull(m_prevPlantData);

                ct = m_cancellationTokenSource.Token;
                DateTime? from = m_prevPlantData.HolidayUntil;
                // The reset needs the previous end date, so resetting when no holiday was set
                // fails this assertion.
                Check.That<Assertion>().WithId("160414103307").IsNotNull(from);

                ProxyResult<Null> r = await PlantProxy.ResetHoliday(m_appState.AuthToken, m_appState.CurrentGatewayId, from.Value, ct);
                if (!r.Success)
                    break;

                return ResultInfo.Success();
            }

            return ResultInfo.Failure();
        }

        internal override void OnBeforeEnqueue()
        {
            PlantData pd = Database.PlantData.Get(m_appState.CurrentGatewayId);

            //Store previous PlantData
            m_prevPlantData = pd.Clone();

            pd.HolidayUntil = null;

            Database.PlantData.AddOrUpdate(pd);
        }

        internal override void OnAfterEnqueue()
        {
            //Remove any pending SynchronizePlantDataAsyncOperation
            OperationQueue.RemoveWhere(x => x.Id == eOperationId.SynchronizePlantData && x.TargetGateway == TargetGateway);
            OperationQueue.Enqueue(new SynchronizePlantDataAsyncOperation(m_appState));
        }

        internal override void Undo()
        {
            Database.PlantData.AddOrUpdate(m_prevPlantData);
        }
    }
}
