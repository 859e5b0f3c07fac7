/*
 * Holds the session state shared across the app: auth token, current gateway and zone, write
 * access, demo mode and options. Change events let screens react to each of these. The gateway id
 * comes from the plant environment when one is set, and from a separately stored id otherwise;
 * setting a different id drops the environment. Changed fires for values kept between starts,
 * while the narrower events report write access, zone and gateway changes. Reset returns
 * everything to a signed-out state, and the constructor calls it so the token and options are
 * never null.
 */
using System;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Core
{
	public class AppState : DiagnosableObject, IReadOnlyAppState
	{
		public AppState ( ) {
			// Reset goes through the checked setters, so the token and options start non-null; no
			// handler can be attached yet, so the events they raise reach no one.
			Reset ( );
		}

		public event EventHandler WriteAccessChanged;

		public event EventHandler CurrentZoneChanged;

		public event EventHandler CurrentGatewayChanged;

		/// <summary>
		/// Raised when a value kept between starts changes (token, gateway, demo mode, options).
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// Testing the environment rather than the zone matters because CurrentZoneNumber reports
		/// -1 without one, which would otherwise end up in the snapshot.
		/// </summary>
		public AppStateSnapshot TakeSnapshot ( ) {
			// Screens pass their zone to TakeSnapshot(zone); without one (and no zone chosen) the
			// snapshot is plant-wide, zone 0, as in stored state.
			return TakeSnapshot ( m_plantEnvironment == null ? 0 : CurrentZoneNumber );
		}

		public AppStateSnapshot TakeSnapshot ( int zone ) {
			// The gateway id is read through CurrentGatewayId, so it is the environment's id when
			// one is set, else the stored id, and empty when neither exists.
			return new AppStateSnapshot ( CurrentGatewayId, zone, AuthToken, AppOptions, NotConnectedWithGateway, DemoMode );
		}

		public AuthToken AuthToken { 
			get { 
				return m_authToken; 
			} 
			set {
				// Rejecting null lets readers such as SignOut use Authenticated directly; Changed
				// fires on every assignment, even of the same token.
				Check.That<PreCondition> ( ).WithId ( "710201000619" ).IsNotNull ( value ); 
				m_authToken = value;
				Changed.InvokeIfNotNull ( this );
			}
		}

		public PlantEnvironment PlantEnvironment {
			get { return m_plantEnvironment; }
			set { 
				// Clearing the environment raises no events, and CurrentGatewayId then falls back
				// to the stored id, which may differ from the environment's.
				if ( value == null ) {
					m_plantEnvironment = null;
					return;
				}
				// Both comparisons run against the old environment before it is replaced; with
				// none set the zone reads -1, so any real zone counts as changed. For example,
				// gateway A zone 2 followed by gateway A zone 3 raises only CurrentZoneChanged.
				var gatewayChanged = value.CurrentGatewayId != CurrentGatewayId;
				var zoneChanged = value.CurrentZoneNum != CurrentZoneNumber;
				m_plantEnvironment = value;

				// A gateway change takes precedence, so zone listeners get no separate event; a
				// zone-only change does not raise Changed.
				if ( gatewayChanged ) {
					CurrentGatewayChanged.InvokeIfNotNull(this);
					Changed.InvokeIfNotNull ( this );
				}
				else if ( zoneChanged ) {
					CurrentZoneChanged.InvokeIfNotNull ( this );
				}
			}
		}

		public String CurrentGatewayId {
			get {
				if ( m_plantEnvironment == null ) {
					return m_currentGatewayId ?? String.Empty;
				}
				return m_plantEnvironment.CurrentGatewayId;
			} 
			set {
				// Comparing with the effective id means assigning the id that the environment
				// already reports does nothing and keeps the environment.
				if ( value == CurrentGatewayId ) {
					return;
				}
				// Any other id drops the environment, so zone and system type read -1 and the
				// invalid value until a new environment is set.
				m_plantEnvironment = null;
				m_currentGatewayId = value;
				CurrentGatewayChanged.InvokeIfNotNull ( this );
				Changed.InvokeIfNotNull ( this );
			}
		}

		public bool HasCurrentGateway {
			// CurrentGatewayId never returns null, so this only tests for empty or whitespace.
			get { return !CurrentGatewayId.IsNullOrBlank ( ); }
		}

		public bool LoginWorkflowCompleted { get; set; }

		public bool NotConnectedWithGateway { get; set; }

		public bool PreHeatingStoppedWorking { get; set; }

		public MaintenancePredictionState HasLowPressurePrediction { get; set; }

		public PlannedMaintenance HasPlannedMaintenance { get; set; }

		public Int32 CurrentZoneNumber {
			get {
				if ( m_plantEnvironment == null ) {
					return -1;
				}
				return m_plantEnvironment.CurrentZoneNum;
			}
		}

		public eGwSystemType CurrentSystemType {
			get {
				if ( m_plantEnvironment == null ) {
					return EnumHelper<eGwSystemType>.Invalid;
				}
				return m_plantEnvironment.CurrentSystemType;
			}
		}

		public Boolean IsGalileo {
			get { return CurrentSystemType == eGwSystemType.Galileo1 || CurrentSystemType == eGwSystemType.Galileo2; }
		}
		/// <summary>
		/// Unlike WriteAccess, this setter raises Changed even when the value is the same.
		/// </summary>
		public Boolean DemoMode { get { return m_demoMode; } set { m_demoMode = value; Changed.InvokeIfNotNull ( this ); } }

		public Boolean WriteAccess {
			get { return m_writeAccess; }
			set {
				// The guard keeps repeated disconnects or notifications from raising
				// WriteAccessChanged more than once.
				if ( m_writeAccess == value ) {
					return;
				}
				m_writeAccess = value;
				WriteAccessChanged.InvokeIfNotNull ( this );
			}
		}

		/// <summary>
		/// The environment and gateway id are cleared through their fields, so neither gateway nor
		/// zone events fire. The token and options setters each raise Changed, and
		/// WriteAccessChanged fires only if write access was on.
		/// </summary>
		public void Reset ( ) {
			AuthToken = AuthToken.None;
			m_plantEnvironment = null;
			m_currentGatewayId = null;
			WriteAccess = false;
			AppOptions = Core.AppOptions.None;
		}

		public IAppOptions AppOptions {
			get { return m_appOptions; }
			set {
				Check.That<PreCondition> ( ).WithId ( "150210172026" ).IsNotNull ( value );
				m_appOptions = value;
				Changed.InvokeIfNotNull ( this );
			}
		}

		public string CloudRegistrationId
		{
			get { return m_cloudRegistrationId; }
			set { m_cloudRegistrationId = value;
				var regIdToLog = value;
				// A blank id is logged as an explicit marker so the log line never ends empty; the
				// field itself keeps the value as given.
				if ( regIdToLog.IsNullOrBlank( ) ) {
					regIdToLog = "<NULL>";
				}
				Logger.WriteInfo("CloudRegistrationId: " + regIdToLog);
			}
		}

		AuthToken m_authToken;

		bool m_writeAccess;
		bool m_demoMode;
		IAppOptions m_appOptions;
		string m_cloudRegistrationId;
		PlantEnvironment m_plantEnvironment;
		string m_currentGatewayId;
	}
}
