/*
 * Checks that the BSB holidays stored for the current gateway and zone still match a snapshot
 * taken when the operation was enqueued. OnBeforeEnqueue copies the stored list into m_expected.
 * _DoRunAsync then fetches holidays from the server with an always-expired cache policy, rereads
 * the stored list and compares it with the snapshot, first by count and then index by index. The
 * first difference is logged as a warning and returned as a failure, so OnBeforeEnqueue must run
 * before _DoRunAsync.
 */
using System;
using System.Collections.Generic;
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
    /// This class compares the "BSB Holidays" against the target data from the database
    /// </remarks>
    public class SynchronizeBsbHolidaysAsyncOperation : AsyncOperationBase
    {
        /// <summary>
        /// Holidays as expected from the database
        /// </summary>
        private IList<BsbHoliday> m_expected = null;


        public readonly Injectable<IBsbHolidayService> HolidayService = new Injectable<IBsbHolidayService>();


        internal SynchronizeBsbHolidaysAsyncOperation(AppStateSnapshot appState)
            : base(eOperationId.SynchronizeBsbHolidays, appState)
        {
            AsyncOperationHelper.WithDefaultRunDelay(this);
        }


        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            // The token is only passed to GetHolidays; this method never checks it itself.
            CancellationToken cancellationToken = m_cancellationTokenSource.Token;


            // Get the BSB Holidays from the server
            var getResult = await HolidayService._.GetHolidays(m_appState.AuthToken,
                                                               m_appState.CurrentGatewayId,
                                                               m_appState.CurrentZoneNumber,
                                                               CacheExpirationPolicy.AlwaysExpired,
                                                               cancellationToken);



            // A failed fetch ends the run before any comparison, and no warning is logged for it.
            if (!getResult.Success)
            {
                return ResultInfo.Failure("BsbHolidayService.GetHolidays failed (GW_{0}/Zone_{1})".FormatMe(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber));
            }

            var warningMessage = "\"BsbHolidays\" are different from the expected value (GW_{0}/Zone_{1})";
            warningMessage = warningMessage.FormatMe(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);



            // Check if the items are equal
            var actual = Database._.BsbHolidays.Where(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber).ToDictionary(x => x.Index);

            // Have different length?
            if (actual.Count != m_expected.Count)
            {
                // Reached when the counts differ, for example 4 snapshot entries against 3 stored
                // ones; the index-by-index loop below is only reached with equal counts.
                Logger.WriteWarning(warningMessage);
                return ResultInfo.Failure(warningMessage);
            } // if


            // Item by item...
            using (var iter = m_expected.GetEnumerator())
            {
                // Each snapshot entry is looked up by its Index in the stored-list dictionary,
                // whose construction throws ArgumentException if two stored holidays share an
                // index.
                while (iter.MoveNext())
                {
                    var expected = iter.Current;

                    // An index missing from the stored list yields null: snapshot indexes 0,1,2
                    // against stored 0,1,5 pass the count check, but the lookup for 2 gives null,
                    // and HaveSameValues decides the outcome.
                    var actual_item = DictionaryEx.GetValueOrDefault(actual, expected.Index, (BsbHoliday) null);

                    // Different?
                    if (!BsbHoliday.HaveSameValues(expected, actual_item))
                    {
                        Logger.WriteWarning(warningMessage);
                        return ResultInfo.Failure(warningMessage);
                    } // if

                } // while
            } // using
            // Items are the same!


            // Done!
            return ResultInfo.Success();
        }


        #region Overrides

        internal override void OnBeforeEnqueue()
        {
            // The gateway and zone come from the same app-state snapshot that _DoRunAsync uses, so
            // both reads address the same rows.
            m_expected = Database._.BsbHolidays.Where(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);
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
