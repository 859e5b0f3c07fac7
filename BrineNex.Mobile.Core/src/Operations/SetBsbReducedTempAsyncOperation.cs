/*
 * Changes the reduced temperature of the current zone, using the Cool or Ch set depending on the
 * zone's IsCoolingActive value when the operation is queued. Before enqueue it records that flag,
 * snapshots the zone data, writes the new value locally and reruns the predictor. After enqueue it
 * removes pending zone-mode and reduced-temp operations and queues a zone data synchronization.
 * When run, it skips the proxy call if the value is unchanged; otherwise it sends the previous
 * comfort and economy pair and a copy with only Economy replaced. A resync reloads home data.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
    {
    public class SetBsbReducedTempAsyncOperation : AsyncOperationBase, IResyncableOperation
        {
        public SetBsbReducedTempAsyncOperation(AppStateSnapshot appState, decimal newValue)
            : base(eOperationId.SetBsbReducedTempValue, appState)
            {
            m_newValue = newValue;

            this.WithDefaultRunDelay();
            }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
            {
            Check.That<Assertion>().WithId("161109150654").

                IsNotNull(m_prevZoneData);

            CancellationToken cancellationToken = m_cancellationTokenSource.Token;

            TemperaturesDTO prevTemps;

            // The branch follows the cooling state captured at enqueue time, not the state at run
            // time.
            if (m_isCooling)
                {
                // The stored double is cast to decimal for the comparison: a stored 18.5 and a new
                // 18.5m are equal, so no request is sent.
                if (m_newValue == (decimal) m_prevZoneData.CoolReducedTemp.Value)
                    return ResultInfo.Success();

                prevTemps = new TemperaturesDTO
                    {
                    Comfort = (decimal) m_prevZoneData.CoolComfortTemp.Value,
                    Economy = (decimal) m_prevZoneData.CoolReducedTemp.Value
                    };
                }
            else
                {
                if (m_newValue == (decimal) m_prevZoneData.ChReducedTemp.Value)
                    return ResultInfo.Success();

                prevTemps = new TemperaturesDTO
                    {
                    Comfort = (decimal) m_prevZoneData.ChComfortTemp.Value,
                    Economy = (decimal) m_prevZoneData.ChReducedTemp.Value
                    };
                }

            // Only Economy changes: with a previous Comfort of 21 and Economy of 17, a new value
            // of 16 gives Comfort 21 and Economy 16.
            TemperaturesDTO newTemps = prevTemps.Clone().WithEconomy(m_newValue);

            ProxyResult result = await ZoneProxy.Value.SetTemperatures(m_appState.AuthToken, m_appState.CurrentGatewayId,
                m_appState.CurrentZoneNumber, m_isCooling, newTemps, prevTemps, cancellationToken);

            if (!result.Success)
                return ResultInfo.Failure();

            return ResultInfo.Success();
            }

        internal override void OnBeforeEnqueue()
            {
            BsbZoneData zoneData = Database.Value.BsbZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);

            // The flag is read before SetReducedTemp runs, so it reflects the zone as it was
            // before this change.
            m_isCooling = zoneData.IsCoolingActive;
            m_prevZoneData = zoneData.Clone();

            // The new value is stored as a double, and _DoRunAsync casts it back to decimal for
            // the comparison.
            zoneData.SetReducedTemp((double) m_newValue);

            // The predictor runs on the updated zone before it is saved, so the stored prediction
            // includes the new reduced value.
            Predictor.Value.Predict(zoneData);

            Database.Value.BsbZoneData.AddOrUpdate(zoneData);
            }

        internal override void OnAfterEnqueue()
            {
            RemoveFromQueue(eOperationId.SetBsbZoneMode);
            RemoveFromQueue(eOperationId.SetBsbReducedTempValue);

            OperationQueue.Value.Enqueue(new SynchronizeBsbZoneDataAsyncOperation(m_appState));
            }

        internal override void Undo()
            {
            Database.Value.BsbZoneData.AddOrUpdate(m_prevZoneData);
            }

        // Operation.HasTargetZone
        public override bool HasTargetZone    { get { return true; } }


        public bool CanResync { get { return true; } }

        public Option<AsyncOperationBase> CreateResyncOperation()
            {
            // Resyncing queues a home data reload rather than another temperature change.
            return new BsbReloadHomeDataAsyncOperation(m_appState, true);
            }

        public readonly Injectable<IBsbZoneProxy> ZoneProxy = new Injectable<IBsbZoneProxy>();
        public readonly Injectable<IBsbPredictor> Predictor = new Injectable<IBsbPredictor>();

        private readonly decimal m_newValue;

        /// <summary>
        /// Null until OnBeforeEnqueue runs; _DoRunAsync asserts that it has been set.
        /// </summary>
        private BsbZoneData m_prevZoneData;
        private bool m_isCooling;
        }
    }
