/*
 * Row data for a listed Wi-Fi network: SSID, display name and signal strength.
 */
namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class NetworkListItem
    {
        public string Ssid { get; set; }
        public string SsidName { get; set; }
        public double Rssi { get; set; }
    }
}
