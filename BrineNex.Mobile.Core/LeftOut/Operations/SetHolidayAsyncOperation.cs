/*
 * Changes the holiday end date of the current gateway, first locally and then on the server.
 * Before the operation is queued, OnBeforeEnqueue snapshots the gateway's plant record, writes the
 * new date into it and saves it, so the date is applied locally before the server call. When run,
 * _DoRunAsync sends the new date together with the snapshot's date to the plant proxy, and Undo
 * writes the snapshot back. After queuing, pending plant-data synchronizations for the same
 * gateway are dropped and a fresh one is queued. OnBeforeEnqueue has to run before _DoRunAsync,
 * which asserts that the snapshot exists.
 */
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using UtilsLite;
using System.Collections.Generic;
using UtilsLite.Extensions.IEnumerableOfTExt;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetHolidayAsyncOperation : AsyncOperationBase
    {
        #region Private Fields

        private readonly DateTime m_newValue;
        private PlantData m_prevPlantData;

        #endregion

        #region Dependency Properties

        [Inject]
        public IPlantProxy PlantProxy { get; set; }

        #endregion

        #region Ctors

        public SetHolidayAsyncOperation(IEnumerable<object> args)
            : base(
                eOperationId.SetHoliday,
                args.OfType<AppStateSnapshot>().FirstOrDefault())
        {
            // The first DateTime among the arguments is the new holiday end; First throws if the
            // arguments hold none.
            m_newValue = args.OfType<DateTime>().First();
        }

        #endregion

        #region Overrides

        protected async override Task<IResultInfo<Null>> _DoRunAsync()
        {
            Check.That<Assertion>().WithId("160414102822")
                .IsNotNull(m_prevPlantData);

            CancellationToken cancellationToken = m_cancellationTokenSource.Token;
            // The proxy gets both the requested date and the date held before this change, taken
            // from the snapshot rather than from the database, which already holds the new value.
            ProxyResult r = await PlantProxy.SetHoliday(
                m_appState.AuthToken,
                m_appState.CurrentGatewayId,
                m_newValue,
                m_prevPlantData.HolidayUntil,
                cancellationToken);
            if (!r.Success)
            {
                return ResultInfo.Failure();
            }

            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
            PlantData plantData = Database.PlantData.Get(m_appState.CurrentGatewayId);
            // The clone is taken before the record is modified, so it keeps the previous
            // HolidayUntil for the call below and for Undo.
            m_prevPlantData = plantData.Clone();
            plantData.HolidayUntil = m_newValue;
            Database.PlantData.AddOrUpdate(plantData);
        }

        internal override void OnAfterEnqueue()
        {
            //In any case, it is useless to keep synchronization operations pending for this gateway
            OperationQueue.RemoveWhere(x =>
                (x.Id == eOperationId.SynchronizePlantData && x.TargetGateway == TargetGateway));

            //Start a synchronization as soon as possible
            OperationQueue.Enqueue(new SynchronizePlantDataAsyncOperation(m_appState));
        }

        internal override void Undo()
        {
            // Puts back the whole record captured before enqueueing, not just the holiday date.
            Database.PlantData.AddOrUpdate(m_prevPlantData);
        }

        #endregion
    }
}
