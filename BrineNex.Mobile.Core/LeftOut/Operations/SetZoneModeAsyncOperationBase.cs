/*
 * Sets a zone's mode in three stages. OnBeforeEnqueue writes the new mode to the local zone data
 * right away and keeps a clone of the earlier record. _DoRunAsync sends the change to the zone
 * proxy only when the mode actually differs. OnAfterEnqueue replaces pending zone-data syncs with
 * a fresh one, and Undo restores the saved record.
 */
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using BrineNex.Mobile.Communications.Proxies;
using System.Threading.Tasks;
using BrineNex.Mobile.Entities;
using System;
using System.Linq;
using UtilsLite;

namespace BrineNex.Mobile.Core.Operations
{
    public abstract class SetZoneModeAsyncOperationBase : AsyncOperationBase
    {
        private readonly eZoneMode m_newMode;
        private ZoneData m_prevZoneData;

        [Inject]
        public IZoneProxy ZoneProxy { get; set; }

        protected SetZoneModeAsyncOperationBase(AppStateSnapshot appState, eZoneMode newMode)
            : base(_OperationId(newMode), appState)
        {
            // The mode must be a defined eZoneMode value.
            Check.That<PreCondition>()
                .WithId("160415111446").IsTrue(EnumHelper<eZoneMode>.Contains(newMode));

            m_newMode = newMode;
        }

        /// <summary>
        /// Only Automatic maps to SetZoneAutomatic, and any other mode value maps to SetZoneManual.
        /// </summary>
        private static eOperationId _OperationId(eZoneMode zoneMode)
        {
            if (zoneMode == eZoneMode.Automatic)
            {
                return eOperationId.SetZoneAutomatic;
            }
            return eOperationId.SetZoneManual;
        }
        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            Check.That<Assertion>()
                .WithId("160415111613").IsNotNull(m_prevZoneData);

            // If the mode held before the local write already equals the new one, the operation
            // succeeds without a network call.
            if (m_newMode == m_prevZoneData.Mode.Value)
            {
                return ResultInfo.Success();
            }
            var cancellationToken = m_cancellationTokenSource.Token;
            // The proxy receives both the new mode and the previous mode.
            var proxyResult = await ZoneProxy.SetMode(m_appState.AuthToken, m_appState.CurrentGatewayId,
                                                      m_appState.CurrentZoneNumber, m_newMode,
                                                      m_prevZoneData.Mode.Value, cancellationToken);

            if (!proxyResult.Success)
            {
                return ResultInfo.Failure();
            }
            return ResultInfo.Success();
        }
        /// <summary>
        /// Captures a clone of the current zone data for Undo and for the comparison in
        /// _DoRunAsync. It then writes the new mode locally and runs the predictor before saving.
        /// </summary>
        internal override void OnBeforeEnqueue()
        {
            var zoneData = Database.ZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);
            m_prevZoneData = zoneData.Clone();

            zoneData.Mode.Value = m_newMode;
            Predictor.Predict(zoneData);
            Database.ZoneData.AddOrUpdate(zoneData);
        }
        internal override void OnAfterEnqueue()
        {
            // Replaces any pending zone-data sync for the same gateway and zone with a single new
            // one. SkipComfortTemperatureCheck carries over if any removed sync had it, and a
            // plant-data sync is then queued.
            var superceded = OperationQueue.RemoveWhere(x => x.Id == eOperationId.SynchronizeZoneData &&
                                                             x.TargetGateway == this.TargetGateway &&
                                                             x.TargetZone == this.TargetZone);

            var skipComfortTempCheck = superceded.OfType<SynchronizeZoneDataAsyncOperation>().Any(x => x.SkipComfortTemperatureCheck);
            OperationQueue.Enqueue(new SynchronizeZoneDataAsyncOperation(m_appState, skipComfortTempCheck));
            OperationQueue.Enqueue(new SynchronizePlantDataAsyncOperation(m_appState));
        }
        /// <summary>
        /// Restores the zone-data snapshot taken in OnBeforeEnqueue.
        /// </summary>
        internal override void Undo()
        {
            Database.ZoneData.AddOrUpdate(m_prevZoneData);
        }
    }
}
