/*
 * Changes the comfort temperature of the current zone for whichever mode, heating or cooling, is
 * active at queue time. The constructor stores the value and applies the default run delay.
 * OnBeforeEnqueue records the cooling flag, snapshots the zone data, applies the new comfort value
 * and reruns the predictor before saving. _DoRunAsync compares the new value with the snapshot's
 * comfort for that mode. If they are equal it succeeds without a remote call; otherwise it sends
 * new and previous temperature pairs. Undo restores the snapshot, and resyncing reloads full BSB
 * home data.
 */
using System;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;

using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Communications.Proxies;

namespace BrineNex.Mobile.Core.Operations
{    
    public class SetBsbComfortTempAsyncOperation : AsyncOperationBase, IResyncableOperation
    {
        #region DI

        public readonly Injectable<IBsbZoneProxy> ZoneProxy = new Injectable<IBsbZoneProxy>();
        public readonly Injectable<IBsbPredictor> Predictor = new Injectable<IBsbPredictor>();

        #endregion DI

        /// <summary>
        /// Held as a decimal. It is converted to double for SetComfortTemp, and stored values are
        /// cast to decimal when compared with it.
        /// </summary>
        private readonly decimal m_newValue = 0;
        private BsbZoneData m_prevZoneData = null;
        /// <summary>
        /// The mode is captured at queue time, so the run picks the heating or cooling values from
        /// the same moment as the snapshot.
        /// </summary>
        private bool m_isCooling = false;

        public SetBsbComfortTempAsyncOperation(AppStateSnapshot appState, decimal newValue) : base(eOperationId.SetBsbComfortTemp, appState)
        {
            m_newValue = newValue;
            this.WithDefaultRunDelay(); // delay next execution because of panel chage					
        }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            var token = m_cancellationTokenSource.Token;
                        
            Check.That<Assertion>().WithId("161109150654").IsNotNull(m_prevZoneData);
            TemperaturesDTO setTempDTO = null;
            if (m_isCooling)
            {
                // Example: cooling comfort previously 24 and new value 24 returns success with no
                // remote request.
                if (m_newValue == (decimal)m_prevZoneData.CoolComfortTemp.Value) // no change?
                    return ResultInfo.Success(); // ok

                     // Built from the snapshot, this pair is the previous state. Its economy value
                     // is carried unchanged into the new request.
                     setTempDTO = new TemperaturesDTO
                {
                    Comfort = (decimal)m_prevZoneData.CoolComfortTemp.Value,
                    Economy = (decimal)m_prevZoneData.CoolReducedTemp.Value,
                };
            }
            else
            {
                if (m_newValue == (decimal)m_prevZoneData.ChComfortTemp.Value) // no change?
                    return ResultInfo.Success(); // ok

                    setTempDTO = new TemperaturesDTO
                {
                    Comfort = (decimal)m_prevZoneData.ChComfortTemp.Value,
                    Economy = (decimal)m_prevZoneData.ChReducedTemp.Value,
                };
            }
            // Cloning keeps setTempDTO intact as the previous-values argument; only the copy gets
            // the new comfort. Example: previous {Comfort 21, Economy 18} with new value 22 sends
            // {22, 18} together with {21, 18}.
            TemperaturesDTO setTemp = setTempDTO.Clone().WithComfort(m_newValue);
            
            var result = await ZoneProxy._.SetTemperatures(m_appState.AuthToken, m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber, m_isCooling, setTemp, setTempDTO, token);
            if (!result.Success)
                return ResultInfo.Failure();

            // done
            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
            // update comfort temp. in DB
            var zoneData = Database._.BsbZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);

            m_isCooling = zoneData.IsCoolingActive;
            // The snapshot is taken before SetComfortTemp and Predict change zoneData, so it holds
            // the old temperatures.
            m_prevZoneData = zoneData.Clone();
            zoneData.SetComfortTemp((double)m_newValue);

            Predictor._.Predict(zoneData);

            Database._.BsbZoneData.AddOrUpdate(zoneData);
        }

        internal override void OnAfterEnqueue()
        {
            // remove pending holiday modification
            RemoveFromQueue(eOperationId.SetBsbHoliday);

            // for full sync
            RemoveFromQueue(eOperationId.SetBsbChMode); // cooling active change (because holiday temp. reset)

            // sync device
            OperationQueue._.Enqueue(new SynchronizeBsbZoneDataAsyncOperation(m_appState));
        }

        internal override void Undo()
        {
            // restore prev. data
            Database._.BsbZoneData.AddOrUpdate(m_prevZoneData);
        }

        #region Overrides

        /// <summary>
        /// Returns true because the remote request is addressed to CurrentZoneNumber.
        /// </summary>
        public override bool HasTargetZone { get { return true; } }

        #endregion Overrides

        #region IResyncableOperation

        /// <summary>
        /// Always true, so a resync operation can be created for every instance.
        /// </summary>
        public bool CanResync { get { return true; } }

        public UtilsLite.Option<AsyncOperationBase> CreateResyncOperation()
        {
            return new BsbReloadHomeDataAsyncOperation(m_appState, true); // load full data
        }
        #endregion IResyncableOperation
    }
}
