/*
 * Controls the device's Wi-Fi. It reads the current SSID, the gateway and the gateway's MAC
 * address, and it scans for networks. It connects to the remote gateway's access point by SSID and
 * attempt number, tests that access point's URL, disconnects, restores an earlier SSID, and
 * switches Wi-Fi on or off.
 */
using System.Collections.Generic;

using System.Threading.Tasks;

namespace BrineNex.Mobile.WiFiConfiguration{

	public interface IWiFiManager {

		string CurrentSsid();

		string CurrentGateway();

		IEnumerable<string> Networks { get; }

		Task ScanWiFiNetworks();

		void EndScanWiFiNetworks();

		Task<bool> ConnectToRemoteGwThermoAccessPoint(string ssid, int attemptNo);

		Task ResetConnection();

		void DisconnectFromRemoteGwThermoAccessPoint();

		void RestoreConnectionToSsid(string ssid);

		string CurrentGatewayMacAddress();

		Task EnableWiFi(bool enabled);

		bool IsWiFiEnabled();

		IWiFiEnabler WiFiEnabler { get; set; }

		Task<bool> TestRemoteGwThermoAccessPointUrlAsync();
	}

}
