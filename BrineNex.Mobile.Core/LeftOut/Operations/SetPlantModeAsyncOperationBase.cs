/*
 * Base for operations that switch the current gateway's plant mode, with each concrete mode mapped
 * to its own operation id. Queuing clones the old state, then writes the new mode and clears the
 * holiday end time in local plant data. Running sends the new and previous modes to the plant
 * proxy, and Undo writes the clone back. After queuing, pending plant and zone sync operations for
 * the same target are replaced by new ones, and the zone sync carries a flag that can skip the
 * comfort temperature check.
 */
using BrineNex.Mobile.Communications.Proxies;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Repositories;
using BrineNex.Mobile.Entities;
using System.Threading;
using BrineNex.Mobile.Entities.Patterns;
using System;
using System.Collections.Generic;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
{
    public abstract class SetPlantModeAsyncOperationBase : AsyncOperationBase
    {
        readonly ePlantMode m_newPlantMode;
        PlantData           m_prevPlantData;

        [Inject]
        public IPlantProxy PlantProxy { get; set; }

        #region ctor.
        /// <summary>
        /// _OperationId runs while the base-constructor argument is evaluated, so a mode outside
        /// its five cases throws ArgumentOutOfRangeException before the precondition below is
        /// reached.
        /// </summary>
        protected SetPlantModeAsyncOperationBase(AppStateSnapshot appState, ePlantMode newPlantMode) : base(_OperationId(newPlantMode), appState)
        {
            Check.That<PreCondition>().WithId("160413151113").IsTrue(EnumHelper<ePlantMode>.Contains(newPlantMode));
            m_newPlantMode = newPlantMode;
        }

        static eOperationId _OperationId(ePlantMode mode)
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
                return eOperationId.SetCooling;
            case ePlantMode.Off:
                return eOperationId.TurnOff;
            default:
                throw new ArgumentOutOfRangeException("mode");
            }
        }
        #endregion

        /// <summary>
        /// Sealed so every plant-mode subclass uses the same proxy call; m_prevPlantData comes from
        /// OnBeforeEnqueue.
        /// </summary>
        protected async override sealed Task<IResultInfo<Null>> _DoRunAsync()
        {
            CancellationToken ct = default(CancellationToken);
            for (;;)
            {
                Check.That<Assertion>().WithId("160414102652").IsNotNull(m_prevPlantData);

                ct = m_cancellationTokenSource.Token;
                // The previous mode sent to the proxy is read from the clone taken before the
                // local change.
                OptionVariable<ePlantMode> prevPlantMode = m_prevPlantData.PlantMode;
                ProxyResult<Null> r = await PlantProxy.SetPlantMode(m_appState.AuthToken, m_appState.CurrentGatewayId, m_newPlantMode, prevPlantMode.Value, ct);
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

            //Set PlantMode
            pd.PlantMode.Value = m_newPlantMode;

            pd.HolidayUntil = null;

            Database.PlantData.AddOrUpdate(pd);
        }

        internal override void OnAfterEnqueue()
        {
            //Remove any pending SynchronizePlantDataAsyncOperation
            OperationQueue.RemoveWhere(x => x.Id == eOperationId.SynchronizePlantData && x.TargetGateway == TargetGateway);

            //Remove any pending zone-specific SynchronizeZoneDataAsyncOperation and check if need to verify comfort temp check
            IEnumerable<AsyncOperationBase>       removedOperations = OperationQueue.RemoveWhere(x => x.Id == eOperationId.SynchronizeZoneData && x.TargetGateway == TargetGateway && x.TargetZone == TargetZone);
            IEnumerable<SynchronizeZoneDataAsyncOperation> pendingSynZoneOps = removedOperations.OfType<SynchronizeZoneDataAsyncOperation>();

            // The skip flag survives if any removed zone sync had it set, and it is forced on when
            // switching to or from Cooling. For example, Winter to Cooling gives true, while
            // Summer to Winter with no flagged removed operation gives false.
            bool skipCoolingOrHeatingCThreshold = pendingSynZoneOps.Any(x => x.SkipComfortTemperatureCheck);
            if (m_newPlantMode == ePlantMode.Cooling || m_prevPlantData.PlantMode.Value == ePlantMode.Cooling)
                skipCoolingOrHeatingCThreshold = true;

            // New plant and zone sync operations replace the removed ones.
            OperationQueue.Enqueue(new SynchronizePlantDataAsyncOperation(m_appState));
            OperationQueue.Enqueue(new SynchronizeZoneDataAsyncOperation(m_appState, skipCoolingOrHeatingCThreshold));
        }

        internal override void Undo()
        {
            Database.PlantData.AddOrUpdate(m_prevPlantData);
        }
    }
}
