/*
 * Changes the domestic hot water comfort temperature of the current gateway. The new value is
 * written to local plant data when the operation is queued, and the proxy call sends both the new
 * and the previous values. The pre-change clone drives the no-op check, the proxy call and Undo,
 * and a fresh plant-data sync replaces any pending ones afterwards.
 */
using BrineNex.Mobile.Communications.Proxies;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Repositories;
using BrineNex.Mobile.Entities;
using System.Threading;
using BrineNex.Mobile.Entities.Patterns;
using System;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetDhwTemperatureAsyncOperation : AsyncOperationBase
    {
        readonly decimal m_newValue;
        PlantData        m_prevPlantData;

        [Inject]
        public IPlantProxy PlantProxy { get; set; }

        #region ctor.
        public SetDhwTemperatureAsyncOperation(IEnumerable<object> args) : base(eOperationId.SetDhwTemperature, args.OfType<AppStateSnapshot>().FirstOrDefault())
        {
            // The target temperature comes from the first argument, so args must start with a
            // value Convert.ToDecimal accepts, for example 52 or 52.5.
            m_newValue = Convert.ToDecimal(args.First());
        }
        #endregion

        protected async override Task<IResultInfo<Null>> _DoRunAsync()
        {
            CancellationToken ct = default(CancellationToken);
            for (;;)
            {
                Check.That<Assertion>().WithId("160415112217").IsNotNull(m_prevPlantData);

                // Compares in decimal after going through double. With a previous value of 50.0
                // and a new value of 50 the two are equal, so success is returned without a proxy
                // call.
                var prevDhwTemp = (decimal)(double)m_prevPlantData.DhwComfortTemp.Value;
                if (prevDhwTemp == m_newValue)
                    return ResultInfo.Success();

                ct = m_cancellationTokenSource.Token;
                ProxyResult<Null> r = await PlantProxy.SetDhwTemp(m_appState.AuthToken, m_appState.CurrentGatewayId, m_newValue, prevDhwTemp, ct);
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

            //Set DHW Temperature
            pd.DhwComfortTemp.Value = (double)m_newValue;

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
