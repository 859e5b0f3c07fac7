/*
 * Checks that a zone's settings on the server match the values held locally after a change.
 * OnBeforeEnqueue takes the local zone record as the expected value, so it must run before
 * _DoRunAsync dereferences it. When run, the operation waits unless the previous queued operation
 * also synchronizes, fetches fresh zone data bypassing the cache, and then compares comfort
 * temperature (unless skipped), economy temperature, deroga and mode, in that order. The first
 * difference is logged as a warning and ends the run with a failure naming that field, and
 * cancellation is checked between each comparison.
 */
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using System;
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
    public class SynchronizeZoneDataAsyncOperation : AsyncOperationBase
    {
        #region Private Fields

        /// <summary>
        /// Set at construction only; when true, the comfort temperature is not compared and an info
        /// line is logged instead.
        /// </summary>
        private readonly bool m_skipComfortTemperatureCheck;
        private ZoneData m_expected;

        #endregion

        #region Dependency Properties

        [Inject]
        public IZoneService ZoneService { get; set; }

        #endregion

        #region Ctors

        internal SynchronizeZoneDataAsyncOperation(AppStateSnapshot appState, bool skipComfortTemperatureCheck)
            : base(eOperationId.SynchronizeZoneData, appState)
        {
            m_skipComfortTemperatureCheck = skipComfortTemperatureCheck;
        }

        #endregion

        #region Overrides

        protected async override Task<IResultInfo<Null>> _DoRunAsync()
        {
            //Add a little delay in case we don't already have a pending synchronization operation
            CancellationToken cancellationToken = m_cancellationTokenSource.Token;
            if (PreviousOperation == null || !PreviousOperation.PerformsSynchronization)
            {
                await TaskEx.Delay(SyncDelay, cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();
            }

            // AlwaysExpired forces a server read, so the check does not pass against a cached copy
            // of the local values.
            IResultInfo<ZoneData> r = await ZoneService.GetData(
                m_appState.AuthToken,
                m_appState.CurrentGatewayId,
                m_appState.CurrentZoneNumber,
                Services.CachePolicies.CacheExpirationPolicy.AlwaysExpired,
                cancellationToken);
            if (!r.Success)
            {
                return ResultInfo.Failure("ZoneService.GetData failed (GW_{0}/Zone_{1})"
                    .FormatMe(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber));
            }

            ZoneData remote = r.Result;
            cancellationToken.ThrowIfCancellationRequested();

            if (!m_skipComfortTemperatureCheck)
            {
                // Both values go through double to decimal before comparing; converting a double
                // to decimal keeps 15 significant digits, so 21.000000000000004 and 21.0 both
                // become 21 and count as equal.
                if ((decimal)(double)remote.ComfortTemp.Value != (decimal)(double)m_expected.ComfortTemp.Value)
                {
                    string msg = "\"ZoneData.ComfortTemp\" is different from the expected value (GW_{0}/Zone_{1})"
                        .FormatMe(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);
                    Logger.WriteWarning(msg);
                    return ResultInfo.Failure(msg);
                }
            }
            else
            {
                Logger.WriteInfo("Skip checking ZoneData.ComfortTemp (GW_{0}/Zone_{1})"
                    .FormatMe(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber));
            }

            cancellationToken.ThrowIfCancellationRequested();

            // Compared the same way as the comfort temperature, but always, whatever the skip flag
            // says.
            if ((decimal)(double)remote.EconomyTemp.Value != (decimal)(double)m_expected.EconomyTemp.Value)
            {
                string msg = "\"ZoneData.EconomyTemp\" is different from the expected value (GW_{0}/Zone_{1})"
                    .FormatMe(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);
                Logger.WriteWarning(msg);
                return ResultInfo.Failure(msg);
            }

            cancellationToken.ThrowIfCancellationRequested();

            // Deroga is compared only when the server reports Custom mode; in any other remote
            // mode a different Deroga is not a failure.
            if (remote.Mode.Value == eZoneMode.Custom && remote.Deroga != m_expected.Deroga)
            {
                string msg = "\"ZoneData.Deroga\" is different from the expected value (GW_{0}/Zone_{1})"
                    .FormatMe(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);
                Logger.WriteWarning(msg);
                return ResultInfo.Failure(msg);
            }

            cancellationToken.ThrowIfCancellationRequested();

            // The mode is compared last, so a run with several differences reports the earlier
            // field, for example EconomyTemp before Mode.
            if (remote.Mode.Value != m_expected.Mode.Value)
            {
                string msg = "\"ZoneData.Mode\" is different from the expected value (GW_{0}/Zone_{1})"
                    .FormatMe(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);
                Logger.WriteWarning(msg);
                return ResultInfo.Failure(msg);
            }

            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
            // Reads the record for the snapshot's gateway and zone, the same pair used for the
            // server fetch.
            m_expected = Database.ZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);
        }

        #endregion

        /// <summary>
        /// Exposes the flag given at construction.
        /// </summary>
        public bool SkipComfortTemperatureCheck
        {
            get { return m_skipComfortTemperatureCheck; }
        }
    }
}
