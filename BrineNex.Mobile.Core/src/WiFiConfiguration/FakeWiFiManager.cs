/*
 * Returns the SSID given at construction and never reports a gateway, so CurrentGateway always
 * returns null.
 */
namespace BrineNex.Mobile.Core.WiFiConfiguration
{
    public class FakeWiFiManager : IWiFiManager
    {
        private readonly string m_ssid;
        public FakeWiFiManager(string ssid)
        {
            m_ssid = ssid;
        }

        public string CurrentSsid()
        {
            return m_ssid;
        }

        public string CurrentGateway()
        {
            return null;
        }
    }
}
