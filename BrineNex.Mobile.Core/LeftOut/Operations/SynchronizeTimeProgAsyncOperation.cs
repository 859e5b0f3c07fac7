/*
 * Checks that the server's weekly time programme for the current zone matches the one held
 * locally. The plant mode is read once at construction and, with the current zone number, picks
 * which programme id is checked. OnBeforeEnqueue stores a clone of the local weekly plan as the
 * expected value. When run, the operation may wait, fetches that programme bypassing the cache,
 * and fails with a logged warning if it is absent or differs.
 */
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions.ObjectEx;
using UtilsLite.Patterns;
using UtilsLite;
using UtilsLite.Diagnostics.Logging;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Core.Operations
{
    public class SynchronizeTimeProgAsyncOperation : AsyncOperationBase
    {
        #region Private Fields

        private Common.TimeProg.WeeklyPlan m_weeklyPlan;
        private readonly ePlantMode m_plantMode;

        #endregion

        #region Dependency Properties

        [Inject]
        public ITimeProgService TimeProgService { get; set; }

        #endregion

        #region Ctors

        internal SynchronizeTimeProgAsyncOperation(AppStateSnapshot appState)
            : base(eOperationId.SynchronizeTimeProg, appState)
        {
            // The mode is fixed here, so later local mode changes do not alter which programme
            // this operation checks.
            m_plantMode = Database.PlantData.Get(appState.CurrentGatewayId).PlantMode.Value;
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Evaluated on each access from the fixed plant mode and the snapshot's zone number, so
        /// every use inside one operation yields the same id.
        /// </summary>
        private eProgId _ProgId
        {
            get
            {
                eProgId result = PlantModeHelper.ActiveTimeProgForZone(m_plantMode, m_appState.CurrentZoneNumber);
                return result;
            }
        }

        #endregion

        #region Overrides

        protected async override Task<IResultInfo<Null>> _DoRunAsync()
        {
            //Add a little delay in case we don't already have a pending synchronization operation
            CancellationToken cancellationToken = m_cancellationTokenSource.Token;
            // The delay is skipped only when the operation queued just before this one also
            // synchronizes; with no predecessor, or a non-synchronizing one, it waits SyncDelay
            // first.
            if (PreviousOperation == null || !PreviousOperation.PerformsSynchronization)
            {
                await TaskEx.Delay(SyncDelay, cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();
            }

            // Enumerate turns the single id into a sequence, so only this programme is requested;
            // AlwaysExpired makes the service ignore cached copies.
            IResultInfo<IList<TimeProg>> r = await TimeProgService.GetTimeProgs(
                m_appState.AuthToken,
                m_appState.CurrentGatewayId,
                _ProgId.Enumerate(),
                Services.CachePolicies.CacheExpirationPolicy.AlwaysExpired,
                cancellationToken);
            if (!r.Success)
            {
                return ResultInfo.Failure("TimeProgService.GetTimeProgs failed (GW_{0}/{1})"
                    .FormatMe(m_appState.CurrentGatewayId, _ProgId));
            }

            cancellationToken.ThrowIfCancellationRequested();
            // Only the first returned programme is compared; an empty result gives null, which is
            // treated as a mismatch.
            TimeProg remote = r.Result.FirstOrDefault();

            if (remote == null || !remote.WeeklyPlan.Equals(m_weeklyPlan))
            {
                string msg = "\"TimeProg\" is different from the expected value (GW_{0}/{1})"
                    .FormatMe(m_appState.CurrentGatewayId, _ProgId);
                Logger.WriteWarning(msg);
                return ResultInfo.Failure(msg);
            }

            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
            TimeProg timeProg = Database.TimeProgs
                .GetOrDefault(m_appState.CurrentGatewayId, _ProgId);
            // The expected plan is captured at enqueue time; _DoRunAsync compares the server copy
            // against this value.
            m_weeklyPlan = timeProg.WeeklyPlan.Clone();
        }

        #endregion
    }
}
