/*
 * User-facing text for the Wi-Fi configuration flow. It covers error messages for server,
 * internet, access point, discovery and accessory failures, validation messages for network name,
 * password, IP settings, gateway serial, location and nickname fields, outcome messages for
 * gateway registration, and display labels for authentication modes. Each member is a read-only
 * string with no arguments, so any value shown alongside a message must be added by the caller.
 */
namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IWiFiConfigTextProvider {

		string ServerError { get; }
		string AccessPointNotFound { get; }
		string CannotRetrieveWiFiConfigFromGateway { get; }
		string WiFiNetworkNameIsMandatory { get; }
		string WiFiNetworkNameIsTooLong { get; }
		string WiFiPasswordIsInvalid { get; }
		string WiFiPasswordIsMandatory { get; }
		string IpAddressIsMandatory { get; }
		string IpAddressIsInvalid { get; }
		string NetworkMaskIsMandatory { get; }
		string NetworkMaskIsInvalid { get; }
		string GatewayIsMandatory { get; }
		string GatewayIsInvalid { get; }
		string DnsIsMandatory { get; }
		string DnsIsInvalid { get; }
		string WiFiPasswordMustBeAtLeastEightCharacters { get; }
		string GatewaySerialIsInvalid { get; }
		string CountryIsMandatory { get; }
		string Admin1IsMandatory { get; }
		string Admin2IsMandatory { get; }
		string CityIsMandatory { get; }
		string AddressIsMandatory { get; }
		string GatewayRegisteredSuccessfully { get; }
		string GatewayRegistrationFailed { get; }
		string NicknameIsMandatory { get; }
		string InternetUnreachableError { get; }
		string MulticastDnsServiceNotFound { get; }
		string WiFiExternalAccessoryNotFound { get; }

		/// <summary>
		/// Display labels for authentication modes; the first two match the members of eWepAuth,
		/// while of the eWiFiAuth members only Open, Wep, Wpa, Wpa2 and MixedWpaWpa2 have a label
		/// here.
		/// </summary>
		string OpenWepAuth { get; }
		string SharedKeyWepAuth { get; }
		string OpenAuth { get; }
		string WepAuth { get; }
		string WpaAuth { get; }
		string Wpa2Auth { get; }
		string MixedWpaWpa2Auth { get; }
		string WiFiExternalAccessoryNotConfigured { get; }
		string DisconnectedFromRemoteGwThermoAccessPoint { get; }
		string CountryNotSupported { get; }
		string InvalidLongitude { get; }
		string InvalidLatitude { get; }

	}

}
