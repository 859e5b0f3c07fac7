/*
 * Base for operations that switch the whole plant's mode; subclasses supply the target mode and an
 * optional factory for a resync operation. The mode picks the operation id. Before queuing, it
 * writes the new mode into the local plant data and clears HolidayUntil; for Off it also clears
 * every zone's FireplaceUntil, keeping clones for Undo. After queuing, pending plant syncs are
 * merged into one sync of plant, zone and time-program data. Running it sends the new and previous
 * mode through the plant data proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;

namespace BrineNex.Mobile.Core.Operations
{
    public abstract class SetPlantModeAsyncOperationBase : AsyncOperationBase, IResyncableOperation
    {
        private readonly ePlantMode m_newPlantMode;

        private PlantData m_prevPlantData;
        /// <summary>
        /// Starts empty so that Undo restores zones only when the mode was set to Off.
        /// </summary>
        private List<ZoneData> m_prevZoneDataList = new List<ZoneData>();

        public readonly Injectable<IPlantDataProxy> PlantDataProxy = new Injectable<IPlantDataProxy>();

        /// <summary>
        /// May be null, which means the operation cannot be resynced.
        /// </summary>
        private readonly Func<AppStateSnapshot, AsyncOperationBase> m_resyncOperationFactory;

        protected SetPlantModeAsyncOperationBase
            (
            AppStateSnapshot appState,
            ePlantMode newPlantMode,
            Func<AppStateSnapshot, AsyncOperationBase> resyncOperationFactory 
            ): base
                (
                _OperationId(newPlantMode),
                appState
                )
        {
            // _OperationId has already run as the base argument, so a value outside its cases
            // throws there before this check runs.
            Check.That<PreCondition>().WithId("160413151113").IsTrue(EnumHelper<ePlantMode>.Contains(newPlantMode));

            m_newPlantMode = newPlantMode;

            m_resyncOperationFactory = resyncOperationFactory;
        }

        /// <summary>
        /// Maps a mode to its operation id; Cooling and CoolingOnly both give SetCooling, and any
        /// other unmatched value throws.
        /// </summary>
        private static eOperationId _OperationId(ePlantMode mode)
        {
            switch (mode)
            {
                case ePlantMode.Summer:
                    return eOperationId.SetSummer;
                case ePlantMode.Winter:
                    return eOperationId.SetWinter;
                case ePlantMode.HeatingOnly:
                    return eOperationId.SetHeatingOnly;
                case ePlantMode.Cooling:
                case ePlantMode.CoolingOnly:
                    return eOperationId.SetCooling;
                case ePlantMode.Off:
                    return eOperationId.TurnOff;
                default:
                    throw new ArgumentOutOfRangeException("mode");
            }
        }

        public override bool HasTargetZone
        {
            get { return false; }
        }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            Check.That<Assertion>().WithId("160414102652").IsNotNull(m_prevPlantData);

            // The previous mode comes from the snapshot, because the local plant data already
            // holds the new mode by this point.
            var setPlantModeResult =
                await
                PlantDataProxy._.SetPlantMode(m_appState.AuthToken, m_appState.CurrentGatewayId, m_newPlantMode,
                    m_prevPlantData.PlantMode.Value, m_cancellationTokenSource.Token);

            if (!setPlantModeResult.Success) return ResultInfo.Failure();

            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
            var plantData = Database._.PlantData.Get(m_appState.CurrentGatewayId);

            // The clone is taken before any field changes, so Undo gets the real earlier state.
            m_prevPlantData = plantData.Clone();

            plantData.PlantMode.Value = m_newPlantMode;
            // Any mode change clears the holiday end, not only a change to Off.
            plantData.HolidayUntil = null;

            if (m_newPlantMode == ePlantMode.Off)
            {
                var zoneDataSet = Database._.ZoneData.Where(m_appState.CurrentGatewayId);
                // Zones are cloned before their fireplace end is cleared, then each zone is saved
                // back with FireplaceUntil set to null.
                m_prevZoneDataList = zoneDataSet.Select(x => x.Clone()).ToList();

                zoneDataSet.Each(x => x.FireplaceUntil = null).Each(x => Database._.ZoneData.AddOrUpdate(x));
            }

            Database._.PlantData.AddOrUpdate(plantData);
        }

        internal override void OnAfterEnqueue()
        {
            // Pending front LED syncs are dropped, and pending plant syncs are merged into one new
            // sync, so duplicates do not pile up.
            RemoveFromQueue(eOperationId.SynchronizeFrontLedData);
            var queuedSyncOps = RemoveFromQueue(eOperationId.SynchronizePlantData);
            var syncOp = new SynchronizeDataAsyncOperation(m_appState, _ItemsToSync);
            foreach (var queuedSyncOp in queuedSyncOps.OfType<SynchronizeDataAsyncOperation>())
            {
                syncOp = syncOp.Merge(queuedSyncOp);
            }
            OperationQueue._.Enqueue(syncOp);
        }

        internal override void Undo()
        {
            // Restores the plant snapshot, then each saved zone; the zone list is empty unless the
            // mode was set to Off.
            Database._.PlantData.AddOrUpdate(m_prevPlantData);
            foreach (var zoneData in m_prevZoneDataList)
            {
                Database._.ZoneData.AddOrUpdate(zoneData);
            }
        }

        /// <summary>
        /// The sync covers plant, zone and time-program data, since a mode change can affect all
        /// three.
        /// </summary>
        private static IEnumerable<eDataItemId> _ItemsToSync
        {
            get
            {
                yield return eDataItemId.PlantReducedData;
                yield return eDataItemId.ZoneReducedData;
                yield return eDataItemId.TimeProgData;
            }
        }

        public Option<AsyncOperationBase> CreateResyncOperation()
        {
            // Returns None when there is no factory; otherwise it returns the factory's operation
            // built from the same app state.
            return m_resyncOperationFactory == null ? Option.None<AsyncOperationBase>() : m_resyncOperationFactory(m_appState);
        }

        public bool CanResync
        {
            // Agrees with CreateResyncOperation: true exactly when a factory was given.
            get { return m_resyncOperationFactory != null; }
        }
    }
}
