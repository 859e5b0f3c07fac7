/*
 * Decides when to show an app review request: at most once per sign-in, for the selected gateway,
 * and only while that gateway has no blocking bus errors. EnsureInitialized seeds the
 * blocking-error counts per gateway. They are refreshed when bus error entities change in the
 * database, routed through a repeated-event suppressor keyed by gateway id. Subclasses supply the
 * platform-specific native and soft-gating prompts, which _TryStartReview calls after its checks
 * and optional delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using SQLite.Repos;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Core.Operations;


namespace BrineNex.Mobile.Core {
    public abstract class MobileAppReviewManagerBase : DiagnosableObject, IMobileAppReviewManager {

        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();

        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();

        /// <summary>
        /// Maps gateway id to its number of blocking bus errors. It is locked on itself because
        /// database and suppressor callbacks write it while _TryStartReview reads it.
        /// </summary>
        private readonly Dictionary<string, int> m_blockingError = new Dictionary<string, int>();

        private readonly RepeatedEventSuppressor<string, EventArgs> m_eventSuppressor = new RepeatedEventSuppressor<string, EventArgs>(500);

        private bool m_initialized;

        /// <summary>
        /// Set after a prompt is dispatched so later calls do nothing; only SignOut clears it.
        /// </summary>
        private bool m_RequestPerformed = false;


        protected MobileAppReviewManagerBase() {
            m_eventSuppressor.Survived += _EventSuppressorOnSurvived;
            Database._.EntityAdded += _Handle_Database_Changed;
            Database._.EntityChanged += _Handle_Database_Changed;
            Database._.EntityRemoved += _Handle_Database_Changed;
        }

        protected eAppReviewEvents m_event;

        public eAppRatingType RequestType { get; set; }

        public string CorrelationId { get; set; }

        /// <summary>
        /// Only the listed operation ids mark the current review trigger as an async operation; any
        /// other id leaves m_event unchanged.
        /// </summary>
        public void QueuedOperation(AsyncOperationBase operation) {
            switch (operation.Id) {
                case eOperationId.RaldetraSetDeroga:
                case eOperationId.RaldetraSetAntiLegionellaDay:
                case eOperationId.RaldetraSetSupportedAntiLegionellaDay:
                case eOperationId.SetDeroga:
                case eOperationId.RaldetraParticleAntiLegionella:
                case eOperationId.RaldetraParticleGetBoiler:
                case eOperationId.RaldetraParticleGetThermostat:
                case eOperationId.RaldetraParticleSetBoiler:
                    m_event = eAppReviewEvents.AsyncOperation;
                    break;
            }
        }
        /// <summary>
        /// Recounts this gateway's blocking errors from the database rather than adjusting the
        /// stored count, so additions, changes and removals are all reflected.
        /// </summary>
        private void _EventSuppressorOnSurvived(object sender, SurvivedEventArgs<string, EventArgs> e) {
            lock(m_blockingError) {
                m_blockingError[e.Key] = Database._.BusErrors.Where(e.Key).Count(x => x.IsBlocking);
            }
        }

        /// <summary>
        /// Entities other than BusError are ignored; bus error changes are forwarded by gateway id
        /// so the recount happens per gateway.
        /// </summary>
        private void _Handle_Database_Changed(Object sender, EventArgs<SQLite.Repos.IEntity> e) {
            var be = e.Value as BusError;
            if(be != null) {
                m_eventSuppressor.NotifyEvent(be.GatewayId, EventArgs.Empty);
            }
        }

        public void EnsureInitialized() {
            if(m_initialized)
                return;
            m_initialized = true;
            lock(m_blockingError) {
                // Only gateways with at least one blocking error get an entry; a missing entry
                // reads as zero in _TryStartReview.
                Database._.BusErrors.All().Where(x => x.IsBlocking).GroupBy(x => x.GatewayId).Each(x => m_blockingError[x.Key] = x.Count());
            }
        }

        protected async void _TryStartReview(int withDelay) {
            if(RequestType == eAppRatingType.None || m_RequestPerformed)
                return;
            var s = AppState._.TakeSnapshot();
            if (!s.HasCurrentGateway)
                return;
            int blockingFaults;
            lock(m_blockingError) {
                // TryGetValue leaves blockingFaults at 0 when the gateway has no entry, which lets
                // the review go ahead.
                m_blockingError.TryGetValue(s.CurrentGatewayId, out blockingFaults);
            }
            if(blockingFaults > 0)
                return;
            try {
                if(withDelay > 0) {
                    await TaskEx.Delay(withDelay);
                }
                if(RequestType == eAppRatingType.NativeReview) {
                    _DoNativeRequestReview();
                } else if(RequestType == eAppRatingType.SoftGatingReview) {
                    _DoSoftGatingRequestReview();
                }
                // Marked only after the prompt call returns without throwing; on an exception
                // ExceptionManager handles it and a later call may try again.
                m_RequestPerformed = true;
            } catch(Exception ex) {
                ExceptionManager.Manage(ex);
            }
        }

        public void SignOut()
        {
            m_RequestPerformed = false;
        }

        protected abstract void _DoNativeRequestReview();

        protected abstract void _DoSoftGatingRequestReview();
    }
    
}
