/*
 * Adds stopping a scan and reporting scan failure to the Wi-Fi manager.
 */
namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IDroidWiFiManager : IWiFiManager {

		void TerminateWiFiScan();
		
		bool WiFiScanFailed { get; }

	}

}
