/*
 * Gives a read-only view of a shared AppState. Every property, both TakeSnapshot overloads and all
 * three events forward directly to the wrapped instance. Each read therefore shows AppState's
 * current value rather than a copy taken at construction. Event subscriptions made here are stored
 * on AppState itself.
 */
using System;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Entities;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Core
{
    public class ReadOnlyAppState : IReadOnlyAppState
    {
        #region constructors

        /// <summary>
        /// A null state is rejected. The instance is kept by reference, so later changes to
        /// AppState show through this view.
        /// </summary>
        public ReadOnlyAppState(AppState appState)
        {
            Check.That<PreCondition>()
                .WithId("710201000701").IsNotNull( appState);
            m_appState = appState;
        }

        #endregion

        #region public properties

        public AuthToken AuthToken
        {
            get { return m_appState.AuthToken; }
        }

        public bool WriteAccess
        {
            get { return m_appState.WriteAccess; }
        }

        public eGwSystemType CurrentSystemType
        {
            get { return m_appState.CurrentSystemType; }
        }

        public bool IsGalileo
        {
            get { return m_appState.IsGalileo; }
        }

        public bool DemoMode
        {
            get { return m_appState.DemoMode; }
        }
        

        public string CloudRegistrationId
        {
            get { return m_appState.CloudRegistrationId; }
        }

        public IAppOptions AppOptions
	    {
            get { return m_appState.AppOptions; }
        }

        #endregion

        #region events

        /// <summary>
        /// No handler list is kept here. Adding or removing a handler changes AppState's event
        /// directly, so the sender and timing of each call are whatever AppState uses when it
        /// raises the event.
        /// </summary>
        public event EventHandler WriteAccessChanged
        {
            add    { m_appState.WriteAccessChanged += value; }
            remove { m_appState.WriteAccessChanged -= value; }
        }

        public event EventHandler CurrentZoneChanged
        {
            add    { m_appState.CurrentZoneChanged += value; }
            remove { m_appState.CurrentZoneChanged -= value; }
        }

        public event EventHandler CurrentGatewayChanged
        {
            add    { m_appState.CurrentGatewayChanged += value; }
            remove { m_appState.CurrentGatewayChanged -= value; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Snapshot creation is left entirely to AppState. The snapshot holds whatever values
        /// AppState captures at the moment of the call.
        /// </summary>
        public AppStateSnapshot TakeSnapshot()
        {
            return m_appState.TakeSnapshot();
        }
        
        #endregion
        
        /// <summary>
        /// The zone number is passed through unchanged; any range rule for it is enforced, if at
        /// all, by AppState.
        /// </summary>
        public AppStateSnapshot TakeSnapshot(int zone)
        {
            return m_appState.TakeSnapshot(zone);
        }

        public string CurrentGatewayId { get { return m_appState.CurrentGatewayId; } }
        public bool HasCurrentGateway { get { return m_appState.HasCurrentGateway; } }
        public bool LoginWorkflowCompleted { get { return m_appState.LoginWorkflowCompleted; } }
        public bool NotConnectedWithGateway { get { return m_appState.NotConnectedWithGateway; } }
        public bool PreHeatingStoppedWorking { get { return m_appState.PreHeatingStoppedWorking; } }
        /// <summary>
        /// Despite the Has prefix, these two properties return AppState's prediction and
        /// maintenance values, not booleans.
        /// </summary>
        public MaintenancePredictionState HasLowPressurePrediction { get { return m_appState.HasLowPressurePrediction; } }
        public PlannedMaintenance HasPlannedMaintenance { get { return m_appState.HasPlannedMaintenance; } }
        public int CurrentZoneNumber { get { return m_appState.CurrentZoneNumber; } }
        
        #region private fields

        private readonly AppState m_appState;

        #endregion


    }
}
