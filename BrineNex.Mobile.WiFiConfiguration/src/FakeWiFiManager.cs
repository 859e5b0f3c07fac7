/*
 * An in-memory IWiFiManager whose results come from public flags instead of a radio.
 * AccessPointFound, ConnectionToAccessPointSucceeded and GatewayMacAddressRetrieved decide what
 * scanning, connecting, CurrentSsid and CurrentGatewayMacAddress report. ScanWiFiNetworks waits
 * ScanDelay milliseconds before it replaces Networks. Clear puts the flags, the Wi-Fi enabled
 * state and Networks back to their starting values.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using UtilsLite;
using UtilsLite.Collections;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.WiFiConfiguration
	{
	public class FakeWiFiManager : InjectableBase, IFakeWiFiManager
		{
		#region Constructor

		public FakeWiFiManager(string remoteGwThermoAccessPointSsid)
			{
			m_remoteGwThermoAccessPointSsid = remoteGwThermoAccessPointSsid;
			// Assigning through the property applies its positive-value precondition, and Clear
			// then starts every flag at false.
			ScanDelay = 1000;

			Clear();
			}

		#endregion

		#region Implementation of IWiFiManager

		public string CurrentSsid()
			{
			// The configured access point SSID is reported only after the connection flag is set;
			// until then a fixed home-network name is returned, so prefix checks against the
			// access point SSID fail.
			return ConnectionToAccessPointSucceeded ? m_remoteGwThermoAccessPointSsid : "my-wifi-network";
			}

		public string CurrentGateway()
			{
			return null;
			}

		public int ScanDelay
			{
			get { return m_scanDelay; }
			set
				{
				// Zero or negative delays are rejected, so a scan always waits at least one
				// millisecond.
				Check.That<PreCondition>().WithId("170405154634").IsTrue(value > 0);
				m_scanDelay = value;
				}
			}

		public bool AccessPointFound { get; set; }
		public bool GatewayMacAddressRetrieved { get; set; }
		public bool ConnectionToAccessPointSucceeded { get; set; }

		/// <summary>
		/// A null backing field reads as an empty list, and only Clear and ScanWiFiNetworks replace
		/// it.
		/// </summary>
		public IEnumerable<string> Networks { get { return m_networks ?? EmptyList<string>.Instance; } private set { m_networks = value; } }

		public void Clear()
			{
			Networks = EmptyList<string>.Instance;
			AccessPointFound = false;
			ConnectionToAccessPointSucceeded = false;
			GatewayMacAddressRetrieved = false;
			m_isWiFiEnabled = false;
			}

		public void EndScanWiFiNetworks()
			{
			}

		public Task<bool> ConnectToRemoteGwThermoAccessPoint(string ssid, int attemptNo)
			{
			// ssid and attemptNo are ignored; the completed task carries only the current flag.
			return TaskEx.FromResult(ConnectionToAccessPointSucceeded);
			}

		public void RestoreConnectionToSsid(string ssid)
			{
			// A blank SSID does nothing; any other value is only logged, trimmed.
			if (ssid.IsNullOrBlank()) return;
			Logger.WriteDebug("+++ Restore connection to WiFi \"{0}\"".FormatMe(ssid.Trim()));
			}

		public Task EnableWiFi(bool enabled)
			{
			m_isWiFiEnabled = enabled;
			if (enabled) Logger.WriteDebug("+++ Turn ON WiFi");
			else Logger.WriteDebug("+++ Turn OFF WiFi");
			return TaskEx.FromResult(0);
			}

		public bool IsWiFiEnabled()
			{
			return m_isWiFiEnabled;
			}

		public IWiFiEnabler WiFiEnabler { get; set; }

		public async Task ScanWiFiNetworks()
			{
			// Networks keeps its previous contents during the delay; with AccessPointFound true,
			// after 1000 ms it holds exactly one entry, the configured SSID.
			await TaskEx.Delay(ScanDelay);

			if (AccessPointFound) Networks = m_remoteGwThermoAccessPointSsid.Enumerate();
			else Networks = EmptyList<string>.Instance;
			}

		public string CurrentGatewayMacAddress()
			{
			// The fixed literal is returned only once the flag is set; otherwise the result is
			// null.
			return GatewayMacAddressRetrieved ? "66:55:44:33:22:39" : null;
			}

		public Task<bool> TestRemoteGwThermoAccessPointUrlAsync()
			{
			return TaskEx.FromResult(false);
			}

		public void DisconnectFromRemoteGwThermoAccessPoint()
			{
			}

		public Task ResetConnection()
			{
			return TaskEx.FromResult(true);
			}

		#endregion

		#region Data

		private readonly string m_remoteGwThermoAccessPointSsid;

		private int m_scanDelay;
		private bool m_isWiFiEnabled;
		private IEnumerable<string> m_networks;

		#endregion
		}
	}
