/*
 * Supplies all the user-facing texts for Wi-Fi gateway setup and the geonames location form. These
 * cover server and connectivity errors, validation messages for network name, password, IP, mask,
 * gateway, DNS, serial, location and nickname, registration results, and Wi-Fi authentication
 * labels. One class implements both interfaces, so a member required by either is served from this
 * single list. Most values are looked up in the string resources on every access and are never
 * cached.
 */
using Android.App;
using Android.Content;
using BrineNex.Mobile.Presentation.Geonames;
using BrineNex.Mobile.WiFiConfiguration;

namespace BrineNex.Mobile.Infrastructure
{
    public class WiFiConfigTextProvider : IWiFiConfigTextProvider, IGeonamesLocationTextProvider
    {
        /// <summary>
        /// The application context is captured once in the constructor and used for every resource
        /// lookup.
        /// </summary>
        private readonly Context m_context;

        public WiFiConfigTextProvider()
        {
            m_context = Application.Context;
        }

        /// <summary>
        /// The server, aborted and unreachable messages read the same resources that
        /// ConsumptionSettingsTextProvider uses.
        /// </summary>
        public string ServerError => m_context.Resources.GetString(Resource.String.MsgServerError);
        public string OperationAborted => m_context.Resources.GetString(Resource.String.MessageOperationAborted);
        public string AccessPointNotFound => m_context.Resources.GetString(Resource.String.MsgAccessPointNotFound);
        public string CannotRetrieveWiFiConfigFromGateway => m_context.Resources.GetString(Resource.String.MsgCannotRetrieveWiFiConfigFromGateway);
        public string WiFiNetworkNameIsMandatory => m_context.Resources.GetString(Resource.String.ErrWiFiNetworkNameIsMandatory);
        public string WiFiNetworkNameIsTooLong => m_context.Resources.GetString(Resource.String.ErrWiFiNetworkNameIsTooLong);
        public string WiFiPasswordIsInvalid => m_context.Resources.GetString(Resource.String.ErrWiFiPasswordIsInvalid);
        public string WiFiPasswordIsMandatory => m_context.Resources.GetString(Resource.String.ErrWiFiPasswordIsMandatory);
        public string IpAddressIsMandatory => m_context.Resources.GetString(Resource.String.MsgAddressIsMandatory);
        public string IpAddressIsInvalid => m_context.Resources.GetString(Resource.String.ErrIpAddressIsInvalid);
        public string NetworkMaskIsMandatory => m_context.Resources.GetString(Resource.String.ErrNetworkMaskIsMandatory);
        public string NetworkMaskIsInvalid => m_context.Resources.GetString(Resource.String.ErrNetworkMaskIsInvalid);
        public string GatewayIsMandatory => m_context.Resources.GetString(Resource.String.ErrGatewayIsMandatory);
        public string GatewayIsInvalid => m_context.Resources.GetString(Resource.String.ErrGatewayIsInvalid);
        public string DnsIsMandatory => m_context.Resources.GetString(Resource.String.ErrDnsIsMandatory);
        public string DnsIsInvalid => m_context.Resources.GetString(Resource.String.ErrDnsIsInvalid);
        /// <summary>
        /// The rule this message names is enforced elsewhere. This property only supplies the text.
        /// </summary>
        public string WiFiPasswordMustBeAtLeastEightCharacters => m_context.Resources.GetString(Resource.String.ErrWiFiPasswordMustBeAtLeastEightCharacters);
        public string GatewaySerialIsInvalid => m_context.Resources.GetString(Resource.String.ErrGatewaySerialIsInvalid);
        public string CountryIsMandatory => m_context.Resources.GetString(Resource.String.ErrCountryIsMandatory);
        public string Admin1IsMandatory => m_context.Resources.GetString(Resource.String.ErrAdmin1IsMandatory);
        public string Admin2IsMandatory => m_context.Resources.GetString(Resource.String.ErrAdmin2IsMandatory);
        public string CityIsMandatory => m_context.Resources.GetString(Resource.String.MsgCityIsMandatory);
        public string AddressIsMandatory => m_context.Resources.GetString(Resource.String.MsgAddressIsMandatory);
        public string GatewayRegisteredSuccessfully => m_context.Resources.GetString(Resource.String.ErrGatewayRegisteredSuccessfully);
        public string GatewayRegistrationFailed => m_context.Resources.GetString(Resource.String.ErrGatewayRegistrationFailed);
        public string NicknameIsMandatory => m_context.Resources.GetString(Resource.String.MsgNicknameIsMandatory);
        public string InternetUnreachableError => m_context.Resources.GetString(Resource.String.MessageInternetUnreachableError);
        public string MulticastDnsServiceNotFound => m_context.Resources.GetString(Resource.String.ErrMulticastDnsServiceNotFound);
        public string WiFiExternalAccessoryNotFound => m_context.Resources.GetString(Resource.String.ErrWiFiExternalAccessoryNotFound);
        public string OpenWepAuth => m_context.Resources.GetString(Resource.String.OpenWepAuth);
        public string SharedKeyWepAuth => m_context.Resources.GetString(Resource.String.SharedKeyWepAuth);
        public string OpenAuth => m_context.Resources.GetString(Resource.String.OpenWepAuth);
        /// <summary>
        /// These labels come from the enum member names via ToString, not from resources, so they
        /// are not localized, and renaming eWiFiAuth members changes the displayed text. For
        /// example, eWiFiAuth.Wpa2 shows as "Wpa2".
        /// </summary>
        public string WepAuth => eWiFiAuth.Wep.ToString();
        public string WpaAuth => eWiFiAuth.Wpa.ToString();
        public string Wpa2Auth => eWiFiAuth.Wpa2.ToString();
        /// <summary>
        /// The mixed-mode label is a fixed literal and is the same in every language.
        /// </summary>
        public string MixedWpaWpa2Auth => "WPA/WPA2";
        public string WiFiExternalAccessoryNotConfigured => m_context.Resources.GetString(Resource.String.ErrWiFiExternalAccessoryNotConfigured);
        public string DisconnectedFromRemoteGwThermoAccessPoint => m_context.Resources.GetString(Resource.String.MsgDisconnectedFromRemoteGwThermoAccessPoint);
        /// <summary>
        /// The country and coordinate errors come from the same resources as the other messages,
        /// read on each access.
        /// </summary>
        public string CountryNotSupported => m_context.Resources.GetString(Resource.String.ErrCountryNotSupported);
        public string InvalidLongitude => m_context.Resources.GetString(Resource.String.ErrLongitudeIsInvalid);
        public string InvalidLatitude => m_context.Resources.GetString(Resource.String.ErrLatitudeIsInvalid);
    }
}
