/*
 * Checks that the plant data stored for the current gateway still matches a snapshot taken when
 * the operation was enqueued. OnBeforeEnqueue stores the database record in m_expected.
 * _DoRunAsync fetches bus errors and then home data from the server with an always-expired cache
 * policy, rereads the record and compares DhwMode and then DhwComfortTemp. The first mismatch is
 * logged and returned as a failure whose message carries both values. Cancellation is checked
 * after the reread and between the two comparisons.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using UtilsLite.Extensions;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;

namespace BrineNex.Mobile.Core.Operations
{
    /// <summary>
    /// Don't create this class directly. Use the AsyncOpertionsFactory method instead.
    /// </summary>
    /// <remarks>
    /// This class compares the "PlantData" against the target data from the database
    /// </remarks>
     public class SynchronizeBsbPlantDataAsyncOperation : AsyncOperationBase
    {
        /// <summary>
        /// Plant data as expected from the database
        /// </summary>
        private BsbPlantData m_expected = null;


        public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();
        public readonly Injectable<IBusErrorService> ErrorService = new Injectable<IBusErrorService>();
        public readonly Injectable<Core.Infrastructure.IAppEnvironment> AppEnvironment = new Injectable<Core.Infrastructure.IAppEnvironment>();



        internal SynchronizeBsbPlantDataAsyncOperation(AppStateSnapshot appState)
            : base(eOperationId.SynchronizeBsbPlantData, appState)
        {
            AsyncOperationHelper.WithDefaultRunDelay(this);
        }


        /// <summary>
        /// Expected and actual plant data are both read by gateway only, so this operation reports
        /// no target zone.
        /// </summary>
        public override bool HasTargetZone
        {
            get { return false; }
        }


        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            // The same token goes to both server calls and to the checks between the comparisons
            // below.
            CancellationToken cancellationToken = m_cancellationTokenSource.Token;

            // Get the errors list from the server
            var getErrorsResult = await ErrorService._.GetBusErrors(m_appState.AuthToken,
                                                                       m_appState.CurrentGatewayId,
                                                                       AppEnvironment._.SystemCulture,
                                                                       CacheExpirationPolicy.AlwaysExpired,
                                                                       cancellationToken);


            // Get the home data from the server
            var getResult = await PlantService._.GetHomeData(m_appState.AuthToken,
                                                             m_appState.CurrentGatewayId,
                                                             -1,
                                                             CacheExpirationPolicy.AlwaysExpired,
                                                             isFirstRoundTrip: false,
                                                             requestingOperation: this,
                                                             cancellationToken: cancellationToken);
            // Only the home data result decides whether the run goes on; a failure here returns
            // before the database is reread.
            if (!getResult.Success)
            {
                return ResultInfo.Failure("PlantService.GetHomeData failed (GW_{0})".FormatMe(m_appState.CurrentGatewayId));
            }


            // Load the actual values
            var actual = Database._.BsbPlantData.Get(m_appState.CurrentGatewayId);
            // ThrowIfCancellationRequested throws OperationCanceledException, so a cancel at this
            // point ends the run with an exception, not with a failure result.
            cancellationToken.ThrowIfCancellationRequested();


            // Check the DHW mode
            if (actual.DhwMode.Value != m_expected.DhwMode.Value)
            {
                var message = "\"PlantData.DhwMode\" is different from the expected value (GW_{0})".FormatMe(m_appState.CurrentGatewayId);
                // Both values are appended to the message, so the warning and the returned failure
                // show what differed, not just which field.
                message += _DumpActualAndExcpected(actual.DhwMode.Value, m_expected.DhwMode.Value);

                Logger.WriteWarning(message);
                return ResultInfo.Failure(message);
            }
            // Checked again so that a cancel requested during the first comparison stops the run
            // before the temperature comparison.
            cancellationToken.ThrowIfCancellationRequested();


            // Check the DHW comfort temperature
            if ((decimal)actual.DhwComfortTemp.Value != (decimal)m_expected.DhwComfortTemp.Value)
            {
                // Both sides are converted to decimal before the comparison, so the test is
                // decimal equality, and the same converted values go into the message.
                var message = "\"PlantData.DhwComfortTemp\" is different from the expected value (GW_{0})".FormatMe(m_appState.CurrentGatewayId);
                message += _DumpActualAndExcpected((decimal)actual.DhwComfortTemp.Value, (decimal)m_expected.DhwComfortTemp.Value);

                Logger.WriteWarning(message);
                return ResultInfo.Failure(message);
            }


            // Done!
            return ResultInfo.Success();
        }


        #region Overrides

        internal override void OnBeforeEnqueue()
        {
            // Snapshot of the stored record for the current gateway; _DoRunAsync rereads the same
            // key and treats this copy as the expected value.
            m_expected = Database._.BsbPlantData.Get(m_appState.CurrentGatewayId);
        }


        public override bool PerformsSynchronization
        {
            get { return true; }
        }


        public override bool ExplicitlyRequestedByUser
        {
            get { return false; }
        }

        #endregion
    }
}
