/*
 * A Wi-Fi manager whose access point search, MAC lookup and connection outcomes are set directly,
 * with a reset.
 */
namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IFakeWiFiManager : IWiFiManager {

		bool AccessPointFound { get; set; }

		bool GatewayMacAddressRetrieved { get; set; }

		bool ConnectionToAccessPointSucceeded { get; set; }

		void Clear();

	}


}
