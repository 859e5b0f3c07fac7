/*
 * Async operation that runs a caller-supplied delegate under the generic operation id, so its tag
 * is what tells it apart and also serves as its analytics event name. The constructor fixes the
 * zone, tracking and user-request flags, which the base class reads through overrides. _DoRunAsync
 * awaits the delegate, records any exception it throws and rethrows it. ThrowExceptionIfAny lets a
 * caller surface that recorded failure later.
 */
using System;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Core.Operations {

    public class DelegateAsyncOperation : AsyncOperationBase, ITaggableOperation {
        
        /// <summary>
        /// Tag values callers use to name delegate operations; each constant equals its own name.
        /// </summary>
        public class Tags {
            public const string SaveTankChargeMode = "SaveTankChargeMode";
            public const string SaveBoost = "SaveBoost";
            public const string ReloadDhw = "ReloadDhw";
            public const string FetchReportsData = "FetchReportsData";
            public const string SlpSaveBoost = "SlpSaveBoost";
            public const string SlpSaveAntilegionella = "SlpSaveAntilegionella";
            public const string SlpTogglePreHeating = "SlpTogglePreHeating";
            public const string SaveAutomaticThermoregulation = "SaveAutomaticThermoregulation";
            public const string SaveHybridMode = "SaveHybridMode";
            public const string SaveQuiet = "SaveQuiet";
            public const string SaveAntilegionellaFreq = "SaveAntilegionellaFreq";
            public const string SaveAntilegionellaOnOff = "SaveAntilegionellaOnOff";
            public const string SaveAntilegionellaTemp = "SaveAntilegionellaTemp";
            public const string SaveVmcImmediateBoost = "SaveVmcImmediateBoost";
            public const string SaveVmcBoost = "SaveVmcBoost";
            public const string SaveVmcCov = "SaveVmcCov";
            public const string SaveVmcHumidity = "SaveVmcHumidity";
            public const string LoadRaldetraBoilerDiagnosticMenuItems = "LoadRaldetraBoilerDiagnosticMenuItems";
            public const string LoadRaldetraSystemInfoMenuItems = "LoadRaldetraSystemInfoMenuItems";
            public const string LoadRaldetraThermostatInfo = "LoadRaldetraThermostatInfo";
            public const string LoadRaldetraBoilerSettings = "LoadRaldetraBoilerSettings";
            public const string GetHomeData = "GetHomeData";
            public const string SaveBufferMode = "SaveBufferMode";
        }
        
        private readonly string m_tag;
        /// <summary>
        /// Receives the operation itself when run, so the delegate can query it, for example
        /// through CancelNotRequested.
        /// </summary>
        private readonly Func<AsyncOperationBase, Task> m_task;
        private readonly bool m_hasTargetZone;
        private readonly bool m_isTrackable;
        private readonly bool m_explicitlyRequestedByUser;
        /// <summary>
        /// Set only when the delegate throws; stays null after success or before the operation has
        /// run.
        /// </summary>
        private Exception m_exception;

        public DelegateAsyncOperation(
            AppStateSnapshot appState,
            string tag,
            Func<AsyncOperationBase, Task> task,
            bool hasTargetZone,
            bool isTrackable,
            bool explicitlyRequestedByUser
        ) : base(eOperationId.GenericDelegate, appState) {
            // Both the delegate and a non-empty tag are required, since the tag is the only
            // identity this operation has beyond the shared id.
            Check.That<PreCondition>().WithId("171017141520").IsNotNull(task)
                  .WithId("171017141526").IsNotNullOrEmpty(tag, true);
            m_tag = tag;
            m_task = task;
            m_hasTargetZone = hasTargetZone;
            m_isTrackable = isTrackable;
            m_explicitlyRequestedByUser = explicitlyRequestedByUser;
        }

        public override bool HasTargetZone {
            get { return m_hasTargetZone; }
        }
        
        protected async override Task<IResultInfo<Null>> _DoRunAsync() {
            try {
                // Passing this lets the delegate observe cancellation requested on this same
                // operation.
                await m_task(this);
            } catch(Exception ex) {
                m_exception = ex;
                // The same exception object is kept for ThrowExceptionIfAny, which rethrows it
                // with throw m_exception; that form would otherwise replace its stack trace.
                ExceptionHelper.PreserveStackTrace(ex);
                throw;
            }
            return ResultInfo.Success();
        }
        
        public override bool IsTrackable {
            get { return m_isTrackable; }
        }

        public string Tag {
            get { return m_tag; }
        }

        /// <summary>
        /// Does nothing if the run succeeded or has not yet failed.
        /// </summary>
        public void ThrowExceptionIfAny() {
            if(m_exception != null)
                throw m_exception;
        }

        public override bool ExplicitlyRequestedByUser {
            get { return m_explicitlyRequestedByUser; }
        }
        
        public override string AnalitycsEventName {
            get { return m_tag; }
        }

    }

}
