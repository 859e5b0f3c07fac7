/*
 * Applies a new zone mode optimistically and then confirms it with the server. Before queuing, it
 * snapshots the stored zone record, writes the new mode into it, runs the predictor over it and
 * saves it. After queuing, it drops pending zone reloads and holiday sets and queues a zone sync.
 * Running sends the new mode together with the snapshot's previous mode and cooling flag, and Undo
 * writes the snapshot back. OnBeforeEnqueue must run before _DoRunAsync, which asserts the
 * snapshot exists.
 */
using System;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Diagnostics;

using static BrineNex.Mobile.Entities.eBsbZoneMode;

namespace BrineNex.Mobile.Core.Operations
{
    public abstract class SetBsbZoneModeAsyncOperationBase : AsyncOperationBase, IResyncableOperation
    {
        private readonly eBsbZoneMode m_newZoneMode;
        private BsbZoneData m_prevZoneData;

        public readonly Injectable<IBsbZoneProxy> ZoneProxy = new Injectable<IBsbZoneProxy>();
        public readonly Injectable<IBsbPredictor> Predictor = new Injectable<IBsbPredictor>();

        protected SetBsbZoneModeAsyncOperationBase(AppStateSnapshot appState, eBsbZoneMode newZoneMode)
            : base(_OperationId(newZoneMode), appState)
        {
            // Rejects values not defined in the enum, such as an integer cast to eBsbZoneMode.
            Check.That<PreCondition>().WithId("161106184113").IsTrue(EnumHelper<eBsbZoneMode>.Contains(newZoneMode));

            m_newZoneMode = newZoneMode;
        }

        /// <summary>
        /// Runs inside the base-constructor call, so it is evaluated before the precondition in the
        /// constructor body. Comfort maps to SetBsbZoneMode_On and Auto maps to
        /// SetBsbZoneMode_Holiday. Any other value throws here first.
        /// </summary>
        private static eOperationId _OperationId(eBsbZoneMode mode)
        {
            switch (mode)
            {
                case Off: return eOperationId.SetBsbZoneMode_Off;
                case Comfort: return eOperationId.SetBsbZoneMode_On;
                case Reduced: return eOperationId.SetBsbZoneMode_Reduced;
                case Auto: return eOperationId.SetBsbZoneMode_Holiday;
                default: throw new ArgumentOutOfRangeException(nameof(mode));
            }
        }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            Check.That<Assertion>().WithId("161106184119")
                .IsNotNull(m_prevZoneData);

            var zoneId = m_appState.CurrentZoneNumber;
            var gatewayId = m_appState.CurrentGatewayId;
            var token = m_cancellationTokenSource.Token;
            // Taken from the snapshot because the stored record already holds the new mode, so
            // this is the mode before the change.
            var mode = m_prevZoneData.Mode.Value;
            var cooling = m_prevZoneData.IsCoolingActive;
            var result = await ZoneProxy.Value.SetMode(m_appState.AuthToken, gatewayId, zoneId, cooling, m_newZoneMode, mode, token);
            return result.Success ?
                ResultInfo.Success() :
                ResultInfo.Failure();
        }

        internal override void OnBeforeEnqueue()
        {
            var zoneData = Database.Value.BsbZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);
            // The snapshot is taken before the mode is overwritten below, and Undo restores it.
            m_prevZoneData = zoneData.Clone();
            zoneData.Mode.Value = m_newZoneMode;
            Predictor.Value.Predict(zoneData);
            Database.Value.BsbZoneData.AddOrUpdate(zoneData);
        }

        internal override void OnAfterEnqueue()
        {
            // Pending zone reloads and holiday sets are dropped first, so the sync queued next
            // follows this change.
            RemoveFromQueue(eOperationId.ReloadBsbZoneData);
            RemoveFromQueue(eOperationId.SetBsbZoneHoliday);
            OperationQueue.Value.Enqueue(new SynchronizeBsbZoneDataAsyncOperation(m_appState));
        }

        internal override void Undo()
        {
            Database.Value.BsbZoneData.AddOrUpdate(m_prevZoneData);
        }

        public override bool HasTargetZone => true;
        public bool CanResync => true;

        /// <summary>
        /// Resync reloads the whole home data and flags it as requested by the user.
        /// </summary>
        public Option<AsyncOperationBase> CreateResyncOperation() => new BsbReloadHomeDataAsyncOperation(m_appState, explicitlyRequestedByUser: true);
    }
}
