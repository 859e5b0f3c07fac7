/*
 * Turns pilot mode on or off for the current zone as a queued operation. Before it is queued, it
 * applies the change to the local database at once: pilot extras on the active time program's
 * weekly plan, the zone's pilot flag and, when turning on, the zone mode. It keeps clones of the
 * earlier data so that Undo can restore them. After it is queued, pending sync operations are
 * folded into one data sync, followed by a time-program sync. Running it sends the request through
 * the zone proxy, so OnBeforeEnqueue must have run first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Common.TimeProg;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetPilotAsyncOperation: AsyncOperationBase
    {
        private readonly bool m_on;

        private ZoneData m_prevZoneData;
        private eProgId m_progId;
        private TimeProg m_prevTimeProg;
        
        public readonly Injectable<IZoneProxy> ZoneProxy = new Injectable<IZoneProxy>();
        public readonly Injectable<IZoneService> ZoneService = new Injectable<IZoneService>();

        /// <summary>
        /// Builds the operation from loose arguments: the first AppStateSnapshot goes to the base
        /// (null if there is none), and the first bool sets the state, which throws if no bool is
        /// present.
        /// </summary>
        public SetPilotAsyncOperation
            (
            IEnumerable<object> args
            ) : base
                (
                eOperationId.SetPilot,
                args.OfType<AppStateSnapshot>().FirstOrDefault()
                )
        {
            m_on = args.OfType<bool>().First();
        }

        public SetPilotAsyncOperation
            (
            AppStateSnapshot appState,
            bool on
            ): base
                (
                eOperationId.SetPilot,
                appState
                )
        {
            m_on = on;
        }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            // Both snapshots are set only in OnBeforeEnqueue, so these checks confirm that step
            // ran before execution.
            Check.That<Assertion>().WithId("180723094632").IsNotNull(m_prevZoneData)
                .WithId("180720123511").IsNotNull(m_prevTimeProg);

            // Get the proxy and call the appropriate method.
            var setPilotResult =
                await
                ZoneProxy._.SetPilot(m_appState.AuthToken, m_appState.CurrentGatewayId,
                    m_appState.CurrentZoneNumber, m_on, m_cancellationTokenSource.Token);
            
            if (!setPilotResult.Success) return ResultInfo.Failure();

            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
            // Finds the time program that the current plant mode makes active for this zone;
            // OnAfterEnqueue needs this id to queue its sync.
            m_progId = Database._.PlantData.Get(m_appState.CurrentGatewayId).PlantMode.Value.ActiveTimeProgForZone(m_appState.CurrentZoneNumber);

            // This clone is the undo snapshot; the edit is made on a second clone so the snapshot
            // stays unchanged.
            m_prevTimeProg = Database._.TimeProgs.GetOrDefault(m_appState.CurrentGatewayId, m_progId).Clone();

            var timeProg = m_prevTimeProg.Clone();

            var plan = timeProg.WeeklyPlan;
            // Turning on marks the weekly plan as pilot-generated; turning off removes the pilot
            // extras completely.
            if (m_on)
                plan.PilotExtras = new PilotExtras {ProgType = PilotExtras.eProgType.PilotGenerated};
            else
                plan.PilotExtras = null;

            var zoneData = Database._.ZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);

            // The clone is taken before PilotOn and Mode are changed below, so it holds the
            // earlier state.
            m_prevZoneData = zoneData.Clone();

            Database._.TimeProgs.AddOrUpdate(timeProg);
            
            zoneData.PilotOn = m_on;
            // Only turning on forces the zone into TimeProg mode; turning off leaves the mode as
            // it is.
            if (m_on)
                zoneData.Mode.Value = eZoneMode.TimeProg;

            Database._.ZoneData.AddOrUpdate(zoneData);            
        }

        internal override void OnAfterEnqueue()
        {
            // Pending zone syncs are dropped, and pending plant syncs are merged into one new
            // ZoneReducedData sync, so only a single data sync stays queued.
            RemoveFromQueue(eOperationId.SynchronizeZoneData);
            var queuedSyncOps = RemoveFromQueue(eOperationId.SynchronizePlantData);
            var syncOp = new SynchronizeDataAsyncOperation(m_appState, _ItemsToSync);
            foreach (var queuedSyncOp in queuedSyncOps.OfType<SynchronizeDataAsyncOperation>())
            {
                syncOp = syncOp.Merge(queuedSyncOp);
            }
            
            OperationQueue._.TryRemoveLastOperationSameAs(this);
            OperationQueue._.Enqueue(syncOp);
            // Uses the program id captured in OnBeforeEnqueue, so the program whose pilot extras
            // changed is the one synced.
            OperationQueue._.Enqueue(new SynchronizeTimeProgAsyncOperation(m_appState, m_progId));
        }

        private IEnumerable<eDataItemId> _ItemsToSync
        {
            get
            {
                yield return eDataItemId.ZoneReducedData;
            }
        }

        /// <summary>
        /// Writes back both snapshots from OnBeforeEnqueue, restoring the zone and its time program
        /// together.
        /// </summary>
        internal override void Undo()
        {
            Database._.ZoneData.AddOrUpdate(m_prevZoneData);
            Database._.TimeProgs.AddOrUpdate(m_prevTimeProg);
        }

        public override bool HasTargetZone
        {
            get { return true; }
        }
    }
}
