/*
 * Flips the plant's automatic thermoregulation flag, first locally and then on the server. Before
 * queuing, OnBeforeEnqueue clones the plant record and saves the inverted flag, so the database
 * already shows the new state. When run, the operation sends the new value and its inverse as the
 * previous one, and Undo writes the clone back. After queuing, pending plant-data synchronizations
 * for the gateway are removed and a home-data reload marked as not coming from the user is queued.
 * OnBeforeEnqueue must run first, because _DoRunAsync asserts the clone exists.
 */
using BrineNex.Mobile.Entities;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using UtilsLite;
using BrineNex.Mobile.Communications.Proxies;
using System.Collections.Generic;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Core.Operations
{
    public class ToggleAutomaticThermoregulationAsyncOperation : AsyncOperationBase
    {
        #region Private Fields

        private PlantData m_prevPlantData;

        #endregion

        #region Dependency Properties

        [Inject]
        public IPlantDataProxy PlantProxy { get; set; }

        #endregion

        #region Ctors

        public ToggleAutomaticThermoregulationAsyncOperation(IEnumerable<object> args)
            : base(
                eOperationId.ToggleAutomaticThermoregulation,
                args.OfType<AppStateSnapshot>().FirstOrDefault())
        {
        }

        #endregion

        #region Overrides

        protected async override Task<IResultInfo<Null>> _DoRunAsync()
        {
            Check.That<Assertion>().WithId("160414102736")
                .IsNotNull(m_prevPlantData);

            CancellationToken cancellationToken = m_cancellationTokenSource.Token;
            // The new value is derived from the snapshot, not the database; if the flag was false
            // before enqueueing, true is sent and false is passed as the previous value.
            bool value = !m_prevPlantData.AutomaticThermoregulation;

            ProxyResult r = await PlantProxy.SetAutomaticThermoregulation(
                m_appState.AuthToken,
                m_appState.CurrentGatewayId,
                value,
                !value,
                cancellationToken);
            if (!r.Success)
            {
                return ResultInfo.Failure();
            }

            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
            PlantData plantData = Database._.PlantData.Get(m_appState.CurrentGatewayId);
            // Cloned before the flag is inverted, so the snapshot keeps the state before the
            // toggle.
            m_prevPlantData = plantData.Clone();
            plantData.AutomaticThermoregulation = !plantData.AutomaticThermoregulation;
            Database._.PlantData.AddOrUpdate(plantData);
        }

        internal override void OnAfterEnqueue()
        {
            //In any case, it is useless to keep synchronization operations pending for this gateway
            OperationQueue._.RemoveWhere(x =>
                (x.Id == eOperationId.SynchronizePlantData && x.TargetGateway == TargetGateway));

            //Start a synchronization as soon as possible
            OperationQueue._.Enqueue(new ReloadHomeDataAsyncOperation(m_appState, fromUser: false));
        }

        internal override void Undo()
        {
            // Restores the full record as it was before the toggle.
            Database._.PlantData.AddOrUpdate(m_prevPlantData);
        }

        #endregion
    }
}
