/*
 * Sets the domestic hot water temperatures of the current gateway in one of two shapes chosen by
 * eTempKind. Manual changes a single comfort temperature, and TimeProg changes the time program's
 * comfort and economy pair. Before enqueueing, it snapshots the cached PlantData and writes the
 * new values into it, converted to double. The run compares or sends against that snapshot, and
 * Undo restores it. After enqueueing, it merges all queued data synchronizations into one that
 * includes the affected temperature items. Resync builds a hot water data reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetDhwTemperatureAsyncOperation : AsyncOperationBase, IResyncableOperation
    {
        public readonly Injectable<IPlantDataProxy> PlantDataProxy = new Injectable<IPlantDataProxy>();

        #region Constructors

        /// <summary>
        /// Manual carries only a comfort temperature; TimeProg carries both a comfort and a reduced
        /// temperature.
        /// </summary>
        public enum eTempKind
        {
            Manual = 1,
            TimeProg = 2
        }

        /// <summary>
        /// The reduced temperature must be supplied exactly for TimeProg. For example, TimeProg
        /// with 55 and 45 passes, TimeProg with 55 and null fails, and Manual with 55 and 45 fails
        /// the null check.
        /// </summary>
        public SetDhwTemperatureAsyncOperation(AppStateSnapshot appState, 
            eTempKind tempKind,
            decimal newComfortTemp, decimal? newReducedTemp)
            : base(eOperationId.SetDhwTemperature, appState)
        {
            Check.That<PreCondition>().WithId("180504104709").IsTrue(
                EnumUtils.IsValid(tempKind));

            if (tempKind == eTempKind.TimeProg)
            {
                Check.That<PreCondition>().WithId("191022124000").IsNotNull(newReducedTemp);

            }
            else
            {
                Check.That<PreCondition>().WithId("191022123929").IsTrue(newReducedTemp == null);
            }

            
            m_newComfortTemp = newComfortTemp;
            m_newReducedTemp = newReducedTemp;
            m_tempKind = tempKind;
        }

        #endregion

        #region HasTargetZone

        public override bool HasTargetZone => false;

        #endregion

        #region Operation execution

        /// <summary>
        /// m_prevPlantData is set only by OnBeforeEnqueue, so the assertion fails if the operation
        /// runs without that step having happened first.
        /// </summary>
        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            // Check assumptions:
            Check.That<Assertion>().WithId("160415112217")
                .IsNotNull(m_prevPlantData);

            var ct = m_cancellationTokenSource.Token;
            ProxyResult result;
            switch (m_tempKind)
            {
                case eTempKind.Manual:
                {
                    // The snapshot stores doubles, so the value is cast back to decimal for an
                    // exact comparison. For example, a stored 50.0 becomes 50m, which equals a new
                    // 50m, so the method returns success with no proxy call. Only Manual has this
                    // shortcut; TimeProg always calls the proxy.
                    decimal prevTemp = (decimal) m_prevPlantData!.DhwComfortTemp.Value;

                    // If nothing has really changed, then don't do anything and return success.
                    if (prevTemp == m_newComfortTemp)
                        return ResultInfo.Success();

                    result = await PlantDataProxy.@_.SetDhwTemp(
                        m_appState.AuthToken, m_appState.CurrentGatewayId,
                        m_newComfortTemp,
                        prevTemp,
                        ct);
                    break;
                }
                case eTempKind.TimeProg:
                {
                    var prevTemps = new TemperaturesDTO
                    {
                        Comfort = (decimal) m_prevPlantData!.DhwTimeProgComfortTemp.Value,
                        Economy = (decimal) m_prevPlantData!.DhwTimeProgEconomyTemp.Value
                    };

                    // Cloning keeps prevTemps unchanged so the proxy receives both old and new
                    // values. ValueOrDefault never falls back here because the constructor
                    // requires a non-null reduced temperature for TimeProg.
                    var newTemps = prevTemps
                        .Clone()
                        .WithComfort(m_newComfortTemp)
                        .WithEconomy(m_newReducedTemp.ValueOrDefault());

                    result = await PlantDataProxy.@_.SetDhwTimeProgTemperatures(
                        m_appState.AuthToken, m_appState.CurrentGatewayId,
                        newTemps, prevTemps,
                        ct);

                    break;
                }
                // For a valid eTempKind this branch cannot be reached, because the constructor
                // precondition accepts only defined enum values.
                default:
                    throw new ArgumentOutOfRangeException(nameof(m_tempKind));
            }

            return result.Success ? ResultInfo.Success() : ResultInfo.Failure();
        }

        private readonly eTempKind m_tempKind;
        private readonly decimal m_newComfortTemp;
        private readonly decimal? m_newReducedTemp;

        #endregion

        #region OnBeforeEnqueue

        internal override void OnBeforeEnqueue()
        {
            var plantData = Database.@_.PlantData.Get(m_appState.CurrentGatewayId);

            // The clone must come before the writes below, or the snapshot would hold the new
            // values and both Undo and the Manual no-change check would lose the old ones.
            m_prevPlantData = plantData.Clone();

            switch (m_tempKind)
            {
                case eTempKind.Manual:
                    // PlantData holds doubles, so the decimal is converted; for example, 52.5m is
                    // stored as 52.5.
                    plantData.DhwComfortTemp.Value = Convert.ToDouble(m_newComfortTemp);
                    break;
                case eTempKind.TimeProg:
                    plantData.DhwTimeProgComfortTemp.Value = Convert.ToDouble(m_newComfortTemp);
                    plantData.DhwTimeProgEconomyTemp.Value = Convert.ToDouble(m_newReducedTemp.ValueOrDefault());
                    break;
            }


            Database.@_.PlantData.AddOrUpdate(plantData);
        }

        private PlantData m_prevPlantData;

        #endregion

        #region OnAfterEnqueue

        internal override void OnAfterEnqueue()
        {
            // Every queued SynchronizeData item is removed, and each SynchronizeDataAsyncOperation
            // among them is merged into one new sync, which replaces them in the queue.
            var replacedItems = RemoveFromQueue(eOperationId.SynchronizeData);

            var syncOperation = new SynchronizeDataAsyncOperation(m_appState, _ItemsToSync);

            foreach (var rmOp in replacedItems.OfType<SynchronizeDataAsyncOperation>())
            {
                syncOperation = syncOperation.Merge(rmOp);
            }

            OperationQueue.@_.Enqueue(syncOperation);
        }

        /// <summary>
        /// This is an instance member because the items depend on m_tempKind. Manual yields
        /// DhwComfortTemperature, and any other kind yields both time-program temperature items.
        /// </summary>
        private IEnumerable<eDataItemId> _ItemsToSync
        {
            get
            {
                switch (m_tempKind)
                {
                    case eTempKind.Manual:
                        yield return eDataItemId.DhwComfortTemperature;
                        break;
                    default:
                        yield return eDataItemId.DhwTimeProgComfortTemperature;
                        yield return eDataItemId.DhwTimeProgEconomyTemperature;
                        break;
                }
            }
        }

        #endregion

        #region Undo

        internal override void Undo()
        {
            // Writes back the entire record cloned before enqueueing, which reverts whichever
            // temperatures OnBeforeEnqueue changed.
            Database.@_.PlantData.AddOrUpdate(m_prevPlantData);
        }

        #endregion

        #region IResyncableOperation

        /// <summary>
        /// Unlike the mode operation's explicit implementation, this one is public. It reloads hot
        /// water data for the gateway's features with an always-expired cache policy, flagged as
        /// requested by the user.
        /// </summary>
        public Option<AsyncOperationBase> CreateResyncOperation()
        {
            var plantFeatures = Database.@_.PlantFeatures.Get(m_appState.CurrentGatewayId);

            var op = ReloadDhwDataAsyncOperation.Create(
                m_appState, plantFeatures,
                CacheExpirationPolicy.AlwaysExpired, explicitlyRequestedByUser: true);

            return op;
        }

        public bool CanResync => true;

        #endregion
    }
}
