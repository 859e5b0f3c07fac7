/*
 * Builds a canned Wi-Fi configuration in the constructor and hands out copies of it in place of a
 * real device download. The constructor fills a private WiFiConfig with twelve SSID options, one
 * authentication mode per SSID, two DHCP choices, a gateway serial and a key. Download waits one
 * second and then publishes a clone as CurrentConfig, so CurrentConfig stays null until a Download
 * has finished. Upload sends nothing and only runs its precondition checks. Because each download
 * returns a fresh clone, edits made by callers never reach the template.
 */
using System;
using System.Threading.Tasks;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Core.WiFiConfiguration
{
    public class FakeWiFiConfigManager : IWiFiConfigManager
    {
        //Types
        //Members
        //New orequired WiFiConfig if the Download/Upload procedure successes
        private readonly WiFiConfig m_config = new WiFiConfig();

        //(De)Constructors
        public FakeWiFiConfigManager()
        {
            //Add some configuration
            m_config.Ssid.IsHexEncoded = true;
            m_config.Ssid.AddOption("524c435f4c414e5f334732");
            m_config.Ssid.AddOption("B1BED2B3C3E6C9E8D6C3C2B7D3C9C6F7CEDECFDF");
            m_config.Ssid.AddOption("E69CACE9A1B5E99DA2E8AEBEE7BDAEE8B7AFE794B1E599A8E697A0E7BABF");
            m_config.Ssid.AddOption("Open Ssid #2");
            m_config.Ssid.AddOption("Wep Ssid #2");
            m_config.Ssid.AddOption("Wpa Ssid #2");
            m_config.Ssid.AddOption("Open Ssid #3");
            m_config.Ssid.AddOption("Wep Ssid #3");
            m_config.Ssid.AddOption("Wpa Ssid #3");
            m_config.Ssid.AddOption("Open Ssid #4");
            m_config.Ssid.AddOption("Wep Ssid #4");
            m_config.Ssid.AddOption("Wpa Ssid #4");
            m_config.Dhcp.Options.Add(eWiFiDhcp.Off);
            m_config.Dhcp.Options.Add(eWiFiDhcp.On);
            // AuthList pairs with the SSID options by index, so the first SSID maps to Open, the
            // second to Wep, the third to Wpa, and so on. Twelve entries match twelve SSIDs, which
            // lets WiFiConfig.IsValid's count check pass.
            m_config.AuthList.Add(eWiFiAuth.Open);
            m_config.AuthList.Add(eWiFiAuth.Wep);
            m_config.AuthList.Add(eWiFiAuth.Wpa);
            m_config.AuthList.Add(eWiFiAuth.Open);
            m_config.AuthList.Add(eWiFiAuth.Wep);
            m_config.AuthList.Add(eWiFiAuth.Wpa);
            m_config.AuthList.Add(eWiFiAuth.Open);
            m_config.AuthList.Add(eWiFiAuth.Wep);
            m_config.AuthList.Add(eWiFiAuth.Wpa);
            m_config.AuthList.Add(eWiFiAuth.Open);
            m_config.AuthList.Add(eWiFiAuth.Wep);
            m_config.AuthList.Add(eWiFiAuth.Wpa);
            m_config.GatewaySerial = "665544aa2288";
            m_config.Key = "Syvono123";
        }

        //Properties
        public WiFiConfig CurrentConfig { get; private set; }

        //Methods
        //Download
        public async Task<IResultInfo<Null>> Download(string url)
        {
            try
            {
                // A cancelled delay raises TaskCanceledException, which the catch below reports as
                // a "timeout" failure instead of rethrowing.
                await TaskEx.Delay(1000);
                // The caller gets a clone so that it cannot alter m_config, and each download
                // starts from the same values.
                CurrentConfig = m_config.Clone();
                return ResultInfo.Success();
            }
            catch (TaskCanceledException)
            {
                return ResultInfo.Failure("timeout");
            }
        }

        //Upload
        public void Upload(string url, WiFiConfig config)
        {
            // config must be non-null and must pass WiFiConfig.IsValid. The ids label each check.
            Check.That<PreCondition>()
                .WithId("150625112123").IsNotNull(config)
                .WithId("150625112128").IsTrue(config.IsValid());
        }
    }
}
