/*
 * Checks that the zone data stored for the current gateway and zone still matches a snapshot taken
 * when the operation was enqueued. OnBeforeEnqueue stores the database record in m_expected.
 * _DoRunAsync fetches the zone data from the server with an always-expired cache policy, passing
 * itself as the requesting operation, then rereads the record. It compares Mode, ChComfortTemp,
 * ChReducedTemp, CoolComfortTemp and CoolReducedTemp in that order. The first mismatch is logged
 * and returned as a failure naming the gateway, the zone and both values. Cancellation is checked
 * between the comparisons.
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

namespace BrineNex.Mobile.Core.Operations
{
    /// <summary>
    /// Don't create this class directly. Use the AsyncOpertionsFactory method instead.
    /// </summary>
    /// <remarks>
    /// This class compares the "ZoneData" against the target data from the database
    /// </remarks>
    public class SynchronizeBsbZoneDataAsyncOperation : AsyncOperationBase
    {
        /// <summary>
        /// Zone data as expected from the database
        /// </summary>
        private BsbZoneData m_expected = null;


        public readonly Injectable<IZoneService> ZoneService = new Injectable<IZoneService>();


        internal SynchronizeBsbZoneDataAsyncOperation(AppStateSnapshot appState)
            : base(eOperationId.SynchronizeBsbZoneData, appState)
        {
            AsyncOperationHelper.WithDefaultRunDelay(this);
        }


        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            // This token goes to GetData and is also checked between each of the five comparisons.
            CancellationToken cancellationToken = m_cancellationTokenSource.Token;


            // Get the zone data from the server
            var getResult = await ZoneService._.GetData(m_appState.AuthToken,
                                                        m_appState.CurrentGatewayId,
                                                        m_appState.CurrentZoneNumber,
                                                        Services.CachePolicies.CacheExpirationPolicy.AlwaysExpired,
                                                        cancellationToken,
                                                        this);

            // A failed fetch returns before the database is reread, so no comparison runs and no
            // warning is logged.
            if (!getResult.Success)
            {
                return ResultInfo.Failure(
                    "ZoneService.GetHomeData failed (GW_{0}/Zone_{1})".FormatMe(
                    m_appState.CurrentGatewayId,
                    m_appState.CurrentZoneNumber));
            }


            // Load the actual values
            var actual = Database._.BsbZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);
            // ThrowIfCancellationRequested throws OperationCanceledException, so a cancel here
            // ends the run with an exception, not with a failure result.
            cancellationToken.ThrowIfCancellationRequested();


            // Check the zone mode
            if (actual.Mode.Value != m_expected.Mode.Value)
            {
                // Mode is compared on its Value with != and no conversion, unlike the four
                // temperature checks below.
                var message = "\"ZoneData.Mode\" is different from the expected value (GW_{0}/Zone_{1})".FormatMe(
                    m_appState.CurrentGatewayId,
                    m_appState.CurrentZoneNumber);
                // The appended dump puts the actual and expected values into the text that is both
                // logged and returned.
                message += _DumpActualAndExcpected(
                    actual.Mode.Value,
                    m_expected.Mode.Value);

                Logger.WriteWarning(message);
                return ResultInfo.Failure(message);
            }
            // Checks between comparisons let a cancel stop the run before the next field is read.
            cancellationToken.ThrowIfCancellationRequested();


            // Check the comfort temperature
            if ((decimal)actual.ChComfortTemp.Value != (decimal)m_expected.ChComfortTemp.Value)
            {
                // Both temperatures are converted to decimal before comparing, so the test is
                // decimal equality, and the same converted values go into the message.
                var message = "\"ZoneData.ChComfortTemp\" is different from the expected value (GW_{0}/Zone_{1})".FormatMe(
                    m_appState.CurrentGatewayId,
                    m_appState.CurrentZoneNumber);
                message += _DumpActualAndExcpected(
                    (decimal)actual.ChComfortTemp.Value,
                    (decimal)m_expected.ChComfortTemp.Value);

                Logger.WriteWarning(message);
                return ResultInfo.Failure(message);
            }
            cancellationToken.ThrowIfCancellationRequested();


            // Check the reduced temperature
            if ((decimal)actual.ChReducedTemp.Value != (decimal)m_expected.ChReducedTemp.Value)
            {
                // Only reached when Mode and ChComfortTemp both matched, because each earlier
                // mismatch returns at once.
                var message = "\"ZoneData.ChReducedTemp\" is different from the expected value (GW_{0}/Zone_{1})".FormatMe(
                    m_appState.CurrentGatewayId,
                    m_appState.CurrentZoneNumber);
                message += _DumpActualAndExcpected(
                    (decimal)actual.ChReducedTemp.Value,
                    (decimal)m_expected.ChReducedTemp.Value);

                Logger.WriteWarning(message);
                return ResultInfo.Failure(message);
            }
            cancellationToken.ThrowIfCancellationRequested();


            // Check the comfort temperature
            if ((decimal)actual.CoolComfortTemp.Value != (decimal)m_expected.CoolComfortTemp.Value)
            {
                // This check compares CoolComfortTemp, not the ChComfortTemp value checked above.
                var message = "\"ZoneData.CoolComfortTemp\" is different from the expected value (GW_{0}/Zone_{1})".FormatMe(
                    m_appState.CurrentGatewayId,
                    m_appState.CurrentZoneNumber);
                message += _DumpActualAndExcpected(
                    (decimal)actual.CoolComfortTemp.Value,
                    (decimal)m_expected.CoolComfortTemp.Value);

                Logger.WriteWarning(message);
                return ResultInfo.Failure(message);
            }
            cancellationToken.ThrowIfCancellationRequested();


            // Check the reduced temperature
            if ((decimal)actual.CoolReducedTemp.Value != (decimal)m_expected.CoolReducedTemp.Value)
            {
                var message = "\"ZoneData.CoolReducedTemp\" is different from the expected value (GW_{0}/Zone_{1})".FormatMe(
                    m_appState.CurrentGatewayId,
                    m_appState.CurrentZoneNumber);
                message += _DumpActualAndExcpected(
                    (decimal)actual.CoolReducedTemp.Value,
                    (decimal)m_expected.CoolReducedTemp.Value);

                Logger.WriteWarning(message);
                // This is the last of the five checks; the run succeeds only if none of them
                // returned.
                return ResultInfo.Failure(message);
            }


            // Done!
            return ResultInfo.Success();
        }


        #region Overrides

        internal override void OnBeforeEnqueue()
        {
            // Snapshot keyed by gateway and zone from the same app-state snapshot, so _DoRunAsync
            // rereads exactly this record.
            m_expected = Database._.BsbZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);
        }


        public override bool PerformsSynchronization
        {
            get { return true; }
        }


        /// <summary>
        /// Expected and actual zone data are read per zone, so this operation reports a target
        /// zone.
        /// </summary>
        public override bool HasTargetZone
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
